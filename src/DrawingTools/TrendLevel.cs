/*
 * Derives from PriceLevel with an empty constructor and adds no members of its own.
 */
using NinjaTrader.Cbi;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using System.Windows;

namespace NinjaTrader.NinjaScript.DrawingTools
{
    public class TrendLevel : PriceLevel
    {
        public TrendLevel()
        {
        }
    }
}
