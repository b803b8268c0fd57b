#region Using directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;

using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Cbi;
using NinjaTrader.Core;
using SharpDX;
using SharpDX.Direct2D1;

using WpfPoint = System.Windows.Point;
using DWPoint = SharpDX.Vector2;               

#endregion

namespace NinjaTrader.NinjaScript.DrawingTools.SYRORIO
{
    [Description("Draws an upward arrow with customizable size and fill color.")]
    public class MidaTec : DrawingTool
    {
        private DWPoint[] arrowPoints;

        // arrow size variables
        public enum ArrowSize
        {
            /// <summary>
            /// Values are pixel sizes used directly in the geometry scale, so changing them resizes
            /// existing arrows.
            /// </summary>
            Small = 8,
            Medium = 10,
            Large = 14,
            Larger = 20,
            XLarge = 26
        }

        [Display(Name = "Arrow Size", Description = "Size of the arrow", Order = 1, GroupName = "Arrow Settings")]
        public ArrowSize Size { get; set; }

        [NinjaScriptProperty]
        [XmlIgnore]
        [Display(Name = "Fill Color", Description = "Fill color of the arrow", Order = 2, GroupName = "Arrow Settings")]
        public System.Windows.Media.Brush FillColor { get; set; }

        /// <summary>
        /// Brushes are not XML-serializable, so FillColor is skipped and saved through this string
        /// form instead.
        /// </summary>
        [Browsable(false)]
        public string FillColorSerializable
        {
            get { return Serialize.BrushToString(FillColor); }
            set { FillColor = Serialize.StringToBrush(value); }
        }

        public ChartAnchor Anchor { get; set; }

        /* -------------- TOOL SETUP -------------------- */
        protected override void OnStateChange()
        {
            if (State == State.SetDefaults)
            {
                Description = @"Draws an upward arrow with customizable size and fill color.";
                Name = "MidaTec";
                DisplayOnChartsMenus = true;
                Size = ArrowSize.Medium;
                FillColor = Brushes.Blue;
                // IsEditing starts true so the arrow is neither hit-tested nor drawn until the
                // first click.
                Anchor = new ChartAnchor { IsEditing = true, DisplayName = "Anchor" };
            }
        }

        // Support for Object Model API (Anchors property)
        public override IEnumerable<ChartAnchor> Anchors
        {
            get
            {
                return new List<ChartAnchor> { Anchor };
            }
        }

        // Support for drawing tool toolbar icon
        public override object Icon
        {
            get
            {
                return new System.Windows.Shapes.Path
                {
                    // The icon is defined by geometry path data. This is a simple upward arrow.
                    Data = System.Windows.Media.Geometry.Parse("M38.83,62.549 L25.17,62.549 L25.17,33.97 L12.486,33.97 L32,3.304 L51.514,33.97 L38.83,33.97 L38.83,62.549 Z"),
                    Fill = Application.Current.FindResource("FontActionBrush") as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Black,
                    Stretch = Stretch.Uniform,
                    Width = 16,
                    Height = 16
                };
            }
        }

        /* -------------- MOUSE INTERACTION WITH CHART -------------------- */
        // Tell the platform what to do when the mouse goes down during placement or editing
        public override void OnMouseDown(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, ChartAnchor dataPoint)
        {
            switch (DrawingState)
            {
                case DrawingState.Building:
                    // This is the first mouse click.
                    dataPoint.CopyDataValues(Anchor);
                    Anchor.IsEditing = false;
                    DrawingState = DrawingState.Normal;
                    IsSelected = false;
                    break;

                case DrawingState.Normal:
                    // Check if mouse is directly over drawing object. If true then allow user to move it.
                    WpfPoint mousePos = dataPoint.GetPoint(chartControl, chartPanel, chartScale);
                    // Only a press on the arrow starts a move; a press elsewhere deselects it.
                    if (IsPointOverArrow(chartControl, chartPanel, chartScale, mousePos))
                    {
                        DrawingState = DrawingState.Moving;
                        IsSelected = true;
                    }
                    else
                    {
                        IsSelected = false;
                    }
                    break;
            }
        }

        // Tell the platform what to do when the mouse moves around during placement or editing
        public override void OnMouseMove(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, ChartAnchor dataPoint)
        {
            // Locked tools still enter Moving on click but the anchor is never updated, so they
            // stay put.
            if (DrawingState == DrawingState.Moving && !IsLocked)
            {
                Anchor.UpdateFromPoint(dataPoint.GetPoint(chartControl, chartPanel, chartScale), chartControl, chartScale);
            }
        }

        // Tell the platform what to do when the mouse goes up during placement or editing
        public override void OnMouseUp(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, ChartAnchor dataPoint)
        {
            if (DrawingState == DrawingState.Moving)
            {
                DrawingState = DrawingState.Normal;
                // Releasing ends the drag and also clears selection, matching the placement click.
                IsSelected = false;
            }
        }

