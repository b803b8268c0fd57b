/*
 * Tests a footprint store that files each trade by bar and price level under bid or ask, depending
 * on which quote its price equals. The store reports transitions halfway between neighbouring
 * levels where the heavier side flips, and it must keep working while another thread adds trades.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NinjaTrader.NinjaScript.Indicators.SYRORIO;
using Xunit;

public class BidAskFootPrintsTests
{
    [Fact]
    public void TransitionsLieHalfwayWhereTheSideWithMoreVolumeChangesPassingOverEvenLevels()
    {
        BidAskFootPrints footPrints = new BidAskFootPrints();
        footPrints.AddTrade(3, 99.50, 30, 99.50, 99.75);   // bid
        footPrints.AddTrade(3, 99.75, 10, 99.75, 100.00);  // bid
        footPrints.AddTrade(3, 99.75, 10, 99.50, 99.75);   // ask: the level is even and passed over
        footPrints.AddTrade(3, 100.00, 20, 99.75, 100.00); // ask
        footPrints.AddTrade(3, 100.25, 5, 100.00, 100.25); // ask
        footPrints.AddTrade(3, 100.50, 8, 100.50, 100.75); // bid

        // The levels are 99.50 bid 30, 99.75 even and skipped, 100.00 ask 20, 100.25 ask 5 and
        // 100.50 bid 8. So bid-to-ask at 99.75 is flagged true and ask-to-bid at 100.375 is
        // flagged false.
        Assert.Equal(new[] { new KeyValuePair<double, bool>(99.75, true), new KeyValuePair<double, bool>(100.375, false) }, footPrints.GetTransitions(3));
    }

    [Fact]
    public void TradesBetweenBidAndAskCountForNeitherSideAndBarsStandApart()
    {
        BidAskFootPrints footPrints = new BidAskFootPrints();
        footPrints.AddTrade(1, 100.00, 50, 100.00, 100.50);
        footPrints.AddTrade(1, 100.25, 90, 100.00, 100.50);
        footPrints.AddTrade(1, 100.50, 20, 100.00, 100.50);
        footPrints.AddTrade(2, 100.25, 40, 100.25, 100.50);

        // The 90 at 100.25 fell between the quotes, so the bid-heavy 100.00 meets the ask-heavy
        // 100.50 at 100.25.
        Assert.Equal(new[] { new KeyValuePair<double, bool>(100.25, true) }, footPrints.GetTransitions(1));
        Assert.Empty(footPrints.GetTransitions(2));
        Assert.Empty(footPrints.GetTransitions(0));
    }

    [Fact]
    public void TransitionsCanBeReadWhileTradesComeInOnAnotherThread()
    {
        BidAskFootPrints footPrints = new BidAskFootPrints();
        Task trades = Task.Run(() =>
        {
            for (int i = 0; i < 200000; i++)
            {
                double price = 100 + i % 64 * 0.25;
                if (i % 2 == 0)
                    footPrints.AddTrade(1, price, 1, price - 0.25, price); // at the ask
                else
                    footPrints.AddTrade(1, price, 1, price, price + 0.25); // at the bid
            }
        });
        while (!trades.IsCompleted)
            footPrints.GetTransitions(1).ToList();
        trades.Wait();
    }
}
