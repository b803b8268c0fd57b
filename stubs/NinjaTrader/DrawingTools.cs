// Stand-in for NinjaTrader 8 (NinjaTrader.NinjaScript.DrawingTools): the drawing tool base classes,
// chart anchors, price levels and the geometry helpers the tools call. Mouse events and rendering
// come from the real chart, which the stand-in does not have.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.NinjaScript;

namespace NinjaTrader.NinjaScript.DrawingTools
{
    public enum DrawingState
    {
        Building,
        Normal,
        Editing,
        Moving
    }

    /// <summary>A point of a drawing in data terms: time (and slot) and price.</summary>
    public class ChartAnchor
    {
        private ChartAnchor dragStart;
        private double dragStartPrice;
        private double dragStartSlotIndex;

        public DateTime Time { get; set; }
        public double SlotIndex { get; set; }
        public double Price { get; set; }
        public bool IsEditing { get; set; }
        public bool IsBrowsable { get; set; }
        public string DisplayName { get; set; }
        public DrawingTool DrawingTool { get; set; }
        public ChartAnchor StartAnchor { get; set; }

        public void CopyDataValues(ChartAnchor toAnchor)
        {
            toAnchor.Time = Time;
            toAnchor.SlotIndex = SlotIndex;
            toAnchor.Price = Price;
        }

        public Point GetPoint(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale)
        {
            return GetPoint(chartControl, chartPanel, chartScale, false);
        }

        public Point GetPoint(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, bool ignoreSlotIndex)
        {
            return new Point(chartControl.GetXByTime(Time), chartScale.GetYByValue(Price));
        }

        public void UpdateFromPoint(Point point, ChartControl chartControl, ChartScale chartScale)
        {
            Time = chartControl.GetTimeByX((int)point.X);
            SlotIndex = chartControl.GetSlotIndexByX((int)point.X);
            Price = chartScale.GetValueByY((float)point.Y);
        }

        /// <summary>Moves the anchor by the mouse's offset from where the drag began.</summary>
        public void MoveAnchor(ChartAnchor initialMouseDownAnchor, ChartAnchor currentMouseDownAnchor, ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, DrawingTool drawingTool)
        {
            if (!ReferenceEquals(dragStart, initialMouseDownAnchor))
            {
                dragStart = initialMouseDownAnchor;
                dragStartPrice = Price;
                dragStartSlotIndex = SlotIndex;
            }
            Price = dragStartPrice + currentMouseDownAnchor.Price - initialMouseDownAnchor.Price;
            SlotIndex = dragStartSlotIndex + currentMouseDownAnchor.SlotIndex - initialMouseDownAnchor.SlotIndex;
            Time = chartControl.GetTimeBySlotIndex(SlotIndex);
        }
    }

    public abstract class DrawingTool : NinjaScript
    {
        protected DrawingTool()
        {
            IsVisible = true;
        }

        public abstract IEnumerable<ChartAnchor> Anchors { get; }
        public virtual object Icon { get { return null; } }
        public virtual bool SupportsAlerts { get { return false; } }