        // Return what cursor should be shown on the chart based on the current placement or editing state
        public override Cursor GetCursor(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, WpfPoint point)
        {
            if (DrawingState == DrawingState.Building)
            {
                return Cursors.Pen;
            }

            if (DrawingState == DrawingState.Moving)
            {
                // While a locked tool is in Moving, the No cursor shows that the drag has no
                // effect.
                return IsLocked ? Cursors.No : Cursors.SizeAll;
            }

            if (IsPointOverArrow(chartControl, chartPanel, chartScale, point))
            {
                return IsLocked ? Cursors.Arrow : Cursors.SizeAll;
            }

            // Null leaves the cursor choice to the chart when the pointer is away from the arrow.
            return null;
        }

        // use to detect if the cursor is over our arrow
        private bool IsPointOverArrow(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, WpfPoint point)
        {
            // An anchor still being placed has no valid time/price yet, so it can never be hit.
            if (Anchor.IsEditing) return false;

            // Convert the anchor's time/price to screen coordinates
            WpfPoint anchorPoint = Anchor.GetPoint(chartControl, chartPanel, chartScale);
            float x = (float)anchorPoint.X;
            float y = (float)anchorPoint.Y;

            // Explicitly convert ArrowSize enum to float
            float arrowSize = (float)Size;
            // Geometry constants are laid out for size 20, so scale is 1.0 at Larger and 0.5 at
            // Medium; keep these numbers equal to the ones in OnRender or hit testing and drawing
            // drift apart.
            float scale = arrowSize / 20.0f;

            // Calculate the bounding box of the arrow
            float minX = x - (16.518f * scale);
            float maxX = x + (16.518f * scale);
            float minY = y;
            float maxY = y + (59.52f * scale);

            double dx = point.X - x;
            double dy = point.Y - y;
            double distance = Math.Sqrt(dx * dx + dy * dy);

            // The box spans the arrow's full width from its tip down to the stem's end; the
            // distance test adds a circle of radius arrowSize around the tip. With Medium (10) and
            // scale 0.5 the box is about ±8.26 wide and 29.76 tall, plus a 10-pixel circle.
            return point.X >= minX && point.X <= maxX && point.Y >= minY && point.Y <= maxY || distance <= arrowSize;
        }

        /* ------------ Our render code -------------- */
        public override void OnRender(ChartControl chartControl, ChartScale chartScale)
        {
            // Until the first click copies values in, the anchor has no position to draw at.
            if (Anchor.IsEditing)    // only draw the on-screen object when we have updated the anchor values
                return;

            if (RenderTarget == null)    // stop exception in Indicator Designer properties window
                return;    

            // Get anchor point and explicitly convert ArrowSize enum to float
            WpfPoint wpfPoint = Anchor.GetPoint(chartControl, chartScale.ChartPanel, chartScale);
            float x = (float)wpfPoint.X;
            float y = (float)wpfPoint.Y;
            float arrowSize = (float)Size;
            // Same scale as in IsPointOverArrow: Small (8) gives 0.4, XLarge (26) gives 1.3.
            float scale = arrowSize / 20.0f;

            // Create the arrow geometry with absolute coordinates
            arrowPoints = new DWPoint[]
            {
                new DWPoint(x, y),
                new DWPoint(x - (16.518f * scale), y + (30.304f * scale)),
                new DWPoint(x - (5.781f * scale), y + (30.304f * scale)),
                new DWPoint(x - (5.781f * scale), y + (59.52f * scale)),
                new DWPoint(x + (5.781f * scale), y + (59.52f * scale)),
                new DWPoint(x + (5.781f * scale), y + (30.304f * scale)),
                new DWPoint(x + (16.518f * scale), y + (30.304f * scale))
            };

            // Create and draw the geometry
            using (var geometry = new SharpDX.Direct2D1.PathGeometry(Globals.D2DFactory))
            {
                using (var sink = geometry.Open())
                {
                    // The first point is passed again inside AddLines; that adds a zero-length
                    // segment at the tip and does not change the filled shape.
                    sink.BeginFigure(arrowPoints[0], FigureBegin.Filled);
                    sink.AddLines(arrowPoints);
                    // Closed joins the last point back to the tip, so the right-hand head edge is
                    // never listed explicitly.
                    sink.EndFigure(FigureEnd.Closed);
                    sink.Close();

                    // The Direct2D brush is created per frame from the WPF brush and disposed
                    // right after the fill.
                    using (var brush = FillColor.ToDxBrush(RenderTarget))
                    {
                        RenderTarget.AntialiasMode = AntialiasMode.PerPrimitive;
                        RenderTarget.FillGeometry(geometry, brush);
                    }
                }
            }

            base.OnRender(chartControl, chartScale);
        }
    }
}
