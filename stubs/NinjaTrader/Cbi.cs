// Stand-in for NinjaTrader 8 (NinjaTrader.Cbi): instruments.
using System;

namespace NinjaTrader.Cbi
{
    public class MasterInstrument
    {
        public double TickSize { get; set; }
        public double PointValue { get; set; }

        /// <summary>The nearest multiple of TickSize.</summary>
        public double RoundToTickSize(double price)
        {
            return Math.Round(price / TickSize, MidpointRounding.AwayFromZero) * TickSize;
        }
    }

    public class Instrument
    {
        public string FullName { get; set; }
        public MasterInstrument MasterInstrument { get; set; }
    }
}
