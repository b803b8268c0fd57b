// Stand-in for NinjaTrader 8's resources (NinjaTrader.Custom): the strings the files read, by name,
// and the converter that StepLine.cs names.
using System;
using System.ComponentModel;

namespace NinjaTrader.Custom
{
    public static class Resource
    {
        public static string Line { get { return "Line"; } }
        public static string NinjaScriptGeneral { get { return "General"; } }
        public static string NinjaScriptLines { get { return "Lines"; } }
        public static string NinjaScriptDrawingToolShapesAreaBrush { get { return "Area"; } }
        public static string NinjaScriptDrawingToolAreaOpacity { get { return "Area opacity"; } }
        public static string NinjaScriptDrawingToolTrendChannelTrendStroke { get { return "Trend"; } }
        public static string NinjaScriptDrawingToolTrendChannelParallelStroke { get { return "Parallel"; } }
        public static string NinjaScriptDrawingToolTrendChannelStart1AnchorDisplayName { get { return "Start 1"; } }
        public static string NinjaScriptDrawingToolTrendChannelEnd1AnchorDisplayName { get { return "End 1"; } }
        public static string NinjaScriptDrawingToolTrendChannelStart2AnchorDisplayName { get { return "Start 2"; } }
    }

    /// <summary>Shows enum values in property grids; the platform's takes their names from Resource.</summary>
    public class ResourceEnumConverter : EnumConverter
    {
        public ResourceEnumConverter(Type type) : base(type)
        {
        }
    }
}
