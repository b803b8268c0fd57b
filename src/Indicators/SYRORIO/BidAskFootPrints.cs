using System;
using System.Collections.Generic;

namespace NinjaTrader.NinjaScript.Indicators.SYRORIO
{
    /// <summary>
    /// Trade volume by bar and price, as volume traded at the ask less volume traded at the bid,
    /// and the prices where the side with more volume changes over. Trades come in on the data
    /// thread while the chart reads the transitions, so both take one lock.
    /// </summary>
    public class BidAskFootPrints
    {
        private readonly Dictionary<int, SortedDictionary<double, long>> askLessBidByBar = new Dictionary<int, SortedDictionary<double, long>>();

        /// <summary>
        /// A trade at or above the ask counts for the ask, at or below the bid for the bid; a trade
        /// between them counts for neither.
        /// </summary>
        public void AddTrade(int barIndex, double price, long volume, double bid, double ask)
        {
            long askLessBid = price >= ask ? volume : price <= bid ? -volume : 0;
            if (askLessBid == 0)
                return;

            lock (askLessBidByBar)
            {
                SortedDictionary<double, long> levels;
                if (!askLessBidByBar.TryGetValue(barIndex, out levels))
                    askLessBidByBar[barIndex] = levels = new SortedDictionary<double, long>();
                long total;
                levels.TryGetValue(price, out total);
                levels[price] = total + askLessBid;
            }
        }

        /// <summary>
        /// Going up the bar's prices, the point halfway between two neighbouring levels where the
        /// side with more volume changes, with true where the ask side takes over. Levels where
        /// both sides traded the same volume are passed over. They are found under the lock and
        /// handed back as a list.
        /// </summary>
        public IEnumerable<KeyValuePair<double, bool>> GetTransitions(int barIndex)
        {
            List<KeyValuePair<double, bool>> transitions = new List<KeyValuePair<double, bool>>();
            lock (askLessBidByBar)
            {
                SortedDictionary<double, long> levels;
                if (!askLessBidByBar.TryGetValue(barIndex, out levels))
                    return transitions;

                KeyValuePair<double, long>? below = null;
                foreach (KeyValuePair<double, long> level in levels)
                {
                    if (level.Value == 0)
                        continue;
                    if (below != null && Math.Sign(below.Value.Value) != Math.Sign(level.Value))
                        transitions.Add(new KeyValuePair<double, bool>((below.Value.Key + level.Key) / 2, level.Value > 0));
                    below = level;
                }
            }
            return transitions;
        }
    }
}
