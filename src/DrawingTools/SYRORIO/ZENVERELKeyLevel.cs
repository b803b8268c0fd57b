#region Using declarations
using NinjaTrader.NinjaScript;
#endregion

namespace NinjaTrader.NinjaScript.DrawingTools.SYRORIO
{
    /// <summary>
    /// A horizontal key level between two anchors: a LannoZa line listed under its own name. Its
    /// alarm starts switched off; once the user enables it, CyvaLio monitors it like any LannoZa.
    /// </summary>
    public class ZENVERELKeyLevel : LannoZa
    {
        protected override void OnStateChange()
        {
            base.OnStateChange();
            if (State == State.SetDefaults)
            {
                Description = @"Draws a horizontal key level between two anchors.";
                Name = "ZENVERELKeyLevel";
                EnableAlarm = false;
            }
        }
    }
}
