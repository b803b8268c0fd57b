/*
 * Draws an arrowed line on a chart with two clicks, then makes a second arrowed line with the same
 * screen length and direction that starts at the first line's end and follows the mouse until a
 * click places it. The first mouse-down sets both original anchors and EndAnchor then tracks the
 * mouse. The second mouse-down fixes EndAnchor, and the next mouse-up computes the copy and enters
 * the Moving state with isCopying set. DrawingState and isCopying together decide what each mouse
 * event does, and editingAnchor carries the dragged anchor from mouse-down to mouse-up. Selection
 * handles, the price range and rendering treat the copy as absent while either copy anchor's time
 * is Globals.MinDate.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using NinjaTrader.Core;
using NinjaTrader.Core.FloatingPoint;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using SharpDX;
using SharpDX.Direct2D1;
using Brush = System.Windows.Media.Brush;
using Geometry = System.Windows.Media.Geometry;
using PathGeometry = SharpDX.Direct2D1.PathGeometry;
using Point = System.Windows.Point;
#endregion

namespace NinjaTrader.NinjaScript.DrawingTools.SYRORIO
{
    public class ZENVERELMeasuredMove : DrawingTool
    {
        /// <summary>
        /// Pixel radius for hit-testing anchors and lines; DrawArrowhead also uses it for the
        /// arrowhead's length and half-width.
        /// </summary>
        private const double cursorSensitivity = 15; // for mouse detection
        /// <summary>
        /// Anchor being dragged in the Editing state: set on mouse-down when one lies within
        /// cursorSensitivity of the click, cleared on mouse-up.
        /// </summary>
        private ChartAnchor editingAnchor;
        /// <summary>
        /// True from the mouse-up that finishes building until the click that places the copy.
        /// While it is set, Moving means the copy follows the mouse rather than the whole drawing
        /// being dragged.
        /// </summary>
        private bool isCopying;

        private const float arrowSize = 15f;

        #region Properties
        public override object Icon
        {
            get
            {
                // The path is scaled uniformly into a 16 by 16 grid; its fill is the
                // FontActionBrush resource, or CornflowerBlue when that resource is not a Brush.
                Grid icon = new Grid { Height = 16, Width = 16 };
                Path measuredMovePath = new Path
                {
                    Data = Geometry.Parse(
                        "M5.418,5.93 L4.071,5.34 L7.472,3.201 L8.054,7.121 L6.778,6.581 " +
                        "L1.307,15.84 L0,15.085 L5.418,5.93 Z M13.117,3.018 L11.77,2.428 " +
                        "L15.171,0.289 L15.753,4.209 L14.477,3.669 L9.006,12.928 L7.699,12.173 " +
                        "L13.117,3.018 Z"),
                    Fill = System.Windows.Application.Current.FindResource("FontActionBrush") as Brush ?? Brushes.CornflowerBlue,
                    Stretch = Stretch.Uniform
                };
                icon.Children.Add(measuredMovePath);
                return icon;
            }
        }

        [Display(Order = 1)]
        public ChartAnchor StartAnchor { get; set; }

        [Display(Order = 2)]
        public ChartAnchor EndAnchor { get; set; }

        /// <summary>
        /// The copy anchors are never set by building clicks; OnMouseUp derives them from the
        /// original line. A Globals.MinDate time on either copy anchor means no copy exists yet.
        /// </summary>
        [Display(Order = 3)]
        public ChartAnchor CopyStartAnchor { get; set; }

        [Display(Order = 4)]
        public ChartAnchor CopyEndAnchor { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "Line", GroupName = "NinjaScriptGeneral", Order = 1)]
        public Stroke LineStroke { get; set; }

        public override IEnumerable<ChartAnchor> Anchors
        {
            // Original pair first, then the copy pair. IsVisibleOnChart and whole-drawing moves
            // iterate over all four.
            get { return new[] { StartAnchor, EndAnchor, CopyStartAnchor, CopyEndAnchor }; }
        }
        #endregion

        #region State Changes
        protected override void OnStateChange()
        {
            if (State == State.SetDefaults)
            {
                Description = "Draws a line with arrowheads, then copies it to follow the mouse until placed with a left click.";
                Name = "ZENVERELMeasuredMove";
                DisplayOnChartsMenus = true;
                DrawingState = DrawingState.Building;

                // IsEditing marks the original anchors as still to be set by clicks; OnMouseDown
                // fills StartAnchor first, then EndAnchor.
                StartAnchor = new ChartAnchor { IsEditing = true, DrawingTool = this, DisplayName = "Start Anchor" };
                EndAnchor   = new ChartAnchor { IsEditing = true, DrawingTool = this, DisplayName = "End Anchor" };
                // Copy anchors start with IsEditing false because they are computed rather than
                // clicked.
                CopyStartAnchor = new ChartAnchor { IsEditing = false, DrawingTool = this, DisplayName = "Copy Start Anchor" };
                CopyEndAnchor   = new ChartAnchor { IsEditing = false, DrawingTool = this, DisplayName = "Copy End Anchor" };

                // The width of 3 is odd, so by default OnRender applies no half-pixel shift.
                LineStroke = new Stroke(Brushes.Black, DashStyleHelper.Solid, 3, 100);
                isCopying = false;
            }
            else if (State == State.Terminated)
            {
                // With the stroke cleared, OnRender returns at once if it is called after
                // termination.
                LineStroke = null;
            }
        }
        #endregion

        #region Cursor, Move & Edit Methods
        public override Cursor GetCursor(ChartControl cc, ChartPanel cp, ChartScale cs, Point point)
        {
            switch (DrawingState)
            {
                case DrawingState.Building:
                    return Cursors.Pen;
                case DrawingState.Moving:
                    if (isCopying)
                        return Cursors.Cross;
                    // While a copy is being placed, the cross cursor shows even on a locked
                    // drawing.
                    return IsLocked ? Cursors.No : Cursors.SizeAll;
                case DrawingState.Editing:
                    if (editingAnchor == null)
                        return null;
                    // Start anchors, original or copy, get the NESW resize cursor; end anchors get
                    // NWSE.
                    return IsLocked ? Cursors.No : (editingAnchor == StartAnchor || editingAnchor == CopyStartAnchor) ? Cursors.SizeNESW : Cursors.SizeNWSE;
                default:
                    // In idle states an anchor within cursorSensitivity takes priority over the
                    // line bodies.
                    ChartAnchor anchor = GetClosestAnchor(cc, cp, cs, cursorSensitivity, point);
                    if (anchor != null)
                        return IsLocked ? Cursors.Arrow : (anchor == StartAnchor || anchor == CopyStartAnchor) ? Cursors.SizeNESW : Cursors.SizeNWSE;

                    Point p1 = StartAnchor.GetPoint(cc, cp, cs);
                    Point p2 = EndAnchor.GetPoint(cc, cp, cs);
                    Point cp1 = CopyStartAnchor.GetPoint(cc, cp, cs);
                    Point cp2 = CopyEndAnchor.GetPoint(cc, cp, cs);
                    // A non-null cursor here is also what OnMouseDown uses to decide that a click
                    // on either line starts a move.
                    bool isOverLine       = MathHelper.IsPointAlongVector(point, p1, p2 - p1, cursorSensitivity);
                    bool isOverCopiedLine = MathHelper.IsPointAlongVector(point, cp1, cp2 - cp1, cursorSensitivity);
                    return (isOverLine || isOverCopiedLine) ? (IsLocked ? Cursors.Arrow : Cursors.SizeAll) : null;
            }
        }

        public override Point[] GetSelectionPoints(ChartControl cc, ChartScale cs)
        {
            // No handles while the first line is still being drawn.
            if (DrawingState == DrawingState.Building)
                return new Point[0];

            ChartPanel panel = cc.ChartPanels[cs.PanelIndex];
            List<Point> points = new List<Point> { StartAnchor.GetPoint(cc, panel, cs), EndAnchor.GetPoint(cc, panel, cs) };

            // Copy handles appear only once both copy anchors have a time other than MinDate.
            if (CopyStartAnchor.Time != Globals.MinDate && CopyEndAnchor.Time != Globals.MinDate)
            {
                points.Add(CopyStartAnchor.GetPoint(cc, panel, cs));
                points.Add(CopyEndAnchor.GetPoint(cc, panel, cs));
            }
            return points.ToArray();
        }

        public override bool IsVisibleOnChart(ChartControl cc, ChartScale cs, DateTime firstTimeOnChart, DateTime lastTimeOnChart)
        {
            if (DrawingState == DrawingState.Building)
                return true;

            // Inverted starting values, so the first anchor sets both min and max.
            DateTime min = Globals.MaxDate;
            DateTime max = Globals.MinDate;
            foreach (ChartAnchor anchor in Anchors)
            {
                if (anchor.Time < min)
                    min = anchor.Time;
                if (anchor.Time > max)
                    max = anchor.Time;
            }
            // Visible when the earliest anchor lies inside the shown range, or when the anchors
            // span the range's first time. Example: anchors from 10:00 to 10:30 with the chart
            // showing 10:15 onward give min 10:00 <= 10:15 and max 10:30 >= 10:15, so the tool is
            // visible.
            return (min >= firstTimeOnChart && min <= lastTimeOnChart) || (min <= firstTimeOnChart && max >= firstTimeOnChart);
        }

        public override void OnCalculateMinMax()
        {
            // Inverted extremes: a hidden tool returns with these and reports no usable range.
            MinValue = double.MaxValue;
            MaxValue = double.MinValue;
            if (!IsVisible)
                return;

            // The range covers the line and, once it is placed, the copy. As in
            // GetSelectionPoints, a MinDate time marks a copy that has not been created yet.
            IEnumerable<ChartAnchor> anchors = CopyStartAnchor.Time != Globals.MinDate && CopyEndAnchor.Time != Globals.MinDate ? Anchors : new[] { StartAnchor, EndAnchor };
            // Example: line prices 100 and 110 with a copy at 110 and 120 give MinValue 100 and
            // MaxValue 120.
            MinValue = anchors.Select(a => a.Price).Min();
            MaxValue = anchors.Select(a => a.Price).Max();
        }

        public override void OnMouseDown(ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            switch (DrawingState)
            {
                case DrawingState.Building:
                    // First click: both anchors take the click, so the line starts with zero
                    // length and EndAnchor then tracks the mouse in OnMouseMove.
                    if (StartAnchor.IsEditing)
                    {
                        dataPoint.CopyDataValues(StartAnchor);
                        dataPoint.CopyDataValues(EndAnchor);
                        StartAnchor.IsEditing = false;
                    }
                    else if (EndAnchor.IsEditing)
                    {
                        // Second click fixes EndAnchor. With both flags now cleared, OnMouseUp
                        // builds the copy.
                        dataPoint.CopyDataValues(EndAnchor);
                        EndAnchor.IsEditing = false;
                    }
                    break;
                case DrawingState.Normal:
                case DrawingState.Moving:
                    // This click places the copy that has been following the mouse.
                    if (isCopying)
                    {
                        Point dataPointScreen = dataPoint.GetPoint(cc, cp, cs);
                        Point start = CopyStartAnchor.GetPoint(cc, cp, cs);
                        Point end   = CopyEndAnchor.GetPoint(cc, cp, cs);
                        // Translation is the click minus the current copy start; adding it to the
                        // old end keeps the copy's screen vector. Example: a copy from (200,100)
                        // to (260,60) clicked at (210,120) gives translation (10,20) and a new end
                        // at (270,80).
                        Vector translation = dataPointScreen - start;
                        dataPoint.CopyDataValues(CopyStartAnchor);
                        // Screen coordinates are cast to whole pixels before being turned into
                        // time, slot and price.
                        ChartAnchor anchor1 = new ChartAnchor
                        {
                            Time = cc.GetTimeByX((int)(end.X + translation.X)),
                            SlotIndex = cc.GetSlotIndexByX((int)(end.X + translation.X)),
                            Price = cs.GetValueByY((float)(end.Y + translation.Y))
                        };
                        anchor1.CopyDataValues(CopyEndAnchor);
                        // Placing the copy ends the sequence: the state returns to Normal and the
                        // drawing is deselected.
                        isCopying = false;
                        DrawingState = DrawingState.Normal;
                        IsSelected = false;
                    }
                    else
                    {
                        Point startPoint = dataPoint.GetPoint(cc, cp, cs);
                        // Otherwise a click near an anchor starts editing it, a click on either
                        // line starts moving the whole drawing, and a click elsewhere deselects.
                        editingAnchor = GetClosestAnchor(cc, cp, cs, cursorSensitivity, startPoint);
                        if (editingAnchor != null)
                        {
                            editingAnchor.IsEditing = true;
                            DrawingState = DrawingState.Editing;
                        }
                        else if (GetCursor(cc, cp, cs, startPoint) != null)
                        {
                            DrawingState = DrawingState.Moving;
                            isCopying = false;
                        }
                        else
                        {
                            IsSelected = false;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public override void OnMouseMove(ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            // Locked drawings ignore drags but still let the building clicks finish.
            if (IsLocked && DrawingState != DrawingState.Building)
                return;

            switch (DrawingState)
            {
                case DrawingState.Building:
                    // After the first click EndAnchor follows the mouse as a preview. Before the
                    // first click nothing moves.
                    if (EndAnchor.IsEditing)
                    {
                        dataPoint.CopyDataValues(EndAnchor);
                    }
                    break;
                case DrawingState.Editing:
                    if (editingAnchor == null)
                        return;
                    // Dragging an original anchor rebuilds the copy from the new line: it starts
                    // at EndAnchor and repeats the line's screen vector, replacing wherever the
                    // copy was placed before.
                    if (editingAnchor == StartAnchor || editingAnchor == EndAnchor)
                    {
                        dataPoint.CopyDataValues(editingAnchor);
                        Point p1 = StartAnchor.GetPoint(cc, cp, cs);
                        Point p2 = EndAnchor.GetPoint(cc, cp, cs);
                        Vector translation = p2 - p1;
                        // Example: start (100,200) and end (150,150) give vector (50,-50), so the
                        // copy runs from (150,150) to (200,100).
                        CopyStartAnchor.UpdateFromPoint(p2, cc, cs);
                        CopyEndAnchor.UpdateFromPoint(p2 + translation, cc, cs);
                    }
                    else if (editingAnchor == CopyStartAnchor || editingAnchor == CopyEndAnchor)
                    {
                        // Dragging either copy anchor moves the whole copy with its vector
                        // unchanged. The dragged anchor goes to the mouse and the other is set one
                        // vector ahead or behind.
                        Point startScreen = CopyStartAnchor.GetPoint(cc, cp, cs);
                        Point endScreen   = CopyEndAnchor.GetPoint(cc, cp, cs);
                        Vector translation = endScreen - startScreen;
                        Point dataPointScreen = dataPoint.GetPoint(cc, cp, cs);
                        if (editingAnchor == CopyStartAnchor)
                        {
                            dataPoint.CopyDataValues(CopyStartAnchor);
                            ChartAnchor tempAnchor = new ChartAnchor
                            {
                                Time = cc.GetTimeByX((int)(dataPointScreen.X + translation.X)),
                                SlotIndex = cc.GetSlotIndexByX((int)(dataPointScreen.X + translation.X)),
                                Price = cs.GetValueByY((float)(dataPointScreen.Y + translation.Y))
                            };
                            tempAnchor.CopyDataValues(CopyEndAnchor);
                        }
                        else
                        {
                            // For CopyEndAnchor, the start is placed one vector behind the mouse.
                            dataPoint.CopyDataValues(CopyEndAnchor);
                            ChartAnchor tempAnchor = new ChartAnchor
                            {
                                Time = cc.GetTimeByX((int)(dataPointScreen.X - translation.X)),
                                SlotIndex = cc.GetSlotIndexByX((int)(dataPointScreen.X - translation.X)),
                                Price = cs.GetValueByY((float)(dataPointScreen.Y - translation.Y))
                            };
                            tempAnchor.CopyDataValues(CopyStartAnchor);
                        }
                    }
                    break;
                case DrawingState.Moving:
                    // While placing, the copy start follows the mouse and the end keeps the copy's
                    // vector, which is measured again from its own anchors on each move.
                    if (isCopying)
                    {
                        Point dataPointScreen = dataPoint.GetPoint(cc, cp, cs);
                        Point start = CopyStartAnchor.GetPoint(cc, cp, cs);
                        Point end   = CopyEndAnchor.GetPoint(cc, cp, cs);
                        Vector translation = end - start;
                        ChartAnchor tempAnchor1 = new ChartAnchor
                        {
                            Time = cc.GetTimeByX((int)dataPointScreen.X),
                            SlotIndex = cc.GetSlotIndexByX((int)dataPointScreen.X),
                            Price = cs.GetValueByY((float)dataPointScreen.Y)
                        };
                        tempAnchor1.CopyDataValues(CopyStartAnchor);
                        ChartAnchor tempAnchor2 = new ChartAnchor
                        {
                            Time = cc.GetTimeByX((int)(dataPointScreen.X + translation.X)),
                            SlotIndex = cc.GetSlotIndexByX((int)(dataPointScreen.X + translation.X)),
                            Price = cs.GetValueByY((float)(dataPointScreen.Y + translation.Y))
                        };
                        tempAnchor2.CopyDataValues(CopyEndAnchor);
                    }
                    else
                    {
                        // A plain move shifts every anchor, the copy included, by the mouse offset
                        // from InitialMouseDownAnchor.
                        foreach (ChartAnchor anchor in Anchors)
                            anchor.MoveAnchor(InitialMouseDownAnchor, dataPoint, cc, cp, cs, this);
                    }
                    break;
                default:
                    break;
            }
        }

        public override void OnMouseUp(ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            switch (DrawingState)
            {
                case DrawingState.Building:
                    // Runs only after the second click. The first click's mouse-up leaves
                    // EndAnchor editing and does nothing here.
                    if (!StartAnchor.IsEditing && !EndAnchor.IsEditing)
                    {
                        Point start = StartAnchor.GetPoint(cc, cp, cs);
                        Point end   = EndAnchor.GetPoint(cc, cp, cs);
                        Vector translation = end - start;
                        // The copy start takes EndAnchor's time, slot and price directly rather
                        // than a pixel conversion, so it sits exactly on the line's end.
                        ChartAnchor tempAnchor1 = new ChartAnchor
                        {
                            Time = EndAnchor.Time,
                            SlotIndex = EndAnchor.SlotIndex,
                            Price = EndAnchor.Price
                        };
                        tempAnchor1.CopyDataValues(CopyStartAnchor);
                        // The copy end lies one line vector beyond the end, converted from pixels
                        // back to time, slot and price.
                        ChartAnchor tempAnchor2 = new ChartAnchor
                        {
                            Time = cc.GetTimeByX((int)(end.X + translation.X)),
                            SlotIndex = cc.GetSlotIndexByX((int)(end.X + translation.X)),
                            Price = cs.GetValueByY((float)(end.Y + translation.Y))
                        };
                        tempAnchor2.CopyDataValues(CopyEndAnchor);

                        // Enters placing mode, so the following mouse moves drag the copy and the
                        // next click places it.
                        isCopying = true;
                        DrawingState = DrawingState.Moving;
                    }
                    break;
                case DrawingState.Editing:
                    if (editingAnchor != null)
                        editingAnchor.IsEditing = false;
                    editingAnchor = null;
                    DrawingState = DrawingState.Normal;
                    // After an edit on an unlocked tool, releasing the mouse away from any anchor
                    // deselects the drawing.
                    if (!IsLocked && GetClosestAnchor(cc, cp, cs, cursorSensitivity, dataPoint.GetPoint(cc, cp, cs)) == null)
                        IsSelected = false;
                    break;
                case DrawingState.Moving:
                    // A move ends on release; a copy being placed follows the mouse until the next click.
                    if (!isCopying)
                        DrawingState = DrawingState.Normal;
                    break;
                default:
                    break;
            }
        }

        public override void OnRender(ChartControl cc, ChartScale cs)
        {
            if (LineStroke == null)
                return;

            LineStroke.RenderTarget = RenderTarget;
            RenderTarget.AntialiasMode = AntialiasMode.PerPrimitive;

            ChartPanel panel = cc.ChartPanels[cs.PanelIndex];
            Point startPt = StartAnchor.GetPoint(cc, panel, cs);
            Point endPt   = EndAnchor.GetPoint(cc, panel, cs);
            // Even stroke widths are shifted half a pixel on both axes and odd widths are not.
            // Only the lines are shifted; the arrowheads use the unshifted points.
            double desiredPixelPosition = (LineStroke.Width % 2).ApproxCompare(0) == 0 ? 0.5 : 0;
            Vector shiftVector = new Vector(desiredPixelPosition, desiredPixelPosition);
            Vector2 start = (startPt + shiftVector).ToVector2();
            Vector2 end   = (endPt + shiftVector).ToVector2();
            // In the hit-test pass the selection brush is used for the lines and arrowheads alike.
            SharpDX.Direct2D1.Brush brush = IsInHitTest ? cc.SelectionBrush : LineStroke.BrushDX;
            RenderTarget.DrawLine(start, end, brush, LineStroke.Width, LineStroke.StrokeStyle);
            DrawArrowhead(startPt, endPt, brush);

            // The copy is drawn only once both of its anchors have a time other than MinDate.
            if (CopyStartAnchor.Time != Globals.MinDate && CopyEndAnchor.Time != Globals.MinDate)
            {
                Point copyStartPt = CopyStartAnchor.GetPoint(cc, panel, cs);
                Point copyEndPt   = CopyEndAnchor.GetPoint(cc, panel, cs);
                Vector2 copyStart = (copyStartPt + shiftVector).ToVector2();
                Vector2 copyEnd   = (copyEndPt + shiftVector).ToVector2();
                RenderTarget.DrawLine(copyStart, copyEnd, brush, LineStroke.Width, LineStroke.StrokeStyle);
                DrawArrowhead(copyStartPt, copyEndPt, brush);
            }
        }
        #endregion

        #region Helper Methods for Drawing Arrowheads
        private void DrawArrowhead(Point startPoint, Point endPoint, SharpDX.Direct2D1.Brush brush)
        {
            Vector direction = endPoint - startPoint;
            // Segments shorter than one pixel get no arrowhead, which also keeps Normalize away
            // from a zero-length vector.
            if (direction.LengthSquared < 1)
                return;
            direction.Normalize();
            // The direction rotated by 90 degrees gives the sideways offset for the base corners.
            Vector perp = new Vector(-direction.Y, direction.X);
            Vector arrowHeadBackOffset = perp * (cursorSensitivity / 2);
            Vector arrowBaseOffset     = direction * cursorSensitivity;
            // The tip sits on the end point, with the base cursorSensitivity pixels back and half
            // as wide on each side. Example: a line from (0,0) to (100,0) gives tip (100,0), left
            // (85,7.5) and right (85,-7.5).
            Vector2 tip   = endPoint.ToVector2();
            Vector2 left  = (endPoint - arrowBaseOffset + arrowHeadBackOffset).ToVector2();
            Vector2 right = (endPoint - arrowBaseOffset - arrowHeadBackOffset).ToVector2();
            // The geometry is built and disposed on each call because it depends on the current
            // points.
            using (PathGeometry pathGeometry = new PathGeometry(Globals.D2DFactory))
            {
                using (GeometrySink geometrySink = pathGeometry.Open())
                {
                    geometrySink.BeginFigure(tip, FigureBegin.Filled);
                    geometrySink.AddLine(left);
                    geometrySink.AddLine(right);
                    geometrySink.EndFigure(FigureEnd.Closed);
                    // The sink must be closed before Direct2D can fill the geometry.
                    geometrySink.Close();
                }
                RenderTarget.FillGeometry(pathGeometry, brush);
            }
        }
        #endregion
    }
}
