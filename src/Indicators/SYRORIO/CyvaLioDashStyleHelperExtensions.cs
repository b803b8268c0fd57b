/*
 * Converts a NinjaTrader DashStyleHelper value into the SharpDX Direct2D DashStyle used when
 * drawing, with a one-to-one case for each named style.
 */
using SharpDX.Direct2D1;
using NinjaTrader.Gui;

namespace NinjaTrader.NinjaScript.Indicators.SYRORIO
{
    public static class CyvaLioDashStyleHelperExtensions
    {
        public static DashStyle CyvaLioToDxDashStyle(this DashStyleHelper dashStyle)
        {
            switch (dashStyle)
            {
                case DashStyleHelper.Dash:
                    return DashStyle.Dash;
                case DashStyleHelper.DashDot:
                    return DashStyle.DashDot;
                case DashStyleHelper.Dot:
                    return DashStyle.Dot;
                case DashStyleHelper.DashDotDot:
                    return DashStyle.DashDotDot;
                case DashStyleHelper.Solid:
                // Any value without its own case falls through to Solid instead of throwing.
                default:
                    return DashStyle.Solid;
            }
        }
    }
}
