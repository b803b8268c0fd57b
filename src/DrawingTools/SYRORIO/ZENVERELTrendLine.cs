#region Using declarations
using NinjaTrader.NinjaScript;
#endregion

namespace NinjaTrader.NinjaScript.DrawingTools.SYRORIO
{
    /// <summary>
    /// A straight trend line between two anchors: NinjaTrader's Line listed under its own name.
    /// </summary>
    public class ZENVERELTrendLine : Line
    {
        protected override void OnStateChange()
        {
            base.OnStateChange();
            if (State == State.SetDefaults)
            {
                Description = @"Draws a trend line between two anchors.";
                Name = "ZENVERELTrendLine";
            }
        }
    }
}