        public string Tag { get; set; }
        public bool DisplayOnChartsMenus { get; set; }
        public DrawingState DrawingState { get; set; }
        public bool IsSelected { get; set; }
        public bool IsLocked { get; set; }
        public bool IsVisible { get; set; }
        public bool IsAutoScale { get; set; }
        public bool IsGlobalDrawingTool { get; set; }
        public bool IsInHitTest { get; set; }
        public int PanelIndex { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public ChartAnchor InitialMouseDownAnchor { get; set; }
        public NinjaScriptBase DrawnBy { get; set; }
        public SharpDX.Direct2D1.RenderTarget RenderTarget { get; set; }

        public virtual void OnRender(ChartControl chartControl, ChartScale chartScale) { }
        public virtual void OnMouseDown(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, ChartAnchor dataPoint) { }
        public virtual void OnMouseMove(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, ChartAnchor dataPoint) { }
        public virtual void OnMouseUp(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, ChartAnchor dataPoint) { }
        public virtual Cursor GetCursor(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, Point point) { return null; }
        public virtual Point[] GetSelectionPoints(ChartControl chartControl, ChartScale chartScale) { return new Point[0]; }
        public virtual bool IsVisibleOnChart(ChartControl chartControl, ChartScale chartScale, DateTime firstTimeOnChart, DateTime lastTimeOnChart) { return true; }
        public virtual void OnCalculateMinMax() { }
        public virtual IEnumerable<AlertConditionItem> GetAlertConditionItems() { return Enumerable.Empty<AlertConditionItem>(); }
        public virtual bool IsAlertConditionTrue(AlertConditionItem conditionItem, Condition condition, ChartAlertValue[] values, ChartControl chartControl, ChartScale chartScale) { return false; }

        /// <summary>Asks the chart to render again; the stand-in has no chart.</summary>
        public void ForceRefresh() { }

        /// <summary>The chart bars of the script that drew the tool; null for a tool drawn by mouse.</summary>
        public ChartBars GetAttachedToChartBars()
        {
            return (DrawnBy as IndicatorRenderBase)?.ChartBars;
        }

        /// <summary>The anchor within the distance of the point, nearest first.</summary>
        public ChartAnchor GetClosestAnchor(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, double maxDist, Point point)
        {
            ChartAnchor closest = null;
            double closestDistance = maxDist;
            foreach (ChartAnchor anchor in Anchors)
            {
                double distance = (anchor.GetPoint(chartControl, chartPanel, chartScale) - point).Length;
                if (distance <= closestDistance)
                {
                    closest = anchor;
                    closestDistance = distance;
                }
            }
            return closest;
        }

        /// <summary>
        /// The tool of the owner with this tag, whatever its type, else a new tool of the type in the
        /// owner's drawings. The platform also applies the template to a new tool; the stand-in has
        /// no templates.
        /// </summary>
        public static DrawingTool GetByTagOrNew(NinjaScriptBase owner, Type type, string tag, string templateName)
        {
            DrawingTool drawingTool = owner.DrawObjects.FirstOrDefault(d => d.Tag == tag);
            if (drawingTool == null)
            {
                drawingTool = (DrawingTool)Activator.CreateInstance(type);
                owner.DrawObjects.Add(drawingTool);
            }
            return drawingTool;
        }

        public static void SetDrawingToolCommonValues(DrawingTool drawingTool, string tag, bool isAutoScale, NinjaScriptBase owner, bool isGlobal)
        {
            drawingTool.Tag = tag;
            drawingTool.IsAutoScale = isAutoScale;
            drawingTool.IsGlobalDrawingTool = isGlobal;
            drawingTool.DrawnBy = owner;
        }

        /// <summary>An anchor at the owner's bar barsAgo back, or at the time when barsAgo is int.MinValue.</summary>
        public static ChartAnchor CreateChartAnchor(NinjaScriptBase ownerNinjaScript, int barsAgo, DateTime time, double y)
        {
            int barIndex = barsAgo == int.MinValue ? ownerNinjaScript.Bars.GetBar(time) : ownerNinjaScript.CurrentBar - barsAgo;
            return new ChartAnchor
            {
                Time = barsAgo == int.MinValue ? time : ownerNinjaScript.Bars.GetTime(barIndex),
                SlotIndex = barIndex,
                Price = y
            };
        }
    }

    public class PriceLevel
    {
        public PriceLevel() { }

        public PriceLevel(double value, System.Windows.Media.Brush strokeBrush, float strokeWidth, DashStyleHelper dashStyleHelper, int opacity)
        {
            Value = value;
            Stroke = new Stroke(strokeBrush, dashStyleHelper, strokeWidth, opacity);
            IsVisible = true;
        }

        public string Name { get; set; }
        public double Value { get; set; }
        public bool IsVisible { get; set; }
        public Stroke Stroke { get; set; }
    }

    public abstract class PriceLevelContainer : DrawingTool
    {
        public List<PriceLevel> PriceLevels { get; set; } = new List<PriceLevel>();

        public void SetAllPriceLevelsRenderTarget()
        {
            foreach (PriceLevel priceLevel in PriceLevels.Where(p => p.Stroke != null))
                priceLevel.Stroke.RenderTarget = RenderTarget;
        }
    }

    public static class MathHelper
    {
        public enum PointLineLocation
        {
            LeftOrAbove,
            RightOrBelow,
            DirectlyOnLine
        }

        /// <summary>Whether the point lies within the distance of the segment from anchor along vector.</summary>
        public static bool IsPointAlongVector(Point point, Point anchor, Vector vector, double sensitivity)
        {
            Vector toPoint = point - anchor;
            double lengthSquared = vector.LengthSquared;
            double t = lengthSquared == 0 ? 0 : Math.Max(0, Math.Min(1, (toPoint * vector) / lengthSquared));
            return (toPoint - t * vector).Length <= sensitivity;
        }

        /// <summary>Which side of the line from start to end the point lies on, on screen (Y down).</summary>
        public static PointLineLocation GetPointLineLocation(Point lineStart, Point lineEnd, Point point)
        {
            double cross = (lineEnd.X - lineStart.X) * (point.Y - lineStart.Y) - (lineEnd.Y - lineStart.Y) * (point.X - lineStart.X);
            if (cross < 0)
                return PointLineLocation.LeftOrAbove;
            return cross > 0 ? PointLineLocation.RightOrBelow : PointLineLocation.DirectlyOnLine;
        }

        /// <summary>Whether the newest value meets the predicate while an earlier one did not.</summary>
        public static bool DidPredicateCross(ChartAlertValue[] values, Predicate<ChartAlertValue> predicate)
        {
            return values.Length > 1 && predicate(values[0]) && values.Skip(1).Any(v => !predicate(v));
        }
    }
}
