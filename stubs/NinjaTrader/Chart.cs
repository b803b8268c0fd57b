// Stand-in for NinjaTrader 8 (NinjaTrader.Gui.Chart): the chart window, control, panels, scales and
// bars that NinjaScripts draw on. Placing bars on screen is the real chart's work, so the members
// that need it do nothing here.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using NinjaTrader.Cbi;
using NinjaTrader.Data;

namespace NinjaTrader.Gui.Chart
{
    public enum ScaleJustification
    {
        Left,
        Right,
        Overlay
    }

    public enum BarSpacingType
    {
        TimeBased,
        Equidistant,
        EquidistantMulti
    }

    public enum YAxisRangeType
    {
        Automatic,
        Fixed
    }

    public static class GlobalDrawingToolManager
    {
        public const char GlobalDrawingToolTagPrefix = '@';
    }

    /// <summary>The chart window.</summary>
    public class Chart : System.Windows.Window
    {
        public TabControl MainTabControl { get; set; }
    }

    public class ChartControlProperties
    {
        /// <summary>Pixels from one bar to the next.</summary>
        public float BarDistance { get; set; }
    }

    public class ChartControl : UserControl
    {
        public ObservableCollection<ChartPanel> ChartPanels { get; } = new ObservableCollection<ChartPanel>();
        public ChartControlProperties Properties { get; } = new ChartControlProperties();
        public BarSpacingType BarSpacingType { get; set; }
        public Instrument Instrument { get; set; }
        public SharpDX.Direct2D1.Brush SelectionBrush { get; set; }
        public PresentationSource PresentationSource { get { return PresentationSource.FromVisual(this); } }

        public int GetXByTime(DateTime time) { return 0; }
        public int GetXByBarIndex(ChartBars chartBars, int barIndex) { return 0; }
        public DateTime GetTimeByX(int x) { return Core.Globals.MinDate; }
        public DateTime GetTimeBySlotIndex(double slotIndex) { return Core.Globals.MinDate; }
        public double GetSlotIndexByX(int x) { return 0; }

        /// <summary>Starts drawing a tool by mouse, as the drawing tools menu does.</summary>
        public bool TryStartDrawing(string drawingToolTypeName) { return false; }
    }

    /// <summary>WPF units to the device pixels the chart renders in, at the presentation source's scale.</summary>
    public static class ChartingExtensions
    {
        public static int ConvertToHorizontalPixels(this double wpfUnits, PresentationSource target)
        {
            return (int)Math.Round(wpfUnits * target.CompositionTarget.TransformToDevice.M11);
        }

        public static int ConvertToVerticalPixels(this double wpfUnits, PresentationSource target)
        {
            return (int)Math.Round(wpfUnits * target.CompositionTarget.TransformToDevice.M22);
        }
    }

    public class ChartPanel
    {
        public int PanelIndex { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int W { get; set; }
        public int H { get; set; }
    }

    public class ChartScaleProperties
    {
        public YAxisRangeType YAxisRangeType { get; set; }
        public double FixedScaleMax { get; set; }
        public double FixedScaleMin { get; set; }
    }

    /// <summary>A panel's price axis: prices to pixels and back.</summary>
    public class ChartScale
    {
        public int PanelIndex { get; set; }
        public ChartPanel ChartPanel { get; set; }
        public ChartScaleProperties Properties { get; } = new ChartScaleProperties();
        public double MaxValue { get; set; }
        public double MinValue { get; set; }
        public double Height { get { return ChartPanel.H; } }

        public int GetYByValue(double value)
        {
            return ChartPanel.Y + (int)Math.Round((MaxValue - value) / (MaxValue - MinValue) * Height);
        }

        public double GetValueByY(float y)
        {
            return MaxValue - (y - ChartPanel.Y) / Height * (MaxValue - MinValue);
        }
    }

    /// <summary>The bars a chart shows, and the range of them on screen.</summary>
    public class ChartBars
    {
        public Bars Bars { get; set; }
        public int FromIndex { get; set; }
        public int ToIndex { get; set; }

        public int GetBarIdxByTime(ChartControl chartControl, DateTime time)
        {
            return Bars.GetBar(time);
        }
    }
}

namespace NinjaTrader.Gui.NinjaScript
{
    using NinjaTrader.Gui.Chart;
    using NinjaTrader.NinjaScript;

    /// <summary>An indicator as the chart renders it.</summary>
    public abstract class IndicatorRenderBase : IndicatorBase
    {
        public SharpDX.Direct2D1.RenderTarget RenderTarget { get; set; }
        public ChartControl ChartControl { get; set; }
        public ChartPanel ChartPanel { get; set; }
        public ChartBars ChartBars { get; set; }

        protected virtual void OnRender(ChartControl chartControl, ChartScale chartScale) { }

        public virtual void OnRenderTargetChanged() { }
    }

    public abstract class StrategyRenderBase : StrategyBase { }
}
