/*
 * Lets a Market Analyzer column call indicator factory methods as if they were its own. Each call
 * is forwarded to one private Indicator instance, which the constructor creates, parents to the
 * column and adds to NinjaScripts. Every indicator comes as a pair of overloads: one uses the
 * column's Input series and one takes an explicit series, and both return whatever the inner
 * indicator's method returns. IsDataSeriesRequired is kept in step between the column and the
 * inner indicator.
 */
namespace NinjaTrader.NinjaScript.MarketAnalyzerColumns
{
    public partial class MarketAnalyzerColumn : MarketAnalyzerColumnBase
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced. Every factory method below depends
        /// on it being non-null.
        /// </summary>
        private Indicators.Indicator indicator;
        
        public MarketAnalyzerColumn() : base()
        {
            // The lock serializes this Add with any other code that locks the same NinjaScripts
            // list.
            lock (NinjaScripts)
            {
                // The flag's current value is copied into the new indicator here. Later changes
                // reach it only through the setter below.
                NinjaScripts.Add(indicator = new Indicators.Indicator() { IsDataSeriesRequired = IsDataSeriesRequired, Parent = this });
            }
        }
        
        #region IsDataSeriesRequired
        /// <summary>
        /// The property stays out of the property grid, so it is changed only from code.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsDataSeriesRequired
        {
            // Reads only the base value, so the getter works even before the inner indicator
            // exists.
            get { return base.IsDataSeriesRequired; }
            set
            {
                base.IsDataSeriesRequired = value;
                // The null check covers any write that happens before the constructor assigns the
                // field. That value is then picked up when the indicator is created.
                if (indicator != null)
                    indicator.IsDataSeriesRequired = value;
            }
        }
        #endregion
        
        #region WoodiesCCI
        /// <summary>
        /// Input is read at call time, so the indicator is built on whatever series the column has
        /// as input at that moment.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.WoodiesCCI WoodiesCCI(int chopIndicatorWidth, int neutralBars, int period, int periodEma, int periodLinReg, int periodTurbo, int sideWinderLimit0, int sideWinderLimit1, int sideWinderWidth)
        {
            // All nine int arguments are passed by position. Reordering the parameters here would
            // still compile but would feed values into the wrong slots.
            return indicator.WoodiesCCI(Input, chopIndicatorWidth, neutralBars, period, periodEma, periodLinReg, periodTurbo, sideWinderLimit0, sideWinderLimit1, sideWinderWidth);
        }

        /// <summary>
        /// Use this overload to build the indicator on a series other than the column's input.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.WoodiesCCI WoodiesCCI(ISeries<double> input, int chopIndicatorWidth, int neutralBars, int period, int periodEma, int periodLinReg, int periodTurbo, int sideWinderLimit0, int sideWinderLimit1, int sideWinderWidth)
        {
            return indicator.WoodiesCCI(input, chopIndicatorWidth, neutralBars, period, periodEma, periodLinReg, periodTurbo, sideWinderLimit0, sideWinderLimit1, sideWinderWidth);
        }
        #endregion
        
        #region WoodiesPivots
        /// <summary>
        /// The prior-day HLC mode and the width pass through unchanged along with Input.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.WoodiesPivots WoodiesPivots(NinjaTrader.NinjaScript.Indicators.HLCCalculationModeWoodie priorDayHlc, int width)
        {
            return indicator.WoodiesPivots(Input, priorDayHlc, width);
        }

        public NinjaTrader.NinjaScript.Indicators.WoodiesPivots WoodiesPivots(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.HLCCalculationModeWoodie priorDayHlc, int width)
        {
            return indicator.WoodiesPivots(input, priorDayHlc, width);
        }
        #endregion
        
        #region WisemanAlligator
        /// <summary>
        /// The three periods come first and the three offsets second, all ints. The order here must
        /// match the inner method, because a swap would not be caught by the compiler.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.WisemanAlligator WisemanAlligator(int jawPeriod, int teethPeriod, int lipsPeriod, int jawOffset, int teethOffset, int lipsOffset)
        {
            return indicator.WisemanAlligator(Input, jawPeriod, teethPeriod, lipsPeriod, jawOffset, teethOffset, lipsOffset);
        }

        public NinjaTrader.NinjaScript.Indicators.WisemanAlligator WisemanAlligator(ISeries<double> input, int jawPeriod, int teethPeriod, int lipsPeriod, int jawOffset, int teethOffset, int lipsOffset)
        {
            return indicator.WisemanAlligator(input, jawPeriod, teethPeriod, lipsPeriod, jawOffset, teethOffset, lipsOffset);
        }
        #endregion
        
        #region WisemanAwesomeOscillator
        /// <summary>
        /// Takes no settings besides the series, so the two overloads differ only in which series
        /// they use.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.WisemanAwesomeOscillator WisemanAwesomeOscillator()
        {
            return indicator.WisemanAwesomeOscillator(Input);
        }

        public NinjaTrader.NinjaScript.Indicators.WisemanAwesomeOscillator WisemanAwesomeOscillator(ISeries<double> input)
        {
            return indicator.WisemanAwesomeOscillator(input);
        }
        #endregion
        
        #region WisemanFractal
        /// <summary>
        /// Strength and triangleOffset are both ints and are forwarded in this order.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.WisemanFractal WisemanFractal(int strength, int triangleOffset)
        {
            return indicator.WisemanFractal(Input, strength, triangleOffset);
        }

        public NinjaTrader.NinjaScript.Indicators.WisemanFractal WisemanFractal(ISeries<double> input, int strength, int triangleOffset)
        {
            return indicator.WisemanFractal(input, strength, triangleOffset);
        }
        #endregion
        
