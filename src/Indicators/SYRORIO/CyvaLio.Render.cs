using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools.SYRORIO;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brush = System.Windows.Media.Brush;
using FontStyle = SharpDX.DirectWrite.FontStyle;
using FontWeight = SharpDX.DirectWrite.FontWeight;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace NinjaTrader.NinjaScript.Indicators.SYRORIO
{
    /// <summary>
    /// The market data handlers, the alarm monitor and what CyvaLio draws on the price panel.
    /// </summary>
    public partial class CyvaLio
    {
        private const float BoxPadding = 4f;
        private string barCounterText = string.Empty;
        private DateTime lastDataTime = DateTime.MinValue;
        private BidAskFootPrints bidAskFootPrints;
        private ChartScale lastChartScale;
        // Where the boxes were drawn last, for the mouse handlers.
        private Rect tickBoxRect = Rect.Empty;
        private Rect atrBoxRect = Rect.Empty;
        private Rect dataLagRect = Rect.Empty;

        private void InitializeBidAskFootPrints()
        {
            bidAskFootPrints = new BidAskFootPrints();
        }

        protected override void OnMarketData(MarketDataEventArgs marketDataUpdate)
        {
            if (marketDataUpdate.MarketDataType != MarketDataType.Last)
                return;

            lastDataTime = marketDataUpdate.Time;
            // With OnBarClose, CurrentBar is the last closed bar and the trade belongs to the next.
            bidAskFootPrints.AddTrade(CurrentBar + 1, marketDataUpdate.Price, marketDataUpdate.Volume, marketDataUpdate.Bid, marketDataUpdate.Ask);

            // OnBarUpdate runs once a bar, so each trade also moves the tick box on.
            if (BarsPeriod.Id == PeriodType.Tick)
                HandleTickByTickData();
            else
                HandleBarPeriodData(false);
        }

        /// <summary>Tick charts: the ticks left before the bar closes.</summary>
        private void HandleTickByTickData()
        {
            barCounterText = (BarsPeriod.Value - Bars.TickCount).ToString();
        }

        /// <summary>
        /// Other bar types: the range ticks, volume or time left in the bar. The chart repaints after
        /// bar updates and market data, and refresh asks for it otherwise.
        /// </summary>
        private void HandleBarPeriodData(bool refresh)
        {
            int lastBar = Bars.Count - 1;
            switch (BarsPeriod.Id)
            {
                case PeriodType.Range:
                    barCounterText = (BarsPeriod.Value - (int)Math.Round((Bars.GetHigh(lastBar) - Bars.GetLow(lastBar)) / TickSize)).ToString();
                    break;
                case PeriodType.Volume:
                    barCounterText = (BarsPeriod.Value - Bars.GetVolume(lastBar)).ToString();
                    break;
                default:
                    // A time-based bar is stamped with the time it closes.
                    TimeSpan left = Bars.GetTime(lastBar) - Core.Globals.Now;
                    if (left < TimeSpan.Zero)
                        left = TimeSpan.Zero;
                    barCounterText = left.ToString(left.TotalHours >= 1 ? @"h\:mm\:ss" : @"mm\:ss");
                    break;
            }
            if (refresh)
                ForceRefresh();
        }

        private void ApplySessionBackground()
        {
            if (!EnableSessionBackground)
                return;

            TimeSpan time = Bars.GetTime(CurrentBar).TimeOfDay;
            // A session whose start is later than its end runs across midnight.
            bool inSession = StartSession <= EndSession
                ? time >= StartSession && time < EndSession
                : time >= StartSession || time < EndSession;
            SolidColorBrush offSession = OffSessionBackgroundColor as SolidColorBrush;
            BackBrush = inSession ? SessionBackgroundColor : (offSession != null && offSession.Color.A == 0 ? null : OffSessionBackgroundColor);
        }

        /// <summary>
        /// Every LannoZa line gets the chart's instrument, so its prices are tick-rounded. In real
        /// time a line with its alarm on is triggered once from below and once from above when the
        /// close crosses its price.
        /// </summary>
        private void CheckAlarms()
        {
            double close = Bars.GetClose(CurrentBar);
            foreach (LannoZa line in DrawObjects.ToList().OfType<LannoZa>())
            {
                line.Instrument = Instrument;
                if (State != State.Realtime || !line.EnableAlarm)
                    continue;

                double price = line.StartAnchor.Price;
                if (!line.IsTriggeredAbove && lastClosePrice < price && close >= price)
                {
                    line.IsTriggeredAbove = true;
                    RaiseAlarm(string.Format("{0} crossed above {1} ({2})", Instrument.FullName, price, line.Name));
                }
                else if (!line.IsTriggeredBelow && lastClosePrice > price && close <= price)
                {
                    line.IsTriggeredBelow = true;
                    RaiseAlarm(string.Format("{0} crossed below {1} ({2})", Instrument.FullName, price, line.Name));
                }
            }
        }

        private void RaiseAlarm(string message)
        {
            if (ShowLannoZa)
                Share(ShareServiceName, message);
            if (SendEmailOnAlarm && !string.IsNullOrWhiteSpace(RecipientEmail))
                SendMail(RecipientEmail, "CyvaLio alarm", message);
            if (ShowAlertPopup && ChartControl != null)
                ChartControl.Dispatcher.InvokeAsync(() => MessageBox.Show(message, Name));
        }

        protected override void OnRender(ChartControl chartControl, ChartScale chartScale)
        {
            if (Bars == null || Bars.Count == 0 || CurrentBar < 0)
                return;
            lastChartScale = chartScale;
            float barDistance = chartControl.Properties.BarDistance;

            for (int barIndex = ChartBars.FromIndex; barIndex <= ChartBars.ToIndex; barIndex++)
            {
                float x = chartControl.GetXByBarIndex(ChartBars, barIndex);
                if (EnableEMA && barIndex > ChartBars.FromIndex && barIndex <= CurrentBar)
                    DrawLine(chartControl.GetXByBarIndex(ChartBars, barIndex - 1), chartScale.GetYByValue(EMA.GetValueAt(barIndex - 1)), x, chartScale.GetYByValue(EMA.GetValueAt(barIndex)), EmaLineColor, 2, EmaLineType);

                // Each footprint line is centred on its bar, LineWidth percent of the bar distance long.
                if (ShowBidAskLines)
                    foreach (KeyValuePair<double, bool> transition in bidAskFootPrints.GetTransitions(barIndex))
                    {
                        float y = chartScale.GetYByValue(transition.Key);
                        float halfLength = barDistance * LineWidth / 200f;
                        DrawLine(x - halfLength, y, x + halfLength, y, transition.Value ? AskLineColor : BidLineColor, LineThickness, DashStyleHelper.Solid);
                    }

                if (barIndex > 0)
                {
                    DateTime previousTime = Bars.GetTime(barIndex - 1);
                    DateTime time = Bars.GetTime(barIndex);
                    if (EnableMarketOpenLine && CrossesLocalTime(previousTime, time, MarketOpenTime))
                        DrawLine(x, ChartPanel.Y, x, ChartPanel.Y + ChartPanel.H, MarketOpenLineColor, MarketOpenLineThickness, MarketOpenLineType);
                    if (EnableCustomTimePositionLine && CrossesLocalTime(previousTime, time, CustomTime))
                        DrawLine(x, ChartPanel.Y, x, ChartPanel.Y + ChartPanel.H, CustomTimeLineColor, CustomTimeLineThickness, CustomTimeLineType);
                }
            }

            int lastBar = Bars.Count - 1;
            if (EnableTargetLines)
            {
                double close = Bars.GetClose(lastBar);
                float startX = chartControl.GetXByBarIndex(ChartBars, lastBar);
                float endX = startX + TargetLineLength * barDistance;
                foreach (int ticks in new[] { Target1Ticks, Target2Ticks })
                {
                    float longY = chartScale.GetYByValue(close + ticks * TickSize);
                    float shortY = chartScale.GetYByValue(close - ticks * TickSize);
                    DrawLine(startX, longY, endX, longY, LongTargetColor, TargetLineThickness, TargetLineType);
                    DrawLine(startX, shortY, endX, shortY, ShortTargetColor, TargetLineThickness, TargetLineType);
                }
            }

            if (EnableBarSizeDisplay)
                DrawText(BarSizeInTicks(lastBar).ToString(), ChartPanel.X + BarSizeXOffset, ChartPanel.Y + BarSizeYOffset, BarSizeFontSize, true, BarSizeFontColor, false);
            if (EnablePrevBarSizeDisplay && lastBar > 0)
                DrawText(BarSizeInTicks(lastBar - 1).ToString(), ChartPanel.X + PrevBarSizeXOffset, ChartPanel.Y + PrevBarSizeYOffset, PrevBarSizeFontSize, true, PrevBarSizeFontColor, false);

            // The boxes stand under each other at the right of the panel.
            float right = ChartPanel.X + ChartPanel.W - TickCounterXOffset;
            float top = ChartPanel.Y + TickCounterYOffset;
            tickBoxRect = EnableTickCounter ? DrawText(barCounterText, right, top, TickCounterFontSize, true, TickCounterFontColor, true) : Rect.Empty;
            top = NextTop(tickBoxRect, top);
            atrBoxRect = ShowATR ? DrawText(AtrText(), right, top, ATRFontSize, ATRFontBold, TickCounterFontColor, true) : Rect.Empty;
            top = NextTop(atrBoxRect, top);
            if (ShowBarInterval)
                top = NextTop(DrawText(BarsPeriod.Value + " " + BarsPeriod.Id, right, top, ATRFontSize, ATRFontBold, TickCounterFontColor, true), top);
            dataLagRect = ShowDataLag && lastDataTime != DateTime.MinValue
                ? DrawText(string.Format("Lag {0:F0}s", DataLagSeconds()), right, top, DataLagFontSize, DataLagFontBold, DataLagBrush(), true)
                : Rect.Empty;
        }

        private int BarSizeInTicks(int barIndex)
        {
            return (int)Math.Round((Bars.GetHigh(barIndex) - Bars.GetLow(barIndex)) / TickSize);
        }

        private string AtrText()
        {
            double atr = ATR.GetValueAt(CurrentBar);
            return "ATR " + (ATRInTicks ? (atr / TickSize).ToString("F0") + " ticks" : Core.Globals.FormatCurrency(atr * Instrument.MasterInstrument.PointValue));
        }

        private double DataLagSeconds()
        {
            return (Core.Globals.Now - lastDataTime).TotalSeconds;
        }

        /// <summary>Past the alert threshold the alert colour, else past the warning threshold the warning colour.</summary>
        private Brush DataLagBrush()
        {
            double lag = DataLagSeconds();
            if (lag > DataLagAlertThreshold)
                return DataLagAlertColor;
            return lag > DataLagWarningThreshold ? DataLagWarningColor : TickCounterFontColor;
        }

        /// <summary>
        /// Whether the local time of day falls after the earlier bar's time and at or before the
        /// later one's, on any day between them, in the platform's time zone that bars are stamped in.
        /// </summary>
        private static bool CrossesLocalTime(DateTime previousTime, DateTime time, TimeSpan localTimeOfDay)
        {
            for (DateTime day = previousTime.Date.AddDays(-1); day <= time.Date.AddDays(1); day = day.AddDays(1))
            {
                DateTime lineTime = TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(day + localTimeOfDay, DateTimeKind.Unspecified), TimeZoneInfo.Local, Core.Globals.GeneralOptions.TimeZoneInfo);
                if (lineTime > previousTime && lineTime <= time)
                    return true;
            }
            return false;
        }

        private static float NextTop(Rect drawn, float top)
        {
            return drawn.IsEmpty ? top : (float)drawn.Bottom + BoxPadding;
        }

        private void DrawLine(float x0, float y0, float x1, float y1, Brush brush, float width, DashStyleHelper dashStyle)
        {
            using (SharpDX.Direct2D1.Brush dxBrush = brush.ToDxBrush(RenderTarget))
            using (StrokeStyle strokeStyle = new StrokeStyle(RenderTarget.Factory, new StrokeStyleProperties { DashStyle = dashStyle.CyvaLioToDxDashStyle() }))
                RenderTarget.DrawLine(new Vector2(x0, y0), new Vector2(x1, y1), dxBrush, width, strokeStyle);
        }

        /// <summary>
        /// Draws the text with its top at y, starting at x, or ending at x when alignRight, in a box
        /// of the same colour when alignRight; returns where it stands.
        /// </summary>
        private Rect DrawText(string text, float x, float y, int fontSize, bool bold, Brush brush, bool alignRight)
        {
            using (TextFormat textFormat = new TextFormat(Core.Globals.DirectWriteFactory, "Arial", bold ? FontWeight.Bold : FontWeight.Normal, FontStyle.Normal, fontSize))
            using (TextLayout textLayout = new TextLayout(Core.Globals.DirectWriteFactory, text, textFormat, ChartPanel.W, ChartPanel.H))
            using (SharpDX.Direct2D1.Brush dxBrush = brush.ToDxBrush(RenderTarget))
            {
                float width = textLayout.Metrics.Width + 2 * BoxPadding;
                float height = textLayout.Metrics.Height + 2 * BoxPadding;
                float left = alignRight ? x - width : x;
                if (alignRight)
                    RenderTarget.DrawRectangle(new RectangleF(left, y, width, height), dxBrush);
                RenderTarget.DrawTextLayout(new Vector2(left + BoxPadding, y + BoxPadding), textLayout, dxBrush);
                return new Rect(left, y, width, height);
            }
        }
    }
}
