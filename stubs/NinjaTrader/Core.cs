// Stand-in for NinjaTrader 8 (NinjaTrader.Core): the platform members that the project's files call,
// with NinjaTrader's signatures. Nothing here is the platform's code.
using System;
using System.ComponentModel;
using System.Linq;
using SharpDX;
using SharpDX.Direct2D1;

namespace NinjaTrader.Core
{
    public static class Globals
    {
        public static readonly DateTime MinDate = new DateTime(1800, 1, 1);
        public static readonly DateTime MaxDate = new DateTime(2099, 12, 1);

        private static SharpDX.Direct2D1.Factory d2dFactory;
        private static SharpDX.DirectWrite.Factory directWriteFactory;

        /// <summary>Created on first use: Direct2D exists on Windows only.</summary>
        public static SharpDX.Direct2D1.Factory D2DFactory
        {
            get { return d2dFactory ?? (d2dFactory = new SharpDX.Direct2D1.Factory()); }
        }

        public static SharpDX.DirectWrite.Factory DirectWriteFactory
        {
            get { return directWriteFactory ?? (directWriteFactory = new SharpDX.DirectWrite.Factory()); }
        }

        /// <summary>The user's NinjaTrader 8 folder under Documents.</summary>
        public static string UserDataDir
        {
            get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "NinjaTrader 8") + System.IO.Path.DirectorySeparatorChar; }
        }

        public static GeneralOptions GeneralOptions { get; } = new GeneralOptions();

        /// <summary>The platform's clock, in the time zone chosen in the general options.</summary>
        public static DateTime Now
        {
            get { return TimeZoneInfo.ConvertTime(DateTime.Now, TimeZoneInfo.Local, GeneralOptions.TimeZoneInfo); }
        }

        public static string FormatCurrency(double value)
        {
            return value.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
        }
    }

    public class GeneralOptions
    {
        public TimeZoneInfo TimeZoneInfo { get; set; } = TimeZoneInfo.Local;
    }

    /// <summary>Shows enum values in property grids under their names.</summary>
    public class CoreEnumConverter : EnumConverter
    {
        public CoreEnumConverter(Type type) : base(type)
        {
        }
    }
}

namespace NinjaTrader.Core.FloatingPoint
{
    public static class Extensions
    {
        private const double Epsilon = 1E-10;

        /// <summary>-1, 0 or 1 as the value is below, equal to or above the other within 1E-10.</summary>
        public static int ApproxCompare(this double value, double other)
        {
            if (Math.Abs(value - other) < Epsilon)
                return 0;
            return value < other ? -1 : 1;
        }

        public static int ApproxCompare(this float value, float other)
        {
            return ((double)value).ApproxCompare(other);
        }
    }
}

namespace NinjaTrader.Core.Drawing
{
    // Keeps the namespace that the platform's NinjaScript templates import.
    internal static class NamespaceMarker { }
}

namespace NinjaTrader
{
    /// <summary>
    /// The platform ships SharpDX 2.6.3, whose GeometrySink.AddLines takes Vector2[]; 4.0.1 takes
    /// RawVector2[]. This bridges the 2.6.3 form for the build here.
    /// </summary>
    public static class SharpDXBridge
    {
        public static void AddLines(this GeometrySink sink, Vector2[] points)
        {
            sink.AddLines(points.Select(p => (SharpDX.Mathematics.Interop.RawVector2)p).ToArray());
        }
    }
}
