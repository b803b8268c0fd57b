/*
 * Runs the indicator factory methods on stub hosts over fresh minute bars and checks caching. The
 * same parameters on the same input object return the same instance, whether the input is named or
 * implied. Strategy and MarketAnalyzerColumn each keep one Indicator child that serves their
 * calls, so the indicators made through them have that child as Parent.
 */
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript.Indicators;
using NinjaTrader.NinjaScript.MarketAnalyzerColumns;
using NinjaTrader.NinjaScript.Strategies;
using Xunit;

/// <summary>The generated factories at the end of CyvaLio.cs, and the hosts that hand calls to them.</summary>
public class IndicatorFactoryTests
{
    private static Bars NewBars()
    {
        return new Bars(new Instrument { MasterInstrument = new MasterInstrument { TickSize = 0.25 } }, new BarsPeriod { Id = PeriodType.Minute, Value = 1 });
    }

    [Fact]
    public void SameArgumentsAndInputGiveTheCachedInstanceAndAnotherPeriodOrInputANewOne()
    {
        Indicator host = new Indicator();
        Bars bars = NewBars();
        host.SetInput(bars);

        ATR atr = host.ATR(14);
        Assert.Same(bars, atr.Input);
        Assert.Same(atr, host.ATR(14));
        Assert.Same(atr, host.ATR(bars, 14));
        Assert.NotSame(atr, host.ATR(15));
        // Input is matched by object, not by settings, so a second Bars built alike gives a new
        // ATR.
        Assert.NotSame(atr, host.ATR(NewBars(), 14));

        EMA emaOfAtr = host.EMA(atr, 5);
        Assert.Same(emaOfAtr, host.EMA(atr, 5));
        // EMA(5) runs on the host's bars, not on the ATR, so it is a different entry.
        Assert.NotSame(emaOfAtr, host.EMA(5));
    }

    [Fact]
    public void StrategyHandsItsCallsToItsOneHostOnItsOwnInput()
    {
        Strategy strategy = new Strategy();
        Bars bars = NewBars();
        strategy.SetInput(bars);
        Indicator host = Assert.IsType<Indicator>(Assert.Single(strategy.NinjaScripts));

        EMA ema = strategy.EMA(10);
        Assert.Same(bars, ema.Input);
        Assert.Same(host, ema.Parent);
        Assert.Same(ema, strategy.EMA(10));
        Assert.Same(ema, host.EMA(bars, 10));

        Bars other = NewBars();
        Assert.Same(other, strategy.ATR(other, 3).Input);
        // Another input still goes through the same host, and no second child appears.
        Assert.Single(strategy.NinjaScripts);
    }

    [Fact]
    public void MarketAnalyzerColumnHandsItsCallsAndIsDataSeriesRequiredToItsHost()
    {
        MarketAnalyzerColumn column = new MarketAnalyzerColumn();
        Bars bars = NewBars();
        column.SetInput(bars);
        Indicator host = Assert.IsType<Indicator>(Assert.Single(column.NinjaScripts));

        // The setter is passed on to the host in both directions.
        column.IsDataSeriesRequired = true;
        Assert.True(host.IsDataSeriesRequired);
        column.IsDataSeriesRequired = false;
        Assert.False(host.IsDataSeriesRequired);

        ATR atr = column.ATR(5);
        Assert.Same(bars, atr.Input);
        Assert.Same(host, atr.Parent);
        Assert.Same(atr, column.ATR(bars, 5));
    }
}