        #region OrderFlowCumulativeDelta
        /// <summary>
        /// The two enums set the delta type and the period, and sizeFilter follows them.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.OrderFlowCumulativeDelta OrderFlowCumulativeDelta(NinjaTrader.NinjaScript.Indicators.CumulativeDeltaType deltaType, NinjaTrader.NinjaScript.Indicators.CumulativeDeltaPeriod period, int sizeFilter)
        {
            return indicator.OrderFlowCumulativeDelta(Input, deltaType, period, sizeFilter);
        }

        public NinjaTrader.NinjaScript.Indicators.OrderFlowCumulativeDelta OrderFlowCumulativeDelta(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.CumulativeDeltaType deltaType, NinjaTrader.NinjaScript.Indicators.CumulativeDeltaPeriod period, int sizeFilter)
        {
            return indicator.OrderFlowCumulativeDelta(input, deltaType, period, sizeFilter);
        }
        #endregion
        
        #region OrderFlowMarketDepthMap
        /// <summary>
        /// maxRange is forwarded before minRange. Both are ints, so swapping them here would
        /// compile without error.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.OrderFlowMarketDepthMap OrderFlowMarketDepthMap(NinjaTrader.NinjaScript.Indicators.BaseVolumeRange baseRange, int maxRange, int minRange, NinjaTrader.NinjaScript.Indicators.OpacityDistribution opacityDistribution, int depthMargin, bool extendLastKnown, bool showBidAskLine)
        {
            return indicator.OrderFlowMarketDepthMap(Input, baseRange, maxRange, minRange, opacityDistribution, depthMargin, extendLastKnown, showBidAskLine);
        }

        public NinjaTrader.NinjaScript.Indicators.OrderFlowMarketDepthMap OrderFlowMarketDepthMap(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.BaseVolumeRange baseRange, int maxRange, int minRange, NinjaTrader.NinjaScript.Indicators.OpacityDistribution opacityDistribution, int depthMargin, bool extendLastKnown, bool showBidAskLine)
        {
            return indicator.OrderFlowMarketDepthMap(input, baseRange, maxRange, minRange, opacityDistribution, depthMargin, extendLastKnown, showBidAskLine);
        }
        #endregion
        
        #region OrderFlowVWAP
        /// <summary>
        /// The TradingHours instance is forwarded as given, and the three standard-deviation
        /// multipliers go in order sD1, sD2, sD3.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.OrderFlowVWAP OrderFlowVWAP(NinjaTrader.NinjaScript.Indicators.VWAPResolution resolution, NinjaTrader.Data.TradingHours tradingHoursInstance, NinjaTrader.NinjaScript.Indicators.VWAPStandardDeviations numStandardDeviations, double sD1Multiplier, double sD2Multiplier, double sD3Multiplier)
        {
            return indicator.OrderFlowVWAP(Input, resolution, tradingHoursInstance, numStandardDeviations, sD1Multiplier, sD2Multiplier, sD3Multiplier);
        }

        public NinjaTrader.NinjaScript.Indicators.OrderFlowVWAP OrderFlowVWAP(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.VWAPResolution resolution, NinjaTrader.Data.TradingHours tradingHoursInstance, NinjaTrader.NinjaScript.Indicators.VWAPStandardDeviations numStandardDeviations, double sD1Multiplier, double sD2Multiplier, double sD3Multiplier)
        {
            return indicator.OrderFlowVWAP(input, resolution, tradingHoursInstance, numStandardDeviations, sD1Multiplier, sD2Multiplier, sD3Multiplier);
        }
        #endregion
        
        #region OrderFlowTradeDetector
        /// <summary>
        /// The enum and int arguments alternate. The order must follow the inner method's signature
        /// exactly.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.OrderFlowTradeDetector OrderFlowTradeDetector(NinjaTrader.NinjaScript.Indicators.TradeDetectorBaseLargeVolumeOn baseLargeVolumeOn, int minimumVolumeForMarker, int maximumMarkerSize, NinjaTrader.NinjaScript.Indicators.TradeDetectorSizeBase baseMarkerSizeOn, bool hoverValues)
        {
            return indicator.OrderFlowTradeDetector(Input, baseLargeVolumeOn, minimumVolumeForMarker, maximumMarkerSize, baseMarkerSizeOn, hoverValues);
        }

        public NinjaTrader.NinjaScript.Indicators.OrderFlowTradeDetector OrderFlowTradeDetector(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.TradeDetectorBaseLargeVolumeOn baseLargeVolumeOn, int minimumVolumeForMarker, int maximumMarkerSize, NinjaTrader.NinjaScript.Indicators.TradeDetectorSizeBase baseMarkerSizeOn, bool hoverValues)
        {
            return indicator.OrderFlowTradeDetector(input, baseLargeVolumeOn, minimumVolumeForMarker, maximumMarkerSize, baseMarkerSizeOn, hoverValues);
        }
        #endregion
        
        #region ATR
        /// <summary>
        /// The single period is the only setting, applied to the column's Input.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.ATR ATR(int period)
        {
            return indicator.ATR(Input, period);
        }

        public NinjaTrader.NinjaScript.Indicators.ATR ATR(ISeries<double> input, int period)
        {
            return indicator.ATR(input, period);
        }
        #endregion
        #region EMA
        /// <summary>
        /// Builds an EMA over the column's Input with the given period.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.EMA EMA(int period)
        {
            return indicator.EMA(Input, period);
        }

        /// <summary>
        /// Same as above but over a caller-supplied series, for example another indicator's output.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.EMA EMA(ISeries<double> input, int period)
        {
            return indicator.EMA(input, period);
        }
        #endregion
    }
}
