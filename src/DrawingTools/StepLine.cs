/*
 * Declares drawing-tool enums: five marker sizes, a time-or-price region highlight mode, and five
 * text anchor positions.
 */
#region Using declarations
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
#endregion

namespace NinjaTrader.NinjaScript.DrawingTools {
	#region Helper Classes

	[TypeConverter(typeof(NinjaTrader.Core.CoreEnumConverter))]
	public enum ChartMarkerSize {
		/// <summary>
		/// Underlying values run 0 to 4, smallest to largest.
		/// </summary>
		ExtraSmall, Small, Medium, Large, ExtraLarge
	}

	/// <summary>
	/// Method enum for highlighting a region on the chart
	/// </summary>
	internal enum RegionHighlightMode {
		Time,
		Price
	}

	/// <summary>
	/// Naming the converter by string means its type is resolved by name at runtime.
	/// </summary>
	[TypeConverter("NinjaTrader.Custom.ResourceEnumConverter")]
	public enum TextPosition {
		BottomLeft,
		BottomRight,
		Center,
		TopLeft,
		TopRight
	}
	#endregion

}
