/*
 * Checks that the CyvaLioToDxDashStyle extension turns each of the five DashStyleHelper values
 * into the SharpDX Direct2D DashStyle of the same name.
 */
using NinjaTrader.Gui;
using NinjaTrader.NinjaScript.Indicators.SYRORIO;
using SharpDX.Direct2D1;
using Xunit;

public class CyvaLioDashStyleTests
{
    [Theory]
    [InlineData(DashStyleHelper.Dash, DashStyle.Dash)]
    [InlineData(DashStyleHelper.DashDot, DashStyle.DashDot)]
    [InlineData(DashStyleHelper.DashDotDot, DashStyle.DashDotDot)]
    [InlineData(DashStyleHelper.Dot, DashStyle.Dot)]
    [InlineData(DashStyleHelper.Solid, DashStyle.Solid)]
    public void EachLineTypeMapsToItsDirect2DStyle(DashStyleHelper lineType, DashStyle expected)
    {
        Assert.Equal(expected, lineType.CyvaLioToDxDashStyle());
    }
}
