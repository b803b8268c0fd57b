/*
 * Marks a price and time rectangle between two anchors on a NinjaTrader chart and labels it with
 * the distance in ticks, points, currency value and bars. Building takes two mouse-downs: the
 * first sets both anchors to the click, mouse movement drags End, and the second fixes End and
 * switches to Normal. After that, a mouse-down chooses between editing one anchor, moving the
 * whole box or deselecting, using the same hit tests GetCursor uses for the cursor shape;
 * OnMouseMove and OnMouseUp then carry out and finish that edit or move. Appearance setters freeze
 * brushes and push them into device brushes that OnRender binds to the current render target, and
 * a cached ChartControl lets setters request a redraw. The label text is rebuilt from the anchors
 * on every render pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Core.FloatingPoint;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using TextAlignment = SharpDX.DirectWrite.TextAlignment;
using Brush = System.Windows.Media.Brush;
using Point = System.Windows.Point;

namespace NinjaTrader.NinjaScript.DrawingTools.SYRORIO
{
    /// <summary>
    /// Both the box and its label come from StartAnchor and EndAnchor alone; the other corners and
    /// the edge midpoints are derived from those two points each time they are needed.
    /// </summary>
    [Description("Draws a rectangle with customizable metrics on left-click drag.")]
    public class ZENVERELRuler : DrawingTool
    {
        /// <summary>
        /// Hit-test tolerance in the same screen units as the anchor points, used for anchor
        /// picking, for the corner and midpoint boxes and for the distance from each edge line.
        /// </summary>
        private const double CursorSensitivity = 15;
        /// <summary>
        /// Device brushes wrap WPF brushes for Direct2D drawing; OnRender attaches each one to the
        /// current render target and Dispose detaches them. The area brush is cleared by the
        /// AreaColor and AreaOpacity setters and refilled in OnRender.
        /// </summary>
        private readonly DeviceBrush AreaBrushDevice = new DeviceBrush();
        private readonly DeviceBrush TextBrushDevice = new DeviceBrush();
        private readonly DeviceBrush TextBackgroundDevice = new DeviceBrush();
        /// <summary>
        /// Gets its brush once in SetDefaults and is used only for the selection dots at Start and
        /// End.
        /// </summary>
        private readonly DeviceBrush AnchorBrushDevice = new DeviceBrush();
        /// <summary>
        /// Layout for the metrics label, disposed and rebuilt on each UpdateTextLayout call; null
        /// when no metric is enabled or the chart bars are unavailable.
        /// </summary>
        private SharpDX.DirectWrite.TextLayout TextLayout;
        /// <summary>
        /// Backing value for AreaOpacity, a percentage from 0 to 100 that becomes the area brush
        /// Opacity from 0.0 to 1.0.
        /// </summary>
        private int areaOpacity = 35;
        /// <summary>
        /// Cleared whenever input that affects the label changes, and set once a layout has been
        /// built.
        /// </summary>
        private bool IsTextUpdated;
        /// <summary>
        /// The anchor grabbed by the current mouse-down, set only while DrawingState is Editing and
        /// cleared on mouse-up; GetCursor compares it with StartAnchor to choose the resize cursor.
        /// </summary>
        private ChartAnchor editingAnchor;
        private int textSize = 18;
        /// <summary>
        /// Start and End are opposite corners in any orientation; nothing orders them, so drawing
        /// and metrics use min, max and absolute values rather than assuming Start is top-left.
        /// </summary>
        private ChartAnchor StartAnchor { get; set; }
        private ChartAnchor EndAnchor { get; set; }
		/// <summary>
		/// Last ChartControl seen in any callback, kept so the property setters can request a
		/// redraw; null before the first callback and after Terminated, in which case setters skip
		/// the redraw.
		/// </summary>
		private NinjaTrader.Gui.Chart.ChartControl chartControl;
		/// <summary>
		/// Scratch points shared by GetCursor and GetSelectionPoints and overwritten on each call
		/// from the current anchor positions: the two corners the user did not place and the
		/// midpoint of each edge.
		/// </summary>
		private System.Windows.Point topRightPt;
		private System.Windows.Point bottomLeftPt;
		private System.Windows.Point midTopPt;
		private System.Windows.Point midBottomPt;
		private System.Windows.Point midLeftPt;
		private System.Windows.Point midRightPt;
		/// <summary>
		/// These hold frozen clones or null; the caller's brush object is not altered, because
		/// opacity and freezing are applied to a clone.
		/// </summary>
		private System.Windows.Media.Brush areaColor;
		private System.Windows.Media.Brush edgeColor;
		private System.Windows.Media.Brush textColor;
		private System.Windows.Media.Brush textBackgroundColor;

		/// <summary>
		/// Gate for interaction: GetCursor returns null while this is false, so the tool cannot be
		/// picked up. It turns true when the tool reaches Active or is clicked, and false in
		/// SetDefaults and Terminated.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public bool IsToolActive { get; private set; }
		
        /// <summary>
        /// The stored brush already carries AreaOpacity, so reading AreaColor gives the translucent
        /// fill rather than the colour as picked.
        /// </summary>
        [Display(Name = "Area Color", Order = 1, GroupName = "Appearance")]
        [XmlIgnore]
        public Brush AreaColor
        {
            get { return areaColor; }
            set 
			{ 
				// A frozen brush cannot be edited, so it is cloned, and the result is cloned again
				// so the opacity change never touches the caller's object. For example,
				// AreaOpacity 35 gives a brush Opacity of 0.35.
				if (value != null)
                {
                    areaColor = value.IsFrozen ? value.Clone() : value;
                    var brush = areaColor.Clone();
                    brush.Opacity = AreaOpacity / 100.0;
                    brush.Freeze();
                    areaColor = brush;
                }
                else 
				{
					areaColor = null;
				}
                // Clearing the device brush makes OnRender assign the new AreaColor; with a null
                // colour the device brush stays empty, because OnRender only reassigns a non-null
                // AreaColor.
                AreaBrushDevice.Brush = null;
                if (chartControl != null) chartControl.InvalidateVisual();
			}
        }
        
        /// <summary>
        /// String form for XML saving, since the Brush property itself is XmlIgnore; the setter
        /// routes through AreaColor, so a loaded brush is frozen and given the current AreaOpacity.
        /// </summary>
        [Browsable(false)]
        public string AreaColorSerialize
        {
            get { return Serialize.BrushToString(AreaColor); }
            set { AreaColor = Serialize.StringToBrush(value); }
        }
        
        /// <summary>
        /// Opacity is assigned on each clone, not multiplied, so repeated changes do not compound,
        /// and whichever of AreaColor or AreaOpacity is restored last, the brush ends with the
        /// stored percentage.
        /// </summary>
        [Range(0, 100), Display(Name = "Area Opacity", Order = 2, GroupName = "Appearance")]
        public int AreaOpacity
        {
            get { return areaOpacity; }
            set 
			{ 
				// Clamps out-of-range input even when set from code: 150 becomes 100 and -5
				// becomes 0.
				areaOpacity = Math.Max(0, Math.Min(100, value));
                if (AreaColor != null)
                {
                    var brush = AreaColor.Clone();
                    brush.Opacity = areaOpacity / 100.0;
                    brush.Freeze();
                    areaColor = brush;
                    AreaBrushDevice.Brush = null; // Force brush update
                    if (chartControl != null) chartControl.InvalidateVisual();
                }
			}
        }
		
		/// <summary>
		/// Besides storing a frozen copy, the setter keeps EdgeStroke.Brush in step, and that
		/// stroke is what OnRender draws the edges with.
		/// </summary>
		[Display(Name = "Edge Color", Order = 3, GroupName = "Appearance")]
        [XmlIgnore]
        public Brush EdgeColor
        {
            get { return edgeColor; }
            set 
			{ 
				if (value != null)
                {
                    edgeColor = value.IsFrozen ? value.Clone() : value;
                    var brush = edgeColor.Clone();
                    brush.Freeze();
                    edgeColor = brush;
                    // SetDefaults creates EdgeStroke before assigning EdgeColor, and this line
                    // depends on that order.
                    EdgeStroke.Brush = edgeColor;
                }
                else 
				{
					edgeColor = null;
					// A null colour leaves the backing field null but gives the stroke a black
					// brush, so the edges are still drawn.
					EdgeStroke.Brush = System.Windows.Media.Brushes.Black;
				}
                if (chartControl != null) chartControl.InvalidateVisual();
			}
        }
        
        [Browsable(false)]
        public string EdgeColorSerialize
        {
            get { return Serialize.BrushToString(EdgeColor); }
            set { EdgeColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Supplies the brush, width and dash style for the four edge lines; its brush is
        /// overwritten by each EdgeColor assignment.
        /// </summary>
        [Display(Name = "Edge Stroke", Order = 4, GroupName = "Appearance")]
        public Stroke EdgeStroke { get; set; }

        [Display(Name = "Text Color", Order = 5, GroupName = "Appearance")]
        [XmlIgnore]
        public Brush TextColor
        {
            get { return textColor; }
            set 
			{ 
				// Frozen input is cloned first; any non-null brush is then cloned and frozen, and
				// the device brush receives that copy right away, unlike the area brush, which
				// waits for OnRender.
				textColor = value != null && value.IsFrozen ? value.Clone() : value;
                if (textColor != null)
                {
                    var brush = textColor.Clone();
                    brush.Freeze();
                    textColor = brush;
                }
                TextBrushDevice.Brush = textColor;
                IsTextUpdated = false; // Force text update
                if (chartControl != null) chartControl.InvalidateVisual();
			}
        }
        
        [Browsable(false)]
        public string TextColorSerialize
        {
            get { return Serialize.BrushToString(TextColor); }
            set { TextColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Font size passed to DirectWrite for the label; the layout box is 500 wide and twice this
        /// value high.
        /// </summary>
        [Range(1, 100), Display(Name = "Text Size", Order = 6, GroupName = "Appearance")]
        public int TextSize
        {
            get { return textSize; }
            set 
			{ 
				// Clamped the same way as AreaOpacity, here to the range 1 through 100.
				textSize = Math.Max(1, Math.Min(100, value));
                IsTextUpdated = false; // Force text update
                if (chartControl != null) chartControl.InvalidateVisual();
			}
        }

        /// <summary>
        /// Filled as a rectangle 2 units larger than the text on each side, behind the label.
        /// </summary>
        [Display(Name = "Text Background Color", Order = 7, GroupName = "Appearance")]
        [XmlIgnore]
        public Brush TextBackgroundColor
        {
            get { return textBackgroundColor; }
            set 
			{ 
				textBackgroundColor = value != null && value.IsFrozen ? value.Clone() : value;
                if (textBackgroundColor != null)
                {
                    var brush = textBackgroundColor.Clone();
                    brush.Freeze();
                    textBackgroundColor = brush;
                }
                TextBackgroundDevice.Brush = textBackgroundColor;
                IsTextUpdated = false; // Force text update
                if (chartControl != null) chartControl.InvalidateVisual();
			}
        }
        
        [Browsable(false)]
        public string TextBackgroundColorSerialize
        {
            get { return Serialize.BrushToString(TextBackgroundColor); }
            set { TextBackgroundColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// The four Show flags choose which parts go into the label; with all of them off the label
        /// is empty and nothing is drawn next to the box.
        /// </summary>
        [Display(Name = "Show Ticks", Order = 1, GroupName = "Metrics")]
        public bool ShowTicks { get; set; } = true;

        [Display(Name = "Show Points", Order = 2, GroupName = "Metrics")]
        public bool ShowPoints { get; set; } = true;

        [Display(Name = "Show Value", Order = 3, GroupName = "Metrics")]
        public bool ShowValue { get; set; } = false;
        
        [Display(Name = "Show Bars", Order = 4, GroupName = "Metrics")]
        public bool ShowBars { get; set; } = true;
        
        /// <summary>
        /// Multiplies only the currency value, not the ticks, points or bars.
        /// </summary>
        [Range(1, int.MaxValue), Display(Name = "Contracts", Order = 5, GroupName = "Metrics")]
        public int Contracts { get; set; } = 1;

        /// <summary>
        /// Returns a new array on each read, Start then End; the visibility test and the move in
        /// OnMouseMove iterate over it.
        /// </summary>
        public override IEnumerable<ChartAnchor> Anchors
        {
            get { return new[] { StartAnchor, EndAnchor }; }
        }

        /// <summary>
        /// Builds a new 16 by 16 grid on each read, filled and stroked with the application's
        /// FontActionBrush resource, falling back to CornflowerBlue when that resource is not a
        /// brush.
        /// </summary>
        public override object Icon
        {
            get
            {
                var geometryGrid = new System.Windows.Controls.Grid
                {
                    Height = 16,
                    Width = 16
                };

                var path = new System.Windows.Shapes.Path
                {
                    Fill = System.Windows.Application.Current.FindResource("FontActionBrush") as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.CornflowerBlue,
                    Stroke = System.Windows.Application.Current.FindResource("FontActionBrush") as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.CornflowerBlue,
                    StrokeThickness = 1,                    Data = System.Windows.Media.Geometry.Parse("M1.35425,16l0,-14.81725l14.27825,0l0,14.81725l-0.81175,0l-0,-14.00525l-12.6545,0l-0,1.862l2.62375,-0l0,0.81175l-2.62375,0l-0,1.862l6.07525,0l-0,0.812l-6.07525,-0l-0,1.86175l2.62375,0l0,0.812l-2.62375,0l-0,1.862l6.01925,-0l-0,0.81175l-6.01925,0l-0,1.862l2.62375,0l0,0.812l-2.62375,-0l-0,0.636l-0.812,0Z")
                };
                geometryGrid.Children.Add(path);

                return geometryGrid;
            }
        }
		
		/// <summary>
		/// True when both coordinate differences are strictly below the sensitivity, a square box
		/// rather than a circle. With 15, (110, 200) and (100, 205) differ by 10 and 5, so they are
		/// near; (115, 200) and (100, 200) differ by exactly 15, so they are not.
		/// </summary>
		private bool PointsAreNear(System.Windows.Point a, System.Windows.Point b, double sensitivity)
		{
			return Math.Abs(a.X - b.X) < sensitivity && Math.Abs(a.Y - b.Y) < sensitivity;
		}

        /// <summary>
        /// SetDefaults produces a fresh, unplaced tool: both anchors are editing and DrawingState
        /// is Building, so the first mouse-down places Start.
        /// </summary>
        protected override void OnStateChange()
        {
            if (State == State.SetDefaults)
            {
                Name = "ZENVERELRuler";
                DisplayOnChartsMenus = true;
                DrawingState = DrawingState.Building;
                // Each anchor points back to this tool and starts with IsEditing true; OnMouseDown
                // clears Start's flag on the first click and End's flag on the second.
                StartAnchor = new ChartAnchor { IsEditing = true, DisplayName = "Start", DrawingTool = this };
                EndAnchor = new ChartAnchor { IsEditing = true, DisplayName = "End", DrawingTool = this };
                // Assigning through the properties rather than the fields runs the freezing,
                // clamping and device-brush updates; AreaColor comes before AreaOpacity, and the
                // AreaOpacity setter reapplies 35 percent to it.
                AreaColor = System.Windows.Media.Brushes.CornflowerBlue;
                AreaOpacity = 35;
                // EdgeStroke is created before EdgeColor is set, because the EdgeColor setter
                // writes into it.
                EdgeStroke = new Stroke(System.Windows.Media.Brushes.CornflowerBlue, 1);                EdgeColor = System.Windows.Media.Brushes.CornflowerBlue;
                TextColor = System.Windows.Media.Brushes.Black;
                TextSize = 18;
                TextBackgroundColor = System.Windows.Media.Brushes.Silver;
                ShowValue = false;
                AnchorBrushDevice.Brush = System.Windows.Media.Brushes.Blue;
                IsToolActive = false;
            }
            else if (State == State.Active)
            {
                // Reaching Active makes the tool respond in GetCursor; a redraw is requested only
                // if a ChartControl has already been cached.
                IsToolActive = true;
                if (chartControl != null)
                    chartControl.InvalidateVisual();
            }
            else if (State == State.Configure)
            {
                if (chartControl != null)
                    chartControl.InvalidateVisual();
            }
            else if (State == State.Terminated)
            {
                // Ends interaction, disposes, and drops the cached ChartControl so later setter
                // calls skip the redraw request.
                IsToolActive = false;
                Dispose();
                chartControl = null;
            }
        }
		

        /// <summary>
        /// Disposes the label layout and detaches each device brush from its render target;
        /// OnRender reattaches them on its next pass.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (TextLayout != null && !TextLayout.IsDisposed)
                TextLayout.Dispose();
            TextLayout = null;
            AreaBrushDevice.RenderTarget = null;
            TextBrushDevice.RenderTarget = null;
            TextBackgroundDevice.RenderTarget = null;
            AnchorBrushDevice.RenderTarget = null;
        }

        /// <summary>
        /// Copies anchor positions field by field into the target's existing anchors, which its
        /// SetDefaults created with DrawingTool set to that target, instead of sharing these anchor
        /// objects.
        /// </summary>
        public override void CopyTo(NinjaScript ninjaScript)
        {
            base.CopyTo(ninjaScript);
            ZENVERELRuler ruler = ninjaScript as ZENVERELRuler;
            if (ruler != null)
            {
                ruler.StartAnchor.Time = StartAnchor.Time;
                ruler.StartAnchor.SlotIndex = StartAnchor.SlotIndex;
                ruler.StartAnchor.Price = StartAnchor.Price;
                ruler.EndAnchor.Time = EndAnchor.Time;
                ruler.EndAnchor.SlotIndex = EndAnchor.SlotIndex;
                ruler.EndAnchor.Price = EndAnchor.Price;
                ruler.IsToolActive = IsToolActive;
                ruler.IsSelected = IsSelected;
            }
        }

        /// <summary>
        /// The quick check passes when either anchor time is inside the visible range. Otherwise
        /// the box can still span the view, so the anchor X positions are turned back into times
        /// and the spans tested for overlap: with Start before the first visible time and End after
        /// the last, neither anchor is inside, but the overlap test still returns true.
        /// </summary>
        public override bool IsVisibleOnChart(NinjaTrader.Gui.Chart.ChartControl cc, NinjaTrader.Gui.Chart.ChartScale cs, DateTime firstTimeOnChart, DateTime lastTimeOnChart)
        {
            if (Anchors.Any(a => a.Time >= firstTimeOnChart && a.Time <= lastTimeOnChart))
                return true;

            NinjaTrader.Gui.Chart.ChartPanel panel = cc.ChartPanels[cs.PanelIndex];
            Point startPt = StartAnchor.GetPoint(cc, panel, cs, true);
            Point endPt = EndAnchor.GetPoint(cc, panel, cs, true);

            // Taking the min and max makes the test independent of which anchor sits on the left.
            DateTime minTime = cc.GetTimeByX(Convert.ToInt32(Math.Min(startPt.X, endPt.X)));
            DateTime maxTime = cc.GetTimeByX(Convert.ToInt32(Math.Max(startPt.X, endPt.X)));

            return minTime <= lastTimeOnChart && maxTime >= firstTimeOnChart;
        }

        /// <summary>
        /// Every handler first caches cc so that property setters can redraw later.
        /// </summary>
        public override void OnMouseDown(NinjaTrader.Gui.Chart.ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            chartControl = cc; // Store ChartControl
            var point = dataPoint.GetPoint(cc, cp, cs, true);

            switch (DrawingState)
            {
                case DrawingState.Building:
                    // The first click puts Start and End on the same point, a zero-size box; End
                    // then follows the mouse in OnMouseMove until the next click fixes it here and
                    // ends Building.
                    if (StartAnchor.IsEditing)
                    {
                        dataPoint.CopyDataValues(StartAnchor);
                        dataPoint.CopyDataValues(EndAnchor);
                        StartAnchor.IsEditing = false;
                        IsToolActive = true; // Ensure rendering
                    }
                    else if (EndAnchor.IsEditing)
                    {
                        dataPoint.CopyDataValues(EndAnchor);
                        EndAnchor.IsEditing = false;
                        DrawingState = DrawingState.Normal;
                        IsSelected = true;
                        IsToolActive = true;
                        if (chartControl != null)
                            chartControl.InvalidateVisual(); // RequestASAP refresh
                    }
                    break;

                case DrawingState.Normal:
                case DrawingState.Moving:
                    // Ctrl-click deselects the tool instead of starting an edit or a move. The tool
                    // stays active, so GetCursor can still hit it afterwards.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        IsSelected = false;
                        return;
                    }

                    // Anchors are tested before the body, so a click near Start or End resizes
                    // rather than moves. While locked this branch still enters Editing, but
                    // OnMouseMove returns early for locked tools, so the anchor stays put.
                    editingAnchor = GetClosestAnchor(cc, cp, cs, CursorSensitivity, point);
                    if (editingAnchor != null)
                    {
                        editingAnchor.IsEditing = true;
                        DrawingState = DrawingState.Editing;
                        IsSelected = true;
                        IsToolActive = true;
                        if (chartControl != null)
                            chartControl.InvalidateVisual(); // Request ASAP refresh
                    }
                    else if (GetCursor(cc, cp, cs, point) != null && !IsLocked)
                    {
                        // The body hit reuses the corner, midpoint and edge tests in GetCursor;
                        // InitialMouseDownAnchor is the reference point the anchors are moved from
                        // in OnMouseMove.
                        DrawingState = DrawingState.Moving;
                        InitialMouseDownAnchor = dataPoint;
                        IsSelected = true;
                        IsToolActive = true;
                        if (chartControl != null)
                            chartControl.InvalidateVisual(); // Request ASAP refresh
                    }
                    else
                    {
                        // A click that hits neither an anchor nor the body deselects the tool but
                        // leaves DrawingState unchanged.
                        IsSelected = false;
                        if (chartControl != null)
                            chartControl.InvalidateVisual(); // Request refresh when deselected
                    }
                    break;
            }
        }
		
        /// <summary>
        /// The cursor shape doubles as the hit test: a non-null result means the point is on the
        /// tool, which OnMouseDown uses to decide on a move. While editing, Start shows SizeNESW
        /// and End SizeNWSE wherever they sit; locked tools show No during a move or edit and Arrow
        /// on hover.
        /// </summary>
        public override Cursor GetCursor(NinjaTrader.Gui.Chart.ChartControl cc, ChartPanel cp, ChartScale cs, Point point)
        {
            chartControl = cc; // Store ChartControl
            if (!IsToolActive) return null;

            switch (DrawingState)
            {
                case DrawingState.Building:
                    return Cursors.Cross;
                case DrawingState.Moving:
                    return IsLocked ? Cursors.No : Cursors.SizeAll;
                case DrawingState.Editing:
                    return IsLocked ? Cursors.No : editingAnchor == StartAnchor ? Cursors.SizeNESW : Cursors.SizeNWSE;
                default:
                    // The closest-anchor test runs first, so near Start or End the resize cursor
                    // wins over the body cursors below.
                    ChartAnchor closestAnchor = GetClosestAnchor(cc, cp, cs, CursorSensitivity, point);
                    if (closestAnchor != null)
                        return IsLocked ? Cursors.Arrow : closestAnchor == StartAnchor ? Cursors.SizeNESW : Cursors.SizeNWSE;

                    Point start = StartAnchor.GetPoint(cc, cp, cs, true);
                    Point end = EndAnchor.GetPoint(cc, cp, cs, true);
                    // The unplaced corners are (End.X, Start.Y) and (Start.X, End.Y), and
                    // midpoints average two coordinates: Start (100, 50) and End (300, 250) give
                    // midTop (200, 50) and midLeft (100, 150).
                    topRightPt = new Point(end.X, start.Y);
                    bottomLeftPt = new Point(start.X, end.Y);
                    midTopPt = new Point((start.X + end.X) / 2, start.Y);
                    midBottomPt = new Point((start.X + end.X) / 2, end.Y);
                    midLeftPt = new Point(start.X, (start.Y + end.Y) / 2);
                    midRightPt = new Point(end.X, (start.Y + end.Y) / 2);

                    if (PointsAreNear(point, topRightPt, CursorSensitivity) ||
                        PointsAreNear(point, bottomLeftPt, CursorSensitivity) ||
                        PointsAreNear(point, midTopPt, CursorSensitivity) ||
                        PointsAreNear(point, midBottomPt, CursorSensitivity) ||
                        PointsAreNear(point, midLeftPt, CursorSensitivity) ||
                        PointsAreNear(point, midRightPt, CursorSensitivity))
                    {
                        return IsLocked ? Cursors.Arrow : Cursors.SizeAll;
                    }

                    // Five segments are tested, the diagonal from Start to End plus the four
                    // edges, so the pointer counts as on the tool within the tolerance of the
                    // diagonal as well as of the outline; other interior points return null.
                    if (MathHelper.IsPointAlongVector(point, start, end - start, CursorSensitivity) ||
                        MathHelper.IsPointAlongVector(point, start, bottomLeftPt - start, CursorSensitivity) ||
                        MathHelper.IsPointAlongVector(point, bottomLeftPt, end - bottomLeftPt, CursorSensitivity) ||
                        MathHelper.IsPointAlongVector(point, end, topRightPt - end, CursorSensitivity) ||
                        MathHelper.IsPointAlongVector(point, topRightPt, start - topRightPt, CursorSensitivity))
                    {
                        return IsLocked ? Cursors.Arrow : Cursors.SizeAll;
                    }

                    return null;
            }
        }

        /// <summary>
        /// Supplies eight handles in a fixed order: Start, End, the other two corners, then the
        /// top, bottom, left and right edge midpoints; none while Building.
        /// </summary>
        public override Point[] GetSelectionPoints(NinjaTrader.Gui.Chart.ChartControl cc, ChartScale cs)
        {
            chartControl = cc; // Store ChartControl
            if (DrawingState == DrawingState.Building) return new Point[0];

            ChartPanel panel = cc.ChartPanels[cs.PanelIndex];
            Point start = StartAnchor.GetPoint(cc, panel, cs, true);
            Point end = EndAnchor.GetPoint(cc, panel, cs, true);
            topRightPt = new Point(end.X, start.Y);
            bottomLeftPt = new Point(start.X, end.Y);
            midTopPt = new Point((start.X + end.X) / 2, start.Y);
            midBottomPt = new Point((start.X + end.X) / 2, end.Y);
            midLeftPt = new Point(start.X, (start.Y + end.Y) / 2);
            midRightPt = new Point(end.X, (start.Y + end.Y) / 2);

            return new[] { start, end, topRightPt, bottomLeftPt, midTopPt, midBottomPt, midLeftPt, midRightPt };
        }

        /// <summary>
        /// Locked tools ignore movement except while Building, so a locked tool can still be
        /// finished.
        /// </summary>
        public override void OnMouseMove(NinjaTrader.Gui.Chart.ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            chartControl = cc; // Store ChartControl
            if (IsLocked && DrawingState != DrawingState.Building) return;

            if (DrawingState == DrawingState.Building && EndAnchor.IsEditing)
            {
                // Only End moves while building, so Start stays where the first click put it.
                dataPoint.CopyDataValues(EndAnchor);
                IsTextUpdated = false; // Force text update
            }
            else if (DrawingState == DrawingState.Editing && editingAnchor != null)
            {
                dataPoint.CopyDataValues(editingAnchor);
                IsTextUpdated = false; // Force text update
                if (chartControl != null)
                    chartControl.InvalidateVisual(); // Request ASAP refresh
            }
            else if (DrawingState == DrawingState.Moving)
            {
                // MoveAnchor shifts each anchor relative to InitialMouseDownAnchor and the current
                // point, moving the box without resizing it.
                foreach (ChartAnchor anchor in Anchors)
                    anchor.MoveAnchor(InitialMouseDownAnchor, dataPoint, cc, cp, cs, this);
                IsTextUpdated = false; // Force text update
                if (chartControl != null)
                    chartControl.InvalidateVisual(); // Request ASAP refresh
            }
        }

        /// <summary>
        /// Mouse-up is ignored while Building, so the second anchor is fixed by a mouse-down, not
        /// by releasing the button. Editing and Moving both end in Normal with the tool still
        /// selected.
        /// </summary>
        public override void OnMouseUp(NinjaTrader.Gui.Chart.ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            chartControl = cc; // Store ChartControl
            if (DrawingState == DrawingState.Building) return;

            if (DrawingState == DrawingState.Editing && editingAnchor != null)
            {
                editingAnchor.IsEditing = false;
                editingAnchor = null;
                DrawingState = DrawingState.Normal;
                IsSelected = true;
                IsToolActive = true;
                if (chartControl != null)
                    chartControl.InvalidateVisual(); // Request ASAP refresh
            }
            else if (DrawingState == DrawingState.Moving)
            {
                DrawingState = DrawingState.Normal;
                IsSelected = true;
                IsToolActive = true;
                if (chartControl != null)
                    chartControl.InvalidateVisual(); // Request ASAP refresh
            }
        }

        /// <summary>
        /// Builds the label from the anchors' price and time difference; it leaves TextLayout null
        /// when the chart bars are missing or every Show flag is off.
        /// </summary>
        private void UpdateTextLayout(NinjaTrader.Gui.Chart.ChartControl cc, ChartScale cs)
        {
            if (TextLayout != null && !TextLayout.IsDisposed)
                TextLayout.Dispose();
            TextLayout = null;

            var chartBars = GetAttachedToChartBars();
            if (chartBars == null) return;

            // Example: tick size 0.25, point value 50, Contracts 2, Start 4000.00 and End 4005.00
            // give a delta of 5.00, 20 ticks, 4 ticks per point, 5.00 points and a value of 5 × 50
            // × 2 = 500. Ticks are rounded before points are derived, so points are a whole number
            // of ticks.
            double priceDelta = EndAnchor.Price - StartAnchor.Price;
            double tickSize = chartBars.Bars.Instrument.MasterInstrument.TickSize;
            double pointValue = chartBars.Bars.Instrument.MasterInstrument.PointValue;
            double numberOfTicks = Math.Round(Math.Abs(priceDelta / tickSize));
            double ticksPerPoint = 1.0 / tickSize;
            double numberOfPoints = numberOfTicks / ticksPerPoint;
            double value = numberOfPoints * pointValue * Contracts;
            // Bar indexes come from the anchor times; an End left of Start gives a negative count,
            // which the label shows as its absolute value.
            int bars = chartBars.GetBarIdxByTime(cc, EndAnchor.Time) - chartBars.GetBarIdxByTime(cc, StartAnchor.Time);

            string text = "";
            if (ShowTicks)
                text += $"{numberOfTicks:F0} ticks ";
            if (ShowPoints)
                text += $"{numberOfPoints:F2} pts ";
            if (ShowValue)
                text += $"{Core.Globals.FormatCurrency(value)} ";
            if (ShowBars)
                text += $"{Math.Abs(bars)} bars";

            // Each part ends in a space, so Trim removes the trailing one; an empty result leaves
            // TextLayout null.
            text = text.Trim();
            if (string.IsNullOrEmpty(text))
                return;

            using (TextFormat textFormat = new TextFormat(Core.Globals.DirectWriteFactory, "Arial", TextSize))
            {
                // The layout box is 500 wide and twice TextSize high, but the drawn position uses
                // the measured metrics rather than this box.
                TextLayout = new SharpDX.DirectWrite.TextLayout(Core.Globals.DirectWriteFactory, text, textFormat, 500, TextSize * 2);
                IsTextUpdated = true;
            }
        }

        /// <summary>
        /// Draws the fill, outline, selection dots and label in that order, so the label and dots
        /// sit on top of the fill.
        /// </summary>
        public override void OnRender(NinjaTrader.Gui.Chart.ChartControl cc, ChartScale cs)
        {
            chartControl = cc; // Store ChartControl
            // Nothing is drawn before the first click places Start.
            if (StartAnchor == null || EndAnchor == null || RenderTarget == null || (DrawingState == DrawingState.Building && StartAnchor.IsEditing))
                return;

            // All device brushes and the stroke are rebound on every pass so they follow whichever
            // render target this pass uses.
            RenderTarget.AntialiasMode = AntialiasMode.PerPrimitive;
            AreaBrushDevice.RenderTarget = RenderTarget;
            TextBrushDevice.RenderTarget = RenderTarget;
            TextBackgroundDevice.RenderTarget = RenderTarget;
            AnchorBrushDevice.RenderTarget = RenderTarget;
            EdgeStroke.RenderTarget = RenderTarget;

            if (AreaColor != null)
                AreaBrushDevice.Brush = AreaColor;

            Point startPoint = StartAnchor.GetPoint(cc, cs.ChartPanel, cs, true);
            Point endPoint = EndAnchor.GetPoint(cc, cs.ChartPanel, cs, true);
            var topRightPoint = new System.Windows.Point(endPoint.X, startPoint.Y);
            var bottomLeftPoint = new System.Windows.Point(startPoint.X, endPoint.Y);

            // The rectangle is normalised so any drag direction gives a positive size: Start (300,
            // 100) and End (200, 250) give x 200, y 100, width 100 and height 150.
            float x = (float)Math.Min(startPoint.X, endPoint.X);
            float y = (float)Math.Min(startPoint.Y, endPoint.Y);
            float width = (float)Math.Abs(endPoint.X - startPoint.X);
            float height = (float)Math.Abs(endPoint.Y - startPoint.Y);
            RectangleF rect = new RectangleF(x, y, width, height);

            // During a hit-test pass only the edges are drawn, with the chart's selection brush,
            // so the fill and label take no part there.
            if (AreaBrushDevice.BrushDX != null && !IsInHitTest)
                RenderTarget.FillRectangle(rect, AreaBrushDevice.BrushDX);

            Vector2 p0 = startPoint.ToVector2();
            Vector2 p1 = endPoint.ToVector2();
            Vector2 p2 = topRightPoint.ToVector2();
            Vector2 p3 = bottomLeftPoint.ToVector2();
            SharpDX.Direct2D1.Brush edgeBrush = IsInHitTest ? cc.SelectionBrush : EdgeStroke.BrushDX;

            // The outline runs Start, bottom-left, End, top-right and back to Start.
            RenderTarget.DrawLine(p0, p3, edgeBrush, EdgeStroke.Width, EdgeStroke.StrokeStyle);
            RenderTarget.DrawLine(p3, p1, edgeBrush, EdgeStroke.Width, EdgeStroke.StrokeStyle);
            RenderTarget.DrawLine(p1, p2, edgeBrush, EdgeStroke.Width, EdgeStroke.StrokeStyle);
            RenderTarget.DrawLine(p2, p0, edgeBrush, EdgeStroke.Width, EdgeStroke.StrokeStyle);

            if (IsSelected)
            {
                // Dots of radius 5 mark only the two placed anchors, and only while the tool is
                // selected.
                float anchorRadius = 5f;
                if (AnchorBrushDevice.BrushDX != null)
                {
                    RenderTarget.FillEllipse(new Ellipse(p0, anchorRadius, anchorRadius), AnchorBrushDevice.BrushDX);
                    RenderTarget.FillEllipse(new Ellipse(p1, anchorRadius, anchorRadius), AnchorBrushDevice.BrushDX);
                }
            }

            // The label shows once the tool is built and also during Building after the first
            // click, while End is still following the mouse.
            if (DrawingState != DrawingState.Building || EndAnchor.IsEditing)
            {
                UpdateTextLayout(cc, cs);
                if (TextLayout != null)
                {
                    // Centred horizontally on the box: x 100, width 200 and a text width of 80
                    // give textX 160.
                    float textX = x + width / 2 - TextLayout.Metrics.Width / 2;
                    // Screen Y grows downward, so an End above Start puts the label 5 units above
                    // the box; otherwise it goes 5 units below it.
                    float textY = endPoint.Y < startPoint.Y ? y - TextLayout.Metrics.Height - 5 : y + height + 5;

                    if (TextBackgroundColor != null && TextBackgroundDevice.BrushDX != null && !IsInHitTest)
                    {
                        // The background extends 2 units beyond the text on every side.
                        RectangleF bgRect = new RectangleF(textX - 2, textY - 2, TextLayout.Metrics.Width + 4, TextLayout.Metrics.Height + 4);
                        RenderTarget.FillRectangle(bgRect, TextBackgroundDevice.BrushDX);
                    }

                    if (TextBrushDevice.BrushDX != null && !IsInHitTest)
                        RenderTarget.DrawTextLayout(new Vector2(textX, textY), TextLayout, TextBrushDevice.BrushDX);
                }
            }
        }
    }
}
