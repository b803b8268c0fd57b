#region Using declarations
using NinjaTrader.NinjaScript;
#endregion

namespace NinjaTrader.NinjaScript.DrawingTools.SYRORIO
{
    /// <summary>
    /// A range: the channel's trend and parallel lines from its three anchors, listed under its own
    /// name, with templates of its own.
    /// </summary>
    public class ZENVERELRange : ZENVERELChannel
    {
        protected override void OnStateChange()
        {
            base.OnStateChange();
            if (State == State.SetDefaults)
            {
                Description = "Range";
                Name = "ZENVERELRange";
            }
        }
    }
}
