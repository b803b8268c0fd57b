// Stand-in for NinjaTrader 8's own Line drawing tool (NinjaTrader.Custom): a line between a start
// and an end anchor, placed by two clicks and drawn with its stroke. The platform's Line also edits
// and moves it by mouse.
using System.Collections.Generic;
using System.Windows.Media;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.NinjaScript.DrawingTools
{
    /// <summary>
    /// GetCursor and GetSelectionPoints are not overridden here. The base therefore gives a null
    /// cursor and no selection points. The platform's Line instead shows its anchors as selection
    /// points, with cursors for resizing and moving.
    /// </summary>
    public class Line : DrawingTool
    {
        public ChartAnchor StartAnchor { get; set; }
        public ChartAnchor EndAnchor { get; set; }
        public Stroke Stroke { get; set; }

        public override IEnumerable<ChartAnchor> Anchors
        {
            get { return new[] { StartAnchor, EndAnchor }; }
        }

        protected override void OnStateChange()
        {
            if (State == State.SetDefaults)
            {
                Name = "Line";
                DisplayOnChartsMenus = true;
                DrawingState = DrawingState.Building;
                StartAnchor = new ChartAnchor { IsEditing = true, DrawingTool = this, DisplayName = "Start" };
                EndAnchor = new ChartAnchor { IsEditing = true, DrawingTool = this, DisplayName = "End" };
                Stroke = new Stroke(Brushes.CornflowerBlue, 2f);
            }
        }

        public override void OnMouseDown(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, ChartAnchor dataPoint)
        {
            if (DrawingState != DrawingState.Building)
                return;
            if (StartAnchor.IsEditing)
            {
                dataPoint.CopyDataValues(StartAnchor);
                dataPoint.CopyDataValues(EndAnchor);
                StartAnchor.IsEditing = false;
            }
            else
            {
                dataPoint.CopyDataValues(EndAnchor);
                EndAnchor.IsEditing = false;
                DrawingState = DrawingState.Normal;
            }
        }

        public override void OnMouseMove(ChartControl chartControl, ChartPanel chartPanel, ChartScale chartScale, ChartAnchor dataPoint)
        {
            if (DrawingState == DrawingState.Building && !StartAnchor.IsEditing)
                dataPoint.CopyDataValues(EndAnchor);
        }

        public override void OnRender(ChartControl chartControl, ChartScale chartScale)
        {
            Stroke.RenderTarget = RenderTarget;
            ChartPanel chartPanel = chartControl.ChartPanels[chartScale.PanelIndex];
            RenderTarget.DrawLine(StartAnchor.GetPoint(chartControl, chartPanel, chartScale).ToVector2(), EndAnchor.GetPoint(chartControl, chartPanel, chartScale).ToVector2(), Stroke.BrushDX, Stroke.Width, Stroke.StrokeStyle);
        }
    }
}
