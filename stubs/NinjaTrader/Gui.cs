// Stand-in for NinjaTrader 8 (NinjaTrader.Gui): strokes, brushes and the Direct2D conversions the
// files call. Only a real render target (Windows) can use the Direct2D objects made here.
using System;
using System.Windows.Media;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using Brush = System.Windows.Media.Brush;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace NinjaTrader.Gui
{
    public enum DashStyleHelper
    {
        Dash,
        DashDot,
        DashDotDot,
        Dot,
        Solid
    }

    public static class DxExtensions
    {
        /// <summary>The Direct2D brush of a solid WPF brush, with the brush's opacity.</summary>
        public static SharpDX.Direct2D1.Brush ToDxBrush(this Brush brush, RenderTarget renderTarget)
        {
            SolidColorBrush solid = brush as SolidColorBrush;
            // NinjaTrader's own ToDxBrush also converts gradient brushes, but this stub accepts
            // only a SolidColorBrush and throws for any other brush.
            if (solid == null)
                throw new NotSupportedException("The stand-in converts solid brushes only.");
            Color color = solid.Color;
            return new SharpDX.Direct2D1.SolidColorBrush(renderTarget, new RawColor4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f * (float)brush.Opacity));
        }

        public static SharpDX.Vector2 ToVector2(this System.Windows.Point point)
        {
            return new SharpDX.Vector2((float)point.X, (float)point.Y);
        }

        public static Brush ToFrozenBrush(this Brush brush)
        {
            if (brush.IsFrozen)
                return brush;
            Brush frozen = brush.Clone();
            frozen.Freeze();
            return frozen;
        }
    }

    /// <summary>Brushes to and from the text that workspaces and templates store.</summary>
    public static class Serialize
    {
        public static string BrushToString(Brush brush)
        {
            return brush == null ? null : new BrushConverter().ConvertToInvariantString(brush);
        }

        public static Brush StringToBrush(string value)
        {
            return string.IsNullOrEmpty(value) ? null : ((Brush)new BrushConverter().ConvertFromInvariantString(value)).ToFrozenBrush();
        }
    }

    /// <summary>A WPF brush and its Direct2D twin for the current render target.</summary>
    public class DeviceBrush
    {
        private Brush brush;
        private RenderTarget renderTarget;
        private SharpDX.Direct2D1.Brush brushDX;

        public Brush Brush
        {
            get { return brush; }
            set { brush = value; Release(); }
        }

        public RenderTarget RenderTarget
        {
            get { return renderTarget; }
            set { if (renderTarget != value) { renderTarget = value; Release(); } }
        }

        public SharpDX.Direct2D1.Brush BrushDX
        {
            get
            {
                if (brushDX == null && brush != null && renderTarget != null)
                    brushDX = brush.ToDxBrush(renderTarget);
                return brushDX;
            }
        }

        private void Release()
        {
            if (brushDX != null)
                brushDX.Dispose();
            brushDX = null;
        }
    }

    /// <summary>A line's brush, dash style and width.</summary>
    public class Stroke
    {
        private readonly DeviceBrush deviceBrush = new DeviceBrush();

        public Stroke(Brush brush, float width) : this(brush, DashStyleHelper.Solid, width) { }

        public Stroke(Brush brush, DashStyleHelper dashStyleHelper, float width) : this(brush, dashStyleHelper, width, 100) { }

        public Stroke(Brush brush, DashStyleHelper dashStyleHelper, float width, int opacity)
        {
            Brush = brush;
            DashStyleHelper = dashStyleHelper;
            Width = width;
            Opacity = opacity;
        }

        public Brush Brush
        {
            get { return deviceBrush.Brush; }
            set { deviceBrush.Brush = value; }
        }

        public DashStyleHelper DashStyleHelper { get; set; }
        public float Width { get; set; }
        /// <summary>
        /// This stub only stores this value and never applies it. BrushDX takes its alpha from the
        /// brush's colour and Opacity alone, while NinjaTrader applies a stroke's 0-to-100 opacity
        /// when it draws.
        /// </summary>
        public int Opacity { get; set; }

        public RenderTarget RenderTarget
        {
            get { return deviceBrush.RenderTarget; }
            set { deviceBrush.RenderTarget = value; }
        }

        public SharpDX.Direct2D1.Brush BrushDX { get { return deviceBrush.BrushDX; } }

        /// <summary>The stand-in draws every stroke solid (a null style).</summary>
        public StrokeStyle StrokeStyle { get { return null; } }
    }
}

namespace NinjaTrader.Gui.Tools
{
    // Keeps the namespace that the platform's NinjaScript templates import.
    internal static class NamespaceMarker { }
}

namespace NinjaTrader.Gui.SuperDom
{
    internal static class NamespaceMarker { }
}

namespace NinjaTrader.Gui.SuperDom.Helpers
{
    internal static class NamespaceMarker { }
}

namespace NinjaTrader.Gui.NinjaScript.DrawingTools
{
    internal static class NamespaceMarker { }
}

namespace NinjaTrader.NinjaScript.AddOns
{
    internal static class NamespaceMarker { }
}

namespace NinjaTrader.NinjaScript.StrategyAddOns
{
    internal static class NamespaceMarker { }
}
