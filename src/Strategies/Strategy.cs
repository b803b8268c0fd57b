namespace NinjaTrader.NinjaScript.Strategies
{
	/// <summary>
	/// Gives strategies the same indicator calls as indicators by passing each one to a hidden host
	/// indicator, so every call here returns what that host's method of the same name returns.
	/// </summary>
	public partial class Strategy : NinjaTrader.Gui.NinjaScript.StrategyRenderBase
	{
		#region Variables
		/// <summary>
		/// Hidden host for every forwarded indicator call; it is set once in the constructor and
		/// never replaced, so all calls from one strategy go through the same instance.
		/// </summary>
		private NinjaTrader.NinjaScript.Indicators.Indicator indicator;
		#endregion

		/// <summary>
		/// The host must exist before any indicator method is called, since every wrapper below
		/// dereferences it without a null check.
		/// </summary>
		public Strategy() : base()
		{
			// NinjaScripts is shared, so the lock keeps the host's creation and registration in
			// one step against other threads adding or reading scripts at the same time.
			lock (NinjaScripts)
			{
				// Parent points the host back at this strategy, so indicators it builds are tied
				// to this strategy rather than standing alone.
				indicator = new NinjaTrader.NinjaScript.Indicators.Indicator(){ Parent = this };
				// Registering the host with this strategy's scripts lets it be driven with this
				// strategy's lifecycle and data; an unregistered host would not be.
				NinjaScripts.Add(indicator);
			}
		}

		#region WoodiesCCI
		/// <summary>
		/// The Woodies CCI Indicator helps identify the intraday and daily trends and the four phases of price movement. Woodie's uses this also to identify reversal points in the market. Woodie's teaches his students to select trades when the short term CCI(6) Turbo line crosses over or under the medium CCI(14).<para>This indicator requires the security's session are configured in the Instrument Manger.</para>
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WoodiesCCI WoodiesCCI(int chopIndicatorWidth, int neutralBars, int period, int periodEma, int periodLinReg, int periodTurbo, int sideWinderLimit0, int sideWinderLimit1, int sideWinderWidth)
		{
			// This overload without a series runs on the strategy's own Input; the other overload
			// takes an explicit series and is otherwise identical.
			return indicator.WoodiesCCI(Input, chopIndicatorWidth, neutralBars, period, periodEma, periodLinReg, periodTurbo, sideWinderLimit0, sideWinderLimit1, sideWinderWidth);
		}

		/// <summary>
		/// The Woodies CCI Indicator helps identify the intraday and daily trends and the four phases of price movement. Woodie's uses this also to identify reversal points in the market. Woodie's teaches his students to select trades when the short term CCI(6) Turbo line crosses over or under the medium CCI(14).<para>This indicator requires the security's session are configured in the Instrument Manger.</para>
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WoodiesCCI WoodiesCCI(ISeries<double> input, int chopIndicatorWidth, int neutralBars, int period, int periodEma, int periodLinReg, int periodTurbo, int sideWinderLimit0, int sideWinderLimit1, int sideWinderWidth)
		{
			// Passing the caller's series instead of Input lets the indicator run on another
			// indicator's output or a secondary series; the order of the remaining arguments must
			// match the host's signature exactly, since all nine are ints and a swap would still
			// compile.
			return indicator.WoodiesCCI(input, chopIndicatorWidth, neutralBars, period, periodEma, periodLinReg, periodTurbo, sideWinderLimit0, sideWinderLimit1, sideWinderWidth);
		}
		#endregion

		#region WoodiesPivots
		/// <summary>
		/// Woodie Pivots is a support and resistance indicator providing pivot points, six resistance pivots (R0 to R6) and six support pivots (S0 to S6). Use of Pivot Lines simplifies intraday trading decisions by offering precise areas as to where traders should look to buy, sell, and exit trades. Pivot Points are constantly recalculating themselves on every bar of the chart so that they adjust themselves to price in real time.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WoodiesPivots WoodiesPivots(NinjaTrader.NinjaScript.Indicators.HLCCalculationModeWoodie priorDayHlc, int width)
		{
			// Uses the strategy's Input; the prior-day mode decides where the high, low and close
			// feeding the pivots come from.
			return indicator.WoodiesPivots(Input, priorDayHlc, width);
		}

		/// <summary>
		/// Woodie Pivots is a support and resistance indicator providing pivot points, six resistance pivots (R0 to R6) and six support pivots (S0 to S6). Use of Pivot Lines simplifies intraday trading decisions by offering precise areas as to where traders should look to buy, sell, and exit trades. Pivot Points are constantly recalculating themselves on every bar of the chart so that they adjust themselves to price in real time.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WoodiesPivots WoodiesPivots(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.HLCCalculationModeWoodie priorDayHlc, int width)
		{
			// Same as the overload above but on a caller-supplied series.
			return indicator.WoodiesPivots(input, priorDayHlc, width);
		}
		#endregion

		#region WisemanAlligator
		/// <summary>
		/// The Wiseman Alligator reflects the state of the market visually. The Jaw, Teeth, and Lips move in a cyclical manner between periods that are called Trending, Sleeping, and Eating.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WisemanAlligator WisemanAlligator(int jawPeriod, int teethPeriod, int lipsPeriod, int jawOffset, int teethOffset, int lipsOffset)
		{
			// Periods and offsets are passed in jaw, teeth, lips order; since all six are ints,
			// swapping any two still compiles but changes the lines drawn.
			return indicator.WisemanAlligator(Input, jawPeriod, teethPeriod, lipsPeriod, jawOffset, teethOffset, lipsOffset);
		}

		/// <summary>
		/// The Wiseman Alligator reflects the state of the market visually. The Jaw, Teeth, and Lips move in a cyclical manner between periods that are called Trending, Sleeping, and Eating.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WisemanAlligator WisemanAlligator(ISeries<double> input, int jawPeriod, int teethPeriod, int lipsPeriod, int jawOffset, int teethOffset, int lipsOffset)
		{
			// Same as the overload above but on a caller-supplied series.
			return indicator.WisemanAlligator(input, jawPeriod, teethPeriod, lipsPeriod, jawOffset, teethOffset, lipsOffset);
		}
		#endregion

		#region WisemanAwesomeOscillator
		/// <summary>
		/// Bill Wiseman's Awesome Oscillator helps identify trends in the market, the strength of trends, and the Power on the Market.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WisemanAwesomeOscillator WisemanAwesomeOscillator()
		{
			// Takes no settings, so only the input series distinguishes one instance from another.
			return indicator.WisemanAwesomeOscillator(Input);
		}

		/// <summary>
		/// Bill Wiseman's Awesome Oscillator helps identify trends in the market, the strength of trends, and the Power on the Market.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WisemanAwesomeOscillator WisemanAwesomeOscillator(ISeries<double> input)
		{
			// Same as the overload above but on a caller-supplied series.
			return indicator.WisemanAwesomeOscillator(input);
		}
		#endregion

		#region WisemanFractal
		/// <summary>
		/// Bill Wiseman's Fractal indicator marks pivot highs and lows with small triangles. A fractal high (bearish) requires a high bar with bars above and below that bar while a fractal low (bullish) is the opposite.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WisemanFractal WisemanFractal(int strength, int triangleOffset)
		{
			// Strength and triangle offset are both ints and are passed in that order; reversing
			// them compiles but changes the result.
			return indicator.WisemanFractal(Input, strength, triangleOffset);
		}

		/// <summary>
		/// Bill Wiseman's Fractal indicator marks pivot highs and lows with small triangles. A fractal high (bearish) requires a high bar with bars above and below that bar while a fractal low (bullish) is the opposite.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WisemanFractal WisemanFractal(ISeries<double> input, int strength, int triangleOffset)
		{
			// Same as the overload above but on a caller-supplied series.
			return indicator.WisemanFractal(input, strength, triangleOffset);
		}
		#endregion

		#region OrderFlowCumulativeDelta
		/// <summary>
		/// The Order Flow Cumulative Delta analyzes all the add and remove volume that has taken place in a given time frame. The data is taken off the Tick Replay which must be turned on for this indicator to work. This indicator reads the data on a tick by tick basis unless is being applied to a Line Break, Renko, Range or Kagi chart. When applied to one of those charts the indicator will revert back to the underlying data stream.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowCumulativeDelta OrderFlowCumulativeDelta(NinjaTrader.NinjaScript.Indicators.CumulativeDeltaType deltaType, NinjaTrader.NinjaScript.Indicators.CumulativeDeltaPeriod period, int sizeFilter)
		{
			// Per the summary this needs Tick Replay turned on; the wrapper passes the arguments
			// through and does not check that.
			return indicator.OrderFlowCumulativeDelta(Input, deltaType, period, sizeFilter);
		}

		/// <summary>
		/// The Order Flow Cumulative Delta analyzes all the add and remove volume that has taken place in a given time frame. The data is taken off the Tick Replay which must be turned on for this indicator to work. This indicator reads the data on a tick by tick basis unless is being applied to a Line Break, Renko, Range or Kagi chart. When applied to one of those charts the indicator will revert back to the underlying data stream.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowCumulativeDelta OrderFlowCumulativeDelta(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.CumulativeDeltaType deltaType, NinjaTrader.NinjaScript.Indicators.CumulativeDeltaPeriod period, int sizeFilter)
		{
			// Same as the overload above but on a caller-supplied series.
			return indicator.OrderFlowCumulativeDelta(input, deltaType, period, sizeFilter);
		}
		#endregion

		#region OrderFlowMarketDepthMap
		/// <summary>
		/// Market Depth Map provides the relative size of the depth of market across a specified span of the price range centered on the latest market price for all currently defined instruments.
		/// <para>Note: This indicator must be enabled within the Tools - Options menu and the Data Feed you are using must support it.</para>
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowMarketDepthMap OrderFlowMarketDepthMap(NinjaTrader.NinjaScript.Indicators.BaseVolumeRange baseRange, int maxRange, int minRange, NinjaTrader.NinjaScript.Indicators.OpacityDistribution opacityDistribution, int depthMargin, bool extendLastKnown, bool showBidAskLine)
		{
			// Per the summary the feature must be enabled in options and supported by the data
			// feed; nothing here checks either. Max and min range are passed in that order.
			return indicator.OrderFlowMarketDepthMap(Input, baseRange, maxRange, minRange, opacityDistribution, depthMargin, extendLastKnown, showBidAskLine);
		}

		/// <summary>
		/// Market Depth Map provides the relative size of the depth of market across a specified span of the price range centered on the latest market price for all currently defined instruments.
		/// <para>Note: This indicator must be enabled within the Tools - Options menu and the Data Feed you are using must support it.</para>
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowMarketDepthMap OrderFlowMarketDepthMap(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.BaseVolumeRange baseRange, int maxRange, int minRange, NinjaTrader.NinjaScript.Indicators.OpacityDistribution opacityDistribution, int depthMargin, bool extendLastKnown, bool showBidAskLine)
		{
			// Same as the overload above but on a caller-supplied series.
			return indicator.OrderFlowMarketDepthMap(input, baseRange, maxRange, minRange, opacityDistribution, depthMargin, extendLastKnown, showBidAskLine);
		}
		#endregion

		#region OrderFlowVWAP
		/// <summary>
		/// Volume-weighted average price (VWAP) offers a way for users to see a security's average price weighted by volume. Further, after the closing of the day's trading, the VWAP of a security can display as the average price that a security traded throughout the day, based on both volume and price. The streaming trades update the VWAP as the session progresses. At the conclusion of the trading session, the final trade's data determines the VWAP for the day.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowVWAP OrderFlowVWAP(NinjaTrader.NinjaScript.Indicators.VWAPResolution resolution, NinjaTrader.Data.TradingHours tradingHoursInstance, NinjaTrader.NinjaScript.Indicators.VWAPStandardDeviations numStandardDeviations, double sD1Multiplier, double sD2Multiplier, double sD3Multiplier)
		{
			// The trading hours instance is passed through as given; the three multipliers go in
			// SD1, SD2, SD3 order.
			return indicator.OrderFlowVWAP(Input, resolution, tradingHoursInstance, numStandardDeviations, sD1Multiplier, sD2Multiplier, sD3Multiplier);
		}

		/// <summary>
		/// Volume-weighted average price (VWAP) offers a way for users to see a security's average price weighted by volume. Further, after the closing of the day's trading, the VWAP of a security can display as the average price that a security traded throughout the day, based on both volume and price. The streaming trades update the VWAP as the session progresses. At the conclusion of the trading session, the final trade's data determines the VWAP for the day.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowVWAP OrderFlowVWAP(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.VWAPResolution resolution, NinjaTrader.Data.TradingHours tradingHoursInstance, NinjaTrader.NinjaScript.Indicators.VWAPStandardDeviations numStandardDeviations, double sD1Multiplier, double sD2Multiplier, double sD3Multiplier)
		{
			// Same as the overload above but on a caller-supplied series.
			return indicator.OrderFlowVWAP(input, resolution, tradingHoursInstance, numStandardDeviations, sD1Multiplier, sD2Multiplier, sD3Multiplier);
		}
		#endregion

		#region OrderFlowTradeDetector
		/// <summary>
		/// The Trade Detector indicator allows users to visualize the number of contracts or shares traded on a tick by tick basis. Higher volume reflects on market activity across a time interval.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowTradeDetector OrderFlowTradeDetector(NinjaTrader.NinjaScript.Indicators.TradeDetectorBaseLargeVolumeOn baseLargeVolumeOn, int minimumVolumeForMarker, int maximumMarkerSize, NinjaTrader.NinjaScript.Indicators.TradeDetectorSizeBase baseMarkerSizeOn, bool hoverValues)
		{
			// Minimum volume and maximum marker size are both ints and are passed in that order.
			return indicator.OrderFlowTradeDetector(Input, baseLargeVolumeOn, minimumVolumeForMarker, maximumMarkerSize, baseMarkerSizeOn, hoverValues);
		}

		/// <summary>
		/// The Trade Detector indicator allows users to visualize the number of contracts or shares traded on a tick by tick basis. Higher volume reflects on market activity across a time interval.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowTradeDetector OrderFlowTradeDetector(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.TradeDetectorBaseLargeVolumeOn baseLargeVolumeOn, int minimumVolumeForMarker, int maximumMarkerSize, NinjaTrader.NinjaScript.Indicators.TradeDetectorSizeBase baseMarkerSizeOn, bool hoverValues)
		{
			// Same as the overload above but on a caller-supplied series.
			return indicator.OrderFlowTradeDetector(input, baseLargeVolumeOn, minimumVolumeForMarker, maximumMarkerSize, baseMarkerSizeOn, hoverValues);
		}
		#endregion

		#region ATR
		/// <summary>
		/// Average True Range (ATR) measures volatility. Volatility is characterized by wide price bars where the session's high and low are far apart and by price gaps between sessions. Periods of low volatility are characterized by relatively narrow trading ranges as well as small or non-existent gaps between one session's close and the next session's open.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.ATR ATR(int period)
		{
			// Uses the strategy's Input with the given period.
			return indicator.ATR(Input, period);
		}

		/// <summary>
		/// Average True Range (ATR) measures volatility. Volatility is characterized by wide price bars where the session's high and low are far apart and by price gaps between sessions. Periods of low volatility are characterized by relatively narrow trading ranges as well as small or non-existent gaps between one session's close and the next session's open.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.ATR ATR(ISeries<double> input, int period)
		{
			// Same as the overload above but on a caller-supplied series.
			return indicator.ATR(input, period);
		}
		#endregion

		#region EMA
		/// <summary>
		/// Exponential Moving Average (EMA) is a charting function where the latest bar or value is given more weight than all the previous bars or values by applying a multiplier. As such, EMA follows price movements more closely than a simple moving average (SMA).
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.EMA EMA(int period)
		{
			// Uses the strategy's Input with the given period.
			return indicator.EMA(Input, period);
		}

		/// <summary>
		/// Exponential Moving Average (EMA) is a charting function where the latest bar or value is given more weight than all the previous bars or values by applying a multiplier. As such, EMA follows price movements more closely than a simple moving average (SMA).
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.EMA EMA(ISeries<double> input, int period)
		{
			// Same as the overload above but on a caller-supplied series.
			return indicator.EMA(input, period);
		}
		#endregion
	}
}
