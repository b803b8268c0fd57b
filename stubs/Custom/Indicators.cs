// Stand-in for NinjaTrader 8's own indicators (NinjaTrader.Custom), which the generated factories
// create and compare. ATR and EMA compute their values, since CyvaLio draws them; the others carry
// only the settings the factories compare. NinjaTrader compiles them with the project's files.
using NinjaTrader.Data;

namespace NinjaTrader.NinjaScript.Indicators
{
    /// <summary>
    /// These enums have no members in this stub, unlike the platform's, which name their choices,
    /// so only the value 0 exists here.
    /// </summary>
    public enum HLCCalculationModeWoodie { }
    public enum CumulativeDeltaType { }
    public enum CumulativeDeltaPeriod { }
    public enum BaseVolumeRange { }
    public enum OpacityDistribution { }
    public enum VWAPResolution { }
    public enum VWAPStandardDeviations { }
    public enum TradeDetectorBaseLargeVolumeOn { }
    public enum TradeDetectorSizeBase { }

    /// <summary>Average true range: the true range smoothed over Period bars.</summary>
    public class ATR : Indicator
    {
        public int Period { get; set; }

        protected override void OnStateChange()
        {
            if (State == State.SetDefaults)
            {
                Name = "ATR";
                Period = 14;
            }
        }

        protected override void OnBarUpdate()
        {
            double high = Bars.GetHigh(CurrentBar);
            double low = Bars.GetLow(CurrentBar);
            if (CurrentBar == 0)
            {
                Value[0] = high - low;
                return;
            }
            double previousClose = Bars.GetClose(CurrentBar - 1);
            double trueRange = System.Math.Max(high, previousClose) - System.Math.Min(low, previousClose);
            int bars = System.Math.Min(CurrentBar + 1, Period);
            Value[0] = ((bars - 1) * Value[1] + trueRange) / bars;
        }
    }

    /// <summary>Exponential moving average of the input over Period bars.</summary>
    public class EMA : Indicator
    {
        public int Period { get; set; }

        protected override void OnStateChange()
        {
            if (State == State.SetDefaults)
            {
                Name = "EMA";
                Period = 14;
            }
        }

        protected override void OnBarUpdate()
        {
            double constant = 2.0 / (1 + Period);
            Value[0] = CurrentBar == 0 ? Input[0] : Input[0] * constant + (1 - constant) * Value[1];
        }
    }

    /// <summary>
    /// This class and the indicators below it only carry settings. They compute nothing and set no
    /// defaults, so each property stays 0 or false. The platform's indicators of these names
    /// calculate and plot values and set their own defaults.
    /// </summary>
    public class WoodiesCCI : Indicator
    {
        public int ChopIndicatorWidth { get; set; }
        public int NeutralBars { get; set; }
        public int Period { get; set; }
        public int PeriodEma { get; set; }
        public int PeriodLinReg { get; set; }
        public int PeriodTurbo { get; set; }
        public int SideWinderLimit0 { get; set; }
        public int SideWinderLimit1 { get; set; }
        public int SideWinderWidth { get; set; }
    }

    public class WoodiesPivots : Indicator
    {
        public HLCCalculationModeWoodie PriorDayHlc { get; set; }
        public int Width { get; set; }
    }

    public class WisemanAlligator : Indicator
    {
        public int JawPeriod { get; set; }
        public int TeethPeriod { get; set; }
        public int LipsPeriod { get; set; }
        public int JawOffset { get; set; }
        public int TeethOffset { get; set; }
        public int LipsOffset { get; set; }
    }

    public class WisemanAwesomeOscillator : Indicator { }

    public class WisemanFractal : Indicator
    {
        public int Strength { get; set; }
        public int TriangleOffset { get; set; }
    }

    public class OrderFlowCumulativeDelta : Indicator
    {
        public CumulativeDeltaType DeltaType { get; set; }
        public CumulativeDeltaPeriod Period { get; set; }
        public int SizeFilter { get; set; }
    }

    public class OrderFlowMarketDepthMap : Indicator
    {
        public BaseVolumeRange BaseRange { get; set; }
        public int MaxRange { get; set; }
        public int MinRange { get; set; }
        public OpacityDistribution OpacityDistribution { get; set; }
        public int DepthMargin { get; set; }
        public bool ExtendLastKnown { get; set; }
        public bool ShowBidAskLine { get; set; }
    }

    public class OrderFlowVWAP : Indicator
    {
        public VWAPResolution Resolution { get; set; }
        public TradingHours TradingHoursInstance { get; set; }
        public VWAPStandardDeviations NumStandardDeviations { get; set; }
        public double SD1Multiplier { get; set; }
        public double SD2Multiplier { get; set; }
        public double SD3Multiplier { get; set; }
    }

    public class OrderFlowTradeDetector : Indicator
    {
        public TradeDetectorBaseLargeVolumeOn BaseLargeVolumeOn { get; set; }
        public int MinimumVolumeForMarker { get; set; }
        public int MaximumMarkerSize { get; set; }
        public TradeDetectorSizeBase BaseMarkerSizeOn { get; set; }
        public bool HoverValues { get; set; }
    }
}
