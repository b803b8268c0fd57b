using System;
using System.Windows.Media;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools.SYRORIO;
using NinjaTrader.NinjaScript.Indicators;
using NinjaTrader.NinjaScript.Indicators.SYRORIO;

// The platform's part: a few 5-minute bars, CyvaLio from the generated factory with its default
// settings, its states up to DataLoaded, the bar updates, and a LannoZa line drawn from code.
static class Program
{
    [STAThread]
    static void Main()
    {
        Instrument instrument = new Instrument { FullName = "ES 12-26", MasterInstrument = new MasterInstrument { TickSize = 0.25, PointValue = 50 } };
        Bars bars = new Bars(instrument, new BarsPeriod { Id = PeriodType.Minute, Value = 5 });
        DateTime time = new DateTime(2026, 12, 11, 8, 0, 0);
        double[] closes = { 6000, 6002.25, 6001.5, 6004, 6006.75, 6005.5 };
        for (int i = 0; i < closes.Length; i++)
            bars.Add(time.AddMinutes(5 * i), closes[i] - 1, closes[i] + 1.5, closes[i] - 2, closes[i], 1200 + 100 * i, 300);

        Indicator host = new Indicator();
        CyvaLio cyvaLio = host.CyvaLio(bars,
            20, Brushes.Yellow, DashStyleHelper.Solid, true,                                   // EMA
            10, 15, 32, Brushes.Yellow, true,                                                  // tick box
            true, 20, false, false,                                                            // ATR, bar interval
            true, 15, true, 10, 30, Brushes.Yellow, Brushes.Red,                               // data lag
            null, false, false, false, false, false, false, false, false, false,              // drawing tools menu
            true, Brushes.Green, Brushes.Red, 3, 60,                                           // bid/ask lines
            true, new TimeSpan(18, 0, 0), new TimeSpan(6, 0, 0), Brushes.Black, Brushes.Transparent, // session
            15, false, true, true,                                                             // tick adjust
            true, 20, 20, 32, Brushes.Yellow, true, 30, 80, 20, Brushes.White,                 // bar sizes
            true, 6, 14, 10, DashStyleHelper.Solid, 2, Brushes.LightBlue, Brushes.LightPink,   // target lines
            false, false, false, "Default Service", string.Empty,                             // alarms
            true, new TimeSpan(8, 30, 0), Brushes.Yellow, DashStyleHelper.Solid, 2,            // market open line
            true, new TimeSpan(13, 0, 0), Brushes.Orange, DashStyleHelper.Solid, 2);           // custom time line

        cyvaLio.SetState(State.Configure);
        cyvaLio.SetState(State.DataLoaded);
        cyvaLio.Update();
        Console.WriteLine("{0} on {1} bars; background of the last bar: {2}", cyvaLio.Name, bars.Count, cyvaLio.BackBrush?.ToString() ?? "none");

        LannoZa line = Draw.CustomLannoZa(cyvaLio, "level", false, 3, 6004.5, 0, 6004.5);
        Console.WriteLine("LannoZa '{0}' at {1} from {2:t} to {3:t}", line.Tag, line.StartAnchor.Price, line.StartAnchor.Time, line.EndAnchor.Time);
    }
}
