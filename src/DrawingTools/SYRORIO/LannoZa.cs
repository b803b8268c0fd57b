/*
 * Draws a user-placed horizontal line with filled price labels at either end, and an alarm look
 * that recolors the line and labels when either trigger flag is set. Two clicks build the line:
 * the first fixes the start anchor and its price, and the second fixes the end anchor at that same
 * price. Afterwards, mouse down, move and up cooperate through DrawingState, editingAnchor and
 * initialPrice to drag one anchor sideways or shift the whole line to a new price. OnRender
 * redraws the line and labels each frame from the anchors, the stroke and the price-box settings.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Core;
using NinjaTrader.Core.FloatingPoint;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using DxBrush = SharpDX.Direct2D1.Brush;
using Brush = System.Windows.Media.Brush;
using Geometry = System.Windows.Media.Geometry;
using PathGeometry = SharpDX.Direct2D1.PathGeometry;
using Point = System.Windows.Point;
#endregion

namespace NinjaTrader.NinjaScript.DrawingTools.SYRORIO
{
    /// <summary>
    /// Both anchors always carry the same price, so StartAnchor.Price is treated as the line's
    /// price by rendering, min/max and editing.
    /// </summary>
    public class LannoZa : DrawingTool
    {
        /// <summary>
        /// Pixel radius used both for picking the nearest anchor and for testing whether the mouse
        /// lies on the line.
        /// </summary>
        private const double cursorSensitivity = 15;
        /// <summary>
        /// Set on mouse down when the click lands near an anchor and cleared on mouse up; while it
        /// is null in the Editing state, GetCursor returns no cursor and mouse moves do nothing.
        /// </summary>
        private ChartAnchor editingAnchor;
        /// <summary>
        /// Price that every anchor is forced to while building or editing, so that neither step can
        /// tilt the line; a move rewrites it to the new price.
        /// </summary>
        private double initialPrice;
        private Instrument instrument;

        /// <summary>
        /// This flag and IsTriggeredBelow are hidden from the property grid, and either being true
        /// switches the line and both boxes to TriggeredLineColor.
        /// </summary>
        [Browsable(false)]
        public bool IsTriggeredAbove { get; set; }

        [Browsable(false)]
        public bool IsTriggeredBelow { get; set; }

        [Display(Name = "Triggered Line Color", GroupName = "Alarm", Order = 2, Description = "Color of the line when alarm is triggered")]
        [XmlIgnore]
        public Brush TriggeredLineColor { get; set; }

        /// <summary>
        /// The Brush property is XmlIgnore'd, so this string twin is what gets saved and restored
        /// with the drawing.
        /// </summary>
        [Browsable(false)]
        public string TriggeredLineColorSerializable
        {
            get { return Serialize.BrushToString(TriggeredLineColor); }
            set { TriggeredLineColor = Serialize.StringToBrush(value); }
        }

        [Display(Name = "Enable Alarm", GroupName = "Alarm", Order = 1, Description = "Enable price crossing alert (monitored by CyvaLio)")]
        public bool EnableAlarm { get; set; }

        /// <summary>
        /// String twin for the XmlIgnore'd PriceFontColor, used for persistence in the same way.
        /// </summary>
        [Browsable(false)]
        public string PriceFontColorSerializable
        {
            get { return Serialize.BrushToString(PriceFontColor); }
            set { PriceFontColor = Serialize.StringToBrush(value); }
        }

        [Browsable(false)]
        public Instrument Instrument
        {
            get { return instrument; }
            set { instrument = value; }
        }

        /// <summary>
        /// Builds a new 16x16 grid holding one filled path on each read; the fill falls back to red
        /// when the FontActionBrush resource is not found.
        /// </summary>
        public override object Icon
        {
            get
            {
                System.Windows.Controls.Grid panel = new System.Windows.Controls.Grid { Height = 16, Width = 16 };
                System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
                path.Fill = System.Windows.Application.Current.FindResource("FontActionBrush") as Brush ?? Brushes.Red;
                path.Data = Geometry.Parse("M7.247,1.362c0,-0.417 0.339,-0.756 0.757,-0.756c0.418,-0 0.757,0.339 0.757,0.756l-0,0.757l-1.514,0l0,-0.757Zm-2.752,0.583c-1.214,0.929 -1.998,2.394 -1.998,4.042l0.756,-0c0,-1.402 0.667,-2.649 1.702,-3.441l-0.46,-0.601Zm9.016,4.042c0,-1.648 -0.784,-3.113 -1.998,-4.042l-0.46,0.601c1.035,0.792 1.702,2.038 1.702,3.441l0.756,-0Zm-5.927,-3.363c-1.858,-0 -3.364,1.505 -3.364,3.363l-0,1.908c0,1.613 -0.911,3.088 -2.354,3.81l0,1.345l12.276,-0l0,-1.345c-1.443,-0.722 -2.354,-2.197 -2.354,-3.81l-0,-1.908c-0,-1.858 -1.506,-3.363 -3.363,-3.363l-0.841,-0Zm0.672,12.78c1.022,0 1.85,-0.828 1.85,-1.85l-4.204,0c0,1.022 0.828,1.85 1.85,1.85l0.504,0Z");
                panel.Children.Add(path);
                return panel;
            }
        }

        [Display(Order = 1)]
        public ChartAnchor StartAnchor { get; set; }

        [Display(Order = 2)]
        public ChartAnchor EndAnchor { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "Line", GroupName = "NinjaScriptGeneral", Order = 1)]
        public Stroke LineStroke { get; set; }

        /// <summary>
        /// Returns a fresh two-element array on every call, start first, so callers that loop over
        /// it touch both anchors.
        /// </summary>
        public override IEnumerable<ChartAnchor> Anchors
        {
            get { return new[] { StartAnchor, EndAnchor }; }
        }

        protected override void OnStateChange()
        {
            if (State == State.SetDefaults)
            {
                Description = @"Draws a horizontal line with an optional alarm when price crosses it (requires CyvaLio).";
                Name = "LannoZa";
                DisplayOnChartsMenus = true;
                // Both anchors start in editing mode, so the first build click goes to StartAnchor
                // and the second to EndAnchor.
                DrawingState = DrawingState.Building;
                StartAnchor = new ChartAnchor { IsEditing = true, DrawingTool = this, DisplayName = "Start Anchor" };
                EndAnchor = new ChartAnchor { IsEditing = true, DrawingTool = this, DisplayName = "End Anchor" };
                LineStroke = new Stroke(Brushes.Red, DashStyleHelper.Solid, 3, 100);
                initialPrice = 0;
                PriceFontSize = 14;
                PriceFontColor = Brushes.White;
                EnableAlarm = true;
                ShowLeftPriceBox = true;
                ShowRightPriceBox = true;
                TriggeredLineColor = Brushes.Orange;
                IsTriggeredAbove = false;
                IsTriggeredBelow = false;
                instrument = null;
            }
            else if (State == State.Terminated)
            {
                // Clearing the stroke makes OnRender return early if it is called after
                // termination.
                LineStroke = null;
            }
        }

        public override Cursor GetCursor(ChartControl cc, ChartPanel cp, ChartScale cs, Point point)
        {
            // Normal is not handled here, so in that state control falls through to the anchor and
            // line hit tests below, which OnMouseDown relies on.
            switch (DrawingState)
            {
                case DrawingState.Building:
                    return Cursors.Pen;
                case DrawingState.Moving:
                    return IsLocked ? Cursors.No : Cursors.SizeAll;
                case DrawingState.Editing:
                    if (editingAnchor == null)
                        return null;
                    return IsLocked ? Cursors.No : (editingAnchor == StartAnchor ? Cursors.SizeWE : Cursors.SizeWE);
            }

            // An anchor within cursorSensitivity pixels wins over the line itself.
            ChartAnchor anchor = GetClosestAnchor(cc, cp, cs, cursorSensitivity, point);
            if (anchor != null)
                return IsLocked ? Cursors.Arrow : (anchor == StartAnchor ? Cursors.SizeWE : Cursors.SizeWE);

            Point start = StartAnchor.GetPoint(cc, cp, cs, true);
            Point end = EndAnchor.GetPoint(cc, cp, cs, true);
            // Tests whether the point lies within cursorSensitivity pixels of the segment running
            // from start to end.
            if (MathHelper.IsPointAlongVector(point, start, end - start, cursorSensitivity))
                return IsLocked ? Cursors.Arrow : Cursors.SizeAll;

            return null;
        }

        public override Point[] GetSelectionPoints(ChartControl cc, ChartScale cs)
        {
            // No grab handles are offered until both clicks of the build have happened.
            if (DrawingState == DrawingState.Building)
                return new Point[0];

            ChartPanel cp = cc.ChartPanels[cs.PanelIndex];
            return new[]
            {
                StartAnchor.GetPoint(cc, cp, cs, true),
                EndAnchor.GetPoint(cc, cp, cs, true)
            };
        }

        /// <summary>
        /// Visible if the earliest anchor lies in the visible range, or the line spans the first
        /// visible time.
        /// </summary>
        public override bool IsVisibleOnChart(ChartControl cc, ChartScale cs, DateTime firstTimeOnChart, DateTime lastTimeOnChart)
        {
            if (DrawingState == DrawingState.Building)
                return true; // Always visible during building to allow new anchor placement

            // Starting from the extreme dates means any anchor time replaces them on the first
            // comparison.
            DateTime earliestValue = Globals.MaxDate;
            DateTime latestValue = Globals.MinDate;
            foreach (ChartAnchor anchor in Anchors)
            {
                if (anchor.Time < earliestValue)
                    earliestValue = anchor.Time;
                if (anchor.Time > latestValue)
                    latestValue = anchor.Time;
            }

            // Example: anchors at 10:00 and 12:00 with the view showing 11:00 to 13:00 fail the
            // first test, because 10:00 is before 11:00, but pass the second, because the line
            // spans 11:00, so the line is kept visible.
            return (earliestValue >= firstTimeOnChart && earliestValue <= lastTimeOnChart) || (earliestValue <= firstTimeOnChart && latestValue >= firstTimeOnChart);
        }

        public override void OnCalculateMinMax()
        {
            // A hidden line reports an empty range, so it does not stretch the price scale.
            MinValue = double.MaxValue;
            MaxValue = double.MinValue;
            if (!IsVisible) return;

            // Both anchors share one price, so MinValue and MaxValue come out equal.
            MinValue = Anchors.Select(a => a.Price).Min();
            MaxValue = Anchors.Select(a => a.Price).Max();
        }

        public override void OnMouseDown(ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            switch (DrawingState)
            {
                case DrawingState.Building:
                    if (StartAnchor.IsEditing)
                    {
                        dataPoint.CopyDataValues(StartAnchor);
                        // Rounding happens only when an instrument has been assigned; otherwise
                        // the raw clicked price is kept.
                        if (instrument != null)
                            StartAnchor.Price = instrument.MasterInstrument.RoundToTickSize(StartAnchor.Price); // Round to tick size
                        initialPrice = StartAnchor.Price;
                        StartAnchor.IsEditing = false;
                    }
                    else if (EndAnchor.IsEditing)
                    {
                        dataPoint.CopyDataValues(EndAnchor);
                        // Whatever price the second click reports is overwritten, so the finished
                        // line is always horizontal.
                        EndAnchor.Price = initialPrice; // Enforce horizontal line
                        EndAnchor.IsEditing = false;
                        DrawingState = DrawingState.Normal;
                        IsSelected = false;
                    }
                    break;

                case DrawingState.Normal:
                case DrawingState.Moving:
                    // A Ctrl-click only deselects and starts no edit or move.
                    if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                    {
                        IsSelected = false;
                        break;
                    }
                    Point point = dataPoint.GetPoint(cc, cp, cs, true);
                    editingAnchor = GetClosestAnchor(cc, cp, cs, cursorSensitivity, point);
                    if (editingAnchor != null)
                    {
                        // Captured before the edit so that OnMouseMove can pin the dragged anchor
                        // to this price.
                        initialPrice = StartAnchor.Price; // The edit keeps the line's current price
                        editingAnchor.IsEditing = true;
                        DrawingState = DrawingState.Editing;
                    }
                    else if (GetCursor(cc, cp, cs, point) != null)
                    {
                        DrawingState = DrawingState.Moving;
                        InitialMouseDownAnchor = dataPoint;
                    }
                    else
                        IsSelected = false;
                    break;
            }
        }

        public override void OnMouseMove(ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            // A locked line can still finish building but cannot be edited or moved.
            if (IsLocked && DrawingState != DrawingState.Building)
                return;

            switch (DrawingState)
            {
                case DrawingState.Building:
                    if (EndAnchor.IsEditing)
                    {
                        StartAnchor.GetPoint(cc, cp, cs, true);
                        Point point = dataPoint.GetPoint(cc, cp, cs, true);
                        // The preview end point takes the mouse's time and slot but keeps
                        // initialPrice, then its values are copied into EndAnchor.
                        ChartAnchor tempEndAnchor = new ChartAnchor
                        {
                            Time = cc.GetTimeByX((int)point.X),
                            SlotIndex = cc.GetSlotIndexByX((int)point.X),
                            Price = initialPrice // Enforce horizontal line
                        };
                        tempEndAnchor.CopyDataValues(EndAnchor);
                    }
                    break;

                case DrawingState.Editing:
                    if (editingAnchor != null)
                    {
                        Point pixelPoint = StartAnchor.GetPoint(cc, cp, cs, true);
                        Point point = dataPoint.GetPoint(cc, cp, cs, true);
                        // Only time and slot follow the mouse; the price stays at initialPrice, so
                        // dragging either anchor lengthens or shortens the line without changing
                        // its level.
                        ChartAnchor tempAnchor = new ChartAnchor
                        {
                            Time = cc.GetTimeByX((int)point.X),
                            SlotIndex = cc.GetSlotIndexByX((int)point.X),
                            Price = initialPrice // Enforce horizontal line
                        };
                        tempAnchor.CopyDataValues(editingAnchor);
                        // Keeps the end anchor's price equal to the start's after the start is
                        // dragged.
                        if (editingAnchor == StartAnchor)
                        {
                            initialPrice = tempAnchor.Price;
                            EndAnchor.Price = initialPrice;
                        }
                    }
                    break;

                case DrawingState.Moving:
                    // MoveAnchor shifts both anchors in time, and their prices are then replaced
                    // by the price under the cursor.
                    foreach (ChartAnchor anchor in Anchors)
                        anchor.MoveAnchor(InitialMouseDownAnchor, dataPoint, cc, cp, cs, this);
                    Point movePoint = dataPoint.GetPoint(cc, cp, cs, true);
                    // Converts the mouse's Y pixel back to a price on this panel's scale.
                    double newPrice = cs.GetValueByY((float)movePoint.Y);
                    if (instrument != null)
                    {
                        newPrice = instrument.MasterInstrument.RoundToTickSize(newPrice); // Round to tick size
                        Print($"Moving: New price rounded to: {newPrice}");
                    }
                    StartAnchor.Price = newPrice;
                    EndAnchor.Price = newPrice;
                    initialPrice = newPrice;
                    break;
            }
        }

        public override void OnMouseUp(ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            // The build finishes on mouse down, so mouse up during building is ignored.
            if (DrawingState == DrawingState.Building)
                return;

            switch (DrawingState)
            {
                case DrawingState.Editing:
                    if (editingAnchor != null)
                        editingAnchor.IsEditing = false;
                    editingAnchor = null;
                    break;
            }

            // Editing and moving both end here; afterwards the line stays selected only if the
            // release point is near an anchor.
            DrawingState = DrawingState.Normal;
            if (IsLocked)
                return;

            Point point = dataPoint.GetPoint(cc, cp, cs, true);
            if (GetClosestAnchor(cc, cp, cs, cursorSensitivity, point) == null)
                IsSelected = false;
        }

        public override void OnRender(ChartControl cc, ChartScale cs)
        {
            if (LineStroke == null)
                return;

            LineStroke.RenderTarget = RenderTarget;
            // Aliased mode draws crisp edges without blending.
            RenderTarget.AntialiasMode = SharpDX.Direct2D1.AntialiasMode.Aliased;

            ChartPanel chartPanel = cc.ChartPanels[cs.PanelIndex];
            Point startPixel = StartAnchor.GetPoint(cc, chartPanel, cs, true);
            Point endPixel = EndAnchor.GetPoint(cc, chartPanel, cs, true);

            // An even stroke width shifts the line by half a pixel and an odd width leaves it as
            // is; for example, width 2 gives an offset of 0.5 and width 3 gives 0.
            double offset = (LineStroke.Width % 2f).ApproxCompare(0f) == 0 ? 0.5 : 0.0;
            Vector pixelOffset = new Vector(offset, offset);
            Vector2 start = (startPixel + pixelOffset).ToVector2();
            Vector2 end = (endPixel + pixelOffset).ToVector2();
            // Hit testing uses the selection brush. Otherwise, the triggered colour wins.
            DxBrush lineBrush = IsInHitTest ? cc.SelectionBrush :
                               ((IsTriggeredAbove || IsTriggeredBelow) ? TriggeredLineColor.ToDxBrush(RenderTarget) : LineStroke.BrushDX);

            // Draw the line
            RenderTarget.DrawLine(start, end, lineBrush, LineStroke.Width, LineStroke.StrokeStyle);

            // Format the price
            double price = StartAnchor.Price;
            // The number of decimals follows the tick size when an instrument is known, and two
            // decimals are used otherwise.
            string priceText = instrument != null ? price.ToString(GetFormatString(instrument.MasterInstrument.TickSize), CultureInfo.InvariantCulture) : price.ToString("F2", CultureInfo.InvariantCulture);
            float padding = 4f;
            float triangleOffset = 8f;

            using (var textFormat = new TextFormat(Globals.DirectWriteFactory, "Arial", PriceFontSize))
            {
                // Measure text
                var textLayout = new TextLayout(Globals.DirectWriteFactory, priceText, textFormat, 1000, 100);
                float textWidth = textLayout.Metrics.Width + 2 * padding;
                float textHeight = textLayout.Metrics.Height + 2 * padding;

                // Use TriggeredLineColor for the box while triggered
                DxBrush boxBrush = (IsTriggeredAbove || IsTriggeredBelow) ? TriggeredLineColor.ToDxBrush(RenderTarget) : LineStroke.BrushDX;
                DxBrush textBrush = PriceFontColor.ToDxBrush(RenderTarget);

                // Left Price Box
                if (ShowLeftPriceBox)
                {
                    // The left box is a pentagon whose point touches the line start; for text 40
                    // pixels wide, textWidth is 48 and the body runs from start.X-56 to start.X-8.
                    float leftBoxX = start.X - textWidth - triangleOffset;
                    float rightBoxX = start.X - triangleOffset;
                    // Centers the box vertically on the line.
                    float yCenter = start.Y - textHeight / 2;
                    using (var pathGeo = new PathGeometry(RenderTarget.Factory))
                    {
                        using (var sink = pathGeo.Open())
                        {
                            sink.BeginFigure(new Vector2(leftBoxX, yCenter), FigureBegin.Filled);
                            sink.AddLine(new Vector2(rightBoxX, yCenter));
                            sink.AddLine(new Vector2(start.X, start.Y));
                            sink.AddLine(new Vector2(rightBoxX, yCenter + textHeight));
                            sink.AddLine(new Vector2(leftBoxX, yCenter + textHeight));
                            sink.EndFigure(FigureEnd.Closed);
                            sink.Close();
                        }
                        RenderTarget.FillGeometry(pathGeo, boxBrush);
                    }
                    RenderTarget.DrawTextLayout(new Vector2(leftBoxX + padding, yCenter + padding), textLayout, textBrush);
                }

                // Right Price Box
                if (ShowRightPriceBox)
                {
                    // The right box mirrors the left one, with its body beginning 8 pixels right
                    // of the line end.
                    float leftBoxX = end.X + triangleOffset;
                    float rightBoxX = end.X + textWidth + triangleOffset;
                    float yCenter = end.Y - textHeight / 2;
                    using (var pathGeo = new PathGeometry(RenderTarget.Factory))
                    {
                        using (var sink = pathGeo.Open())
                        {
                            sink.BeginFigure(new Vector2(leftBoxX, yCenter), FigureBegin.Filled);
                            sink.AddLine(new Vector2(rightBoxX, yCenter));
                            sink.AddLine(new Vector2(rightBoxX, yCenter + textHeight));
                            sink.AddLine(new Vector2(leftBoxX, yCenter + textHeight));
                            // The final vertex is the arrow tip at the line end, and closing the
                            // figure joins it back to the start.
                            sink.AddLine(new Vector2(end.X, end.Y));
                            sink.EndFigure(FigureEnd.Closed);
                            sink.Close();
                        }
                        RenderTarget.FillGeometry(pathGeo, boxBrush);
                    }
                    RenderTarget.DrawTextLayout(new Vector2(leftBoxX + padding, yCenter + padding), textLayout, textBrush);
                }

                // One layout is shared by both boxes, so it is disposed only after both have been
                // drawn, with the brushes made for this frame.
                textLayout.Dispose();
                textBrush.Dispose();
                // Only brushes made for this frame are disposed; the stroke's own brush stays
                // alive for later frames.
                if (boxBrush != LineStroke.BrushDX)
                    boxBrush.Dispose();
                // The selection brush also belongs to the chart, so it is left undisposed as well.
                if (lineBrush != LineStroke.BrushDX && lineBrush != cc.SelectionBrush)
                    lineBrush.Dispose();
            }
        }

        /// <summary>
        /// Example: a tick of 0.0001 gives -floor(-4) = 4, or F4; a tick of 0.25 gives
        /// -floor(-0.602) = 1, raised to the minimum of 2, or F2; a tick of 1 or more keeps F2.
        /// </summary>
        private string GetFormatString(double tickSize)
        {
            int decimals = 2; // Default
            if (tickSize < 1.0)
                decimals = (int)Math.Max(2, -Math.Floor(Math.Log10(tickSize))); // e.g., 0.01 → 2, 0.001 → 3
            return $"F{decimals}";
        }

        [Display(Name = "Show Left Price Box", GroupName = "Price Box", Order = 1, Description = "Show price box on the left end of the line")]
        public bool ShowLeftPriceBox { get; set; } = true;

        [Display(Name = "Show Right Price Box", GroupName = "Price Box", Order = 2, Description = "Show price box on the right end of the line")]
        public bool ShowRightPriceBox { get; set; } = true;

        /// <summary>
        /// The property grid limits the label font to between 8 and 36 points.
        /// </summary>
        [Display(Name = "Price Font Size", GroupName = "Price Box", Order = 3, Description = "Font size for the price label")]
        [Range(8, 36)]
        public int PriceFontSize { get; set; } = 14;

        /// <summary>
        /// XmlIgnore'd because Brush does not serialize; PriceFontColorSerializable carries it
        /// instead.
        /// </summary>
        [Display(Name = "Price Font Color", GroupName = "Price Box", Order = 4, Description = "Font color for the price label")]
        [XmlIgnore]
        public Brush PriceFontColor { get; set; } = Brushes.White;
    }
}
