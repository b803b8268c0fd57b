/*
 * Declares an empty subclass of PerformanceMetricBase; it adds no members, so all its behavior
 * comes from the base class.
 */
#region Using declarations
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript;
using NinjaTrader.Data;

#endregion

namespace NinjaTrader.NinjaScript.PerformanceMetrics
{
	public class PerformanceMetric : PerformanceMetricBase
	{
		public PerformanceMetric()
		{
		}
	}
}
