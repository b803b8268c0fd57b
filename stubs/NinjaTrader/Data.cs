// Stand-in for NinjaTrader 8 (NinjaTrader.Data): bars, bar periods, trading hours and market data.
using System;
using System.Collections.Generic;
using NinjaTrader.Cbi;
using NinjaTrader.NinjaScript;

namespace NinjaTrader.Data
{
    public enum PeriodType
    {
        Tick,
        Volume,
        Range,
        Second,
        Minute,
        Day,
        Week,
        Month,
        Year
    }

    public class BarsPeriod
    {
        public PeriodType Id { get; set; }
        public int Value { get; set; }
    }

    public class TradingHours { }

    public enum MarketDataType
    {
        Ask,
        Bid,
        Last
    }

    public class MarketDataEventArgs : EventArgs
    {
        public MarketDataType MarketDataType { get; set; }
        public double Price { get; set; }
        public long Volume { get; set; }
        public DateTime Time { get; set; }
        public double Bid { get; set; }
        public double Ask { get; set; }
    }

    /// <summary>
    /// A bar series. Used as an input series it gives the closes. The platform fills it from its
    /// data; here the host does with Add.
    /// </summary>
    public class Bars : ISeries<double>
    {
        private readonly List<DateTime> times = new List<DateTime>();
        private readonly List<double> opens = new List<double>();
        private readonly List<double> highs = new List<double>();
        private readonly List<double> lows = new List<double>();
        private readonly List<double> closes = new List<double>();
        private readonly List<long> volumes = new List<long>();
        private readonly List<int> ticks = new List<int>();

        public Bars(Instrument instrument, BarsPeriod barsPeriod)
        {
            Instrument = instrument;
            BarsPeriod = barsPeriod;
        }

        public Instrument Instrument { get; private set; }
        public BarsPeriod BarsPeriod { get; private set; }
        public int Count { get { return closes.Count; } }

        /// <summary>Ticks in the last bar.</summary>
        public int TickCount { get { return ticks.Count == 0 ? 0 : ticks[ticks.Count - 1]; } }

        /// <summary>The host's part: appends a bar.</summary>
        public void Add(DateTime time, double open, double high, double low, double close, long volume, int tickCount)
        {
            times.Add(time);
            opens.Add(open);
            highs.Add(high);
            lows.Add(low);
            closes.Add(close);
            volumes.Add(volume);
            ticks.Add(tickCount);
        }

        public DateTime GetTime(int index) { return times[index]; }
        public double GetOpen(int index) { return opens[index]; }
        public double GetHigh(int index) { return highs[index]; }
        public double GetLow(int index) { return lows[index]; }
        public double GetClose(int index) { return closes[index]; }
        public long GetVolume(int index) { return volumes[index]; }

        /// <summary>The first bar at or after the time, else the last bar.</summary>
        public int GetBar(DateTime time)
        {
            int index = times.FindIndex(t => t >= time);
            return index < 0 ? Count - 1 : index;
        }

        public double this[int barsAgo] { get { return closes[Count - 1 - barsAgo]; } }
        public double GetValueAt(int barIndex) { return closes[barIndex]; }
    }
}
