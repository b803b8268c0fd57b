/*
 * Builds chart drawing tools from script code and defines a clickable down-arrow tool. The static
 * Draw class gives each tool type public overloads that all lead into one private core method. The
 * core checks the owner and tag, adds the global prefix when asked, fetches or creates the tool by
 * tag, copies new anchors into it and activates it. Overloads taking bars-ago values pass MinDate
 * for the times, and overloads taking times pass int.MinValue for bars-ago. ZENVERELArrowDown
 * keeps one anchor at its tip, is placed with one click, is dragged while selected, and redraws
 * its seven-point outline on each render pass from the Size enum value.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.NinjaScript;
using NinjaTrader.Gui.NinjaScript.DrawingTools;
using NinjaTrader.Core.Drawing;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators;
using NinjaTrader.Custom;
using NinjaTrader.NinjaScript.StrategyAddOns;
using NinjaTrader.NinjaScript.Strategies;
using NinjaTrader.NinjaScript.AddOns;
using NinjaTrader.Gui.SuperDom;
using NinjaTrader.Gui.SuperDom.Helpers;
#endregion

//This namespace holds Drawing tools in this folder and is required. Do not change it.
namespace NinjaTrader.NinjaScript.DrawingTools.SYRORIO 
{
  /// <summary>
  /// Holds factory overloads for LannoZa, ZENVERELChannel, ZENVERELKeyLevel, ZENVERELMeasuredMove,
  /// ZENVERELRange and ZENVERELTrendLine. Each type has one private core method and four public
  /// overloads. The overloads differ only in whether anchors are given as bars-ago or as times, and
  /// in whether isGlobal and templateName are passed.
  /// </summary>
  public static class Draw
  {
    /// <summary>
    /// Shared path for every LannoZa overload. It returns the tool stored under tag, or a new one,
    /// with its start and end anchors overwritten from the arguments and its state set to Active.
    /// Each anchor gets both a bars-ago value and a time. The public overloads fill one of that
    /// pair with a real value and the other with int.MinValue or MinDate.
    /// </summary>
    private static LannoZa CustomLannoZaCore(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, DateTime startTime, double startY, int endBarsAgo, DateTime endTime, double endY, bool isGlobal, string templateName)
    {
        // Both checks run before the tag is indexed, so tag[0] below cannot fail on an empty or
        // whitespace-only tag.
        if (owner == null)
            throw new ArgumentException("owner");
        if (string.IsNullOrWhiteSpace(tag))
            throw new ArgumentException("tag cant be null or empty");

        // The prefix is added only when the tag does not already start with the global prefix
        // character, so an already prefixed tag is not prefixed twice. With isGlobal false the tag
        // is left as given, even if it starts with that character.
        if (isGlobal && tag[0] != NinjaTrader.Gui.Chart.GlobalDrawingToolManager.GlobalDrawingToolTagPrefix)
            tag = NinjaTrader.Gui.Chart.GlobalDrawingToolManager.GlobalDrawingToolTagPrefix + tag;

        // Looks the drawing up by the possibly prefixed tag, so reusing a tag reaches the existing
        // drawing instead of adding another. templateName is null in the overloads that omit it.
        // The as cast turns an object of another type into null.
        LannoZa LannoZaDrawingTool = DrawingTool.GetByTagOrNew(owner, typeof(LannoZa), tag, templateName) as LannoZa;

        // A null result ends the call before any property is touched, so the caller gets null
        // instead of an exception, for example when the object under that tag is not a LannoZa.
        if (LannoZaDrawingTool == null)
                    return null;

        // Set the properties of the drawing object
        DrawingTool.SetDrawingToolCommonValues(LannoZaDrawingTool, tag, isAutoScale, owner, isGlobal);

        // Only the LannoZa core copies the owner's instrument onto the tool; the other cores in
        // this class do not assign Instrument.
        LannoZaDrawingTool.Instrument = owner.Instrument;

        // The anchors are built as temporary objects and their data is then copied into the tool's
        // own StartAnchor and EndAnchor, so the tool keeps the anchor objects it already had.
        ChartAnchor startAnchor = DrawingTool.CreateChartAnchor(owner, startBarsAgo, startTime, startY);
        ChartAnchor endAnchor = DrawingTool.CreateChartAnchor(owner, endBarsAgo, endTime, endY);
        startAnchor.CopyDataValues(LannoZaDrawingTool.StartAnchor);
        endAnchor.CopyDataValues(LannoZaDrawingTool.EndAnchor);
        
        // Activation follows the anchor copies, so the tool already holds its new positions when
        // it becomes Active.
        LannoZaDrawingTool.SetState(State.Active);
        return LannoZaDrawingTool;
    }

    /// <summary>
    /// Bars-ago form without global or template options: MinDate fills both time slots, isGlobal is
    /// false and templateName null. Example: (owner, "hi", true, 10, 4500, 0, 4510) puts the start
    /// 10 bars back at 4500 and the end 0 bars back at 4510.
    /// </summary>
    public static LannoZa CustomLannoZa(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY)
    {
        return CustomLannoZaCore(owner, tag, isAutoScale, startBarsAgo, Core.Globals.MinDate, startY, endBarsAgo, Core.Globals.MinDate, endY, false, null);
    }
    /// <summary>
    /// Time form: int.MinValue fills both bars-ago slots, so the given DateTime values carry the
    /// horizontal positions.
    /// </summary>
    public static LannoZa CustomLannoZa(NinjaScriptBase owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY)
    {
        return CustomLannoZaCore(owner, tag, isAutoScale, int.MinValue, startTime, startY, int.MinValue, endTime, endY, false, null);
    }
    
    /// <summary>
    /// Same as the short bars-ago form but passes isGlobal and templateName through. With isGlobal
    /// true, a tag such as "A" is prefixed before the lookup.
    /// </summary>
    public static LannoZa CustomLannoZa(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY, bool isGlobal, string templateName)
    {
        return CustomLannoZaCore(owner, tag, isAutoScale, startBarsAgo, Core.Globals.MinDate, startY, endBarsAgo, Core.Globals.MinDate, endY, isGlobal, templateName);
    }
    /// <summary>
    /// Time form with global and template options; it sends int.MinValue for both bars-ago slots
    /// like the short time form.
    /// </summary>
    public static LannoZa CustomLannoZa(NinjaScriptBase owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY, bool isGlobal, string templateName)
    {
        return CustomLannoZaCore(owner, tag, isAutoScale, int.MinValue, startTime, startY, int.MinValue, endTime, endY, isGlobal, templateName);
    }
    /// <summary>
    /// Three-anchor version of the same pattern. Anchors 1 and 2 become TrendStartAnchor and
    /// TrendEndAnchor, and anchor 3 becomes ParallelStartAnchor. Unlike the LannoZa core, it does
    /// not set Instrument.
    /// </summary>
    private static ZENVERELChannel CustomZENVERELChannelCore(NinjaScriptBase owner, string tag, bool isAutoScale, int anchor1BarsAgo, DateTime anchor1Time, double anchor1Y, int anchor2BarsAgo, DateTime anchor2Time, double anchor2Y, int anchor3BarsAgo, DateTime anchor3Time, double anchor3Y, bool isGlobal, string templateName)
    {
    	if (owner == null)
            throw new ArgumentException("owner");
        if (string.IsNullOrWhiteSpace(tag))
            throw new ArgumentException("tag cant be null or empty");
	    // Same prefix rule as the two-anchor cores, written with string.Format; the result equals
	    // concatenating the prefix character and the tag.
	    if (isGlobal && tag[0] != NinjaTrader.Gui.Chart.GlobalDrawingToolManager.GlobalDrawingToolTagPrefix)
	        tag = string.Format("{0}{1}", NinjaTrader.Gui.Chart.GlobalDrawingToolManager.GlobalDrawingToolTagPrefix, tag);
	
	    ZENVERELChannel ZENVERELChannelDrawingTool = DrawingTool.GetByTagOrNew(owner, typeof(ZENVERELChannel), tag, templateName) as ZENVERELChannel;
	    // Null here means the object under the tag is not a ZENVERELChannel, and no anchor is
	    // written.
	    if (ZENVERELChannelDrawingTool == null)
	        return null;
	
	    DrawingTool.SetDrawingToolCommonValues(ZENVERELChannelDrawingTool, tag, isAutoScale, owner, isGlobal);
	
	    ChartAnchor anchor1 = DrawingTool.CreateChartAnchor(owner, anchor1BarsAgo, anchor1Time, anchor1Y);
	    ChartAnchor anchor2 = DrawingTool.CreateChartAnchor(owner, anchor2BarsAgo, anchor2Time, anchor2Y);
	    ChartAnchor anchor3 = DrawingTool.CreateChartAnchor(owner, anchor3BarsAgo, anchor3Time, anchor3Y);
	    // The copy order fixes the mapping: swapping anchor2 and anchor3 here would turn the
	    // channel's trend end into its parallel start.
	    anchor1.CopyDataValues(ZENVERELChannelDrawingTool.TrendStartAnchor);
	    anchor2.CopyDataValues(ZENVERELChannelDrawingTool.TrendEndAnchor);
	    anchor3.CopyDataValues(ZENVERELChannelDrawingTool.ParallelStartAnchor);
	
	    ZENVERELChannelDrawingTool.SetState(State.Active);
	    return ZENVERELChannelDrawingTool;
    }
    /// <summary>
    /// Bars-ago form for the channel: every time slot gets MinDate, isGlobal is false and
    /// templateName null.
    /// </summary>
    public static ZENVERELChannel CustomZENVERELChannel(NinjaScriptBase owner, string tag, bool isAutoScale, int anchor1BarsAgo, double anchor1Y, int anchor2BarsAgo, double anchor2Y, int anchor3BarsAgo, double anchor3Y)
    {
        return CustomZENVERELChannelCore(owner, tag, isAutoScale, anchor1BarsAgo, Core.Globals.MinDate, anchor1Y, anchor2BarsAgo, Core.Globals.MinDate, anchor2Y, anchor3BarsAgo, Core.Globals.MinDate, anchor3Y, false, null);
    }
    /// <summary>
    /// Time form for the channel: every bars-ago slot gets int.MinValue, so the three DateTime
    /// values carry the positions.
    /// </summary>
    public static ZENVERELChannel CustomZENVERELChannel(NinjaScriptBase owner, string tag, bool isAutoScale, DateTime anchor1Time, double anchor1Y, DateTime anchor2Time, double anchor2Y, DateTime anchor3Time, double anchor3Y)
    {
        return CustomZENVERELChannelCore(owner, tag, isAutoScale, int.MinValue, anchor1Time, anchor1Y, int.MinValue, anchor2Time, anchor2Y, int.MinValue, anchor3Time, anchor3Y, false, null);
    }
    
    /// <summary>
    /// Passing isGlobal false and templateName null here gives the same result as the shorter
    /// bars-ago overload.
    /// </summary>
    public static ZENVERELChannel CustomZENVERELChannel(NinjaScriptBase owner, string tag, bool isAutoScale, int anchor1BarsAgo, double anchor1Y, int anchor2BarsAgo, double anchor2Y, int anchor3BarsAgo, double anchor3Y, bool isGlobal, string templateName)
    {
        return CustomZENVERELChannelCore(owner, tag, isAutoScale, anchor1BarsAgo, Core.Globals.MinDate, anchor1Y, anchor2BarsAgo, Core.Globals.MinDate, anchor2Y, anchor3BarsAgo, Core.Globals.MinDate, anchor3Y, isGlobal, templateName);
    }
    public static ZENVERELChannel CustomZENVERELChannel(NinjaScriptBase owner, string tag, bool isAutoScale, DateTime anchor1Time, double anchor1Y, DateTime anchor2Time, double anchor2Y, DateTime anchor3Time, double anchor3Y, bool isGlobal, string templateName)
    {
        return CustomZENVERELChannelCore(owner, tag, isAutoScale, int.MinValue, anchor1Time, anchor1Y, int.MinValue, anchor2Time, anchor2Y, int.MinValue, anchor3Time, anchor3Y, isGlobal, templateName);
    }
    /// <summary>
    /// Same steps as the LannoZa core minus the Instrument assignment: check, prefix if global,
    /// fetch or create by tag, copy start and end anchors, then activate.
    /// </summary>
    private static ZENVERELKeyLevel CustomZENVERELKeyLevelCore(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, DateTime startTime, double startY, int endBarsAgo, DateTime endTime, double endY, bool isGlobal, string templateName)
    {
        if (owner == null)
            throw new ArgumentException("owner");
        if (string.IsNullOrWhiteSpace(tag))
            throw new ArgumentException("tag cant be null or empty");

        if (isGlobal && tag[0] != NinjaTrader.Gui.Chart.GlobalDrawingToolManager.GlobalDrawingToolTagPrefix)
            tag = NinjaTrader.Gui.Chart.GlobalDrawingToolManager.GlobalDrawingToolTagPrefix + tag;

        ZENVERELKeyLevel ZENVERELKeyLevelDrawingTool = DrawingTool.GetByTagOrNew(owner, typeof(ZENVERELKeyLevel), tag, templateName) as ZENVERELKeyLevel;

        // Returns null when the object under the tag is not a ZENVERELKeyLevel.
        if (ZENVERELKeyLevelDrawingTool == null)
                    return null;

        // Set the properties of the drawing object
        DrawingTool.SetDrawingToolCommonValues(ZENVERELKeyLevelDrawingTool, tag, isAutoScale, owner, isGlobal);

        ChartAnchor startAnchor = DrawingTool.CreateChartAnchor(owner, startBarsAgo, startTime, startY);
        ChartAnchor endAnchor = DrawingTool.CreateChartAnchor(owner, endBarsAgo, endTime, endY);
        startAnchor.CopyDataValues(ZENVERELKeyLevelDrawingTool.StartAnchor);
        endAnchor.CopyDataValues(ZENVERELKeyLevelDrawingTool.EndAnchor);

        ZENVERELKeyLevelDrawingTool.SetState(State.Active);
        return ZENVERELKeyLevelDrawingTool;
    }

    public static ZENVERELKeyLevel CustomZENVERELKeyLevel(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY)
    {
        return CustomZENVERELKeyLevelCore(owner, tag, isAutoScale, startBarsAgo, Core.Globals.MinDate, startY, endBarsAgo, Core.Globals.MinDate, endY, false, null);
    }
    public static ZENVERELKeyLevel CustomZENVERELKeyLevel(NinjaScriptBase owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY)
    {
        return CustomZENVERELKeyLevelCore(owner, tag, isAutoScale, int.MinValue, startTime, startY, int.MinValue, endTime, endY, false, null);
    }
    
    /// <summary>
    /// Passes isGlobal and templateName through to the key-level core; with false and null it
    /// matches the shorter bars-ago overload.
    /// </summary>
    public static ZENVERELKeyLevel CustomZENVERELKeyLevel(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY, bool isGlobal, string templateName)
    {
        return CustomZENVERELKeyLevelCore(owner, tag, isAutoScale, startBarsAgo, Core.Globals.MinDate, startY, endBarsAgo, Core.Globals.MinDate, endY, isGlobal, templateName);
    }
    public static ZENVERELKeyLevel CustomZENVERELKeyLevel(NinjaScriptBase owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY, bool isGlobal, string templateName)
    {
        return CustomZENVERELKeyLevelCore(owner, tag, isAutoScale, int.MinValue, startTime, startY, int.MinValue, endTime, endY, isGlobal, templateName);
    }
    /// <summary>
    /// Two-anchor core that also touches CopyStartAnchor and CopyEndAnchor, which no argument
    /// supplies.
    /// </summary>
    private static ZENVERELMeasuredMove CustomZENVERELMeasuredMoveCore(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, DateTime startTime, double startY, int endBarsAgo, DateTime endTime, double endY, bool isGlobal, string templateName)
    {
        if (owner == null)
            throw new ArgumentException("owner");
        if (string.IsNullOrWhiteSpace(tag))
            throw new ArgumentException("tag cant be null or empty");

        if (isGlobal && tag[0] != NinjaTrader.Gui.Chart.GlobalDrawingToolManager.GlobalDrawingToolTagPrefix)
            tag = NinjaTrader.Gui.Chart.GlobalDrawingToolManager.GlobalDrawingToolTagPrefix + tag;

        ZENVERELMeasuredMove ZENVERELMeasuredMoveDrawingTool = DrawingTool.GetByTagOrNew(owner, typeof(ZENVERELMeasuredMove), tag, templateName) as ZENVERELMeasuredMove;

        if (ZENVERELMeasuredMoveDrawingTool == null)
                    return null;

        // Set the properties of the drawing object
        DrawingTool.SetDrawingToolCommonValues(ZENVERELMeasuredMoveDrawingTool, tag, isAutoScale, owner, isGlobal);

        ChartAnchor startAnchor = DrawingTool.CreateChartAnchor(owner, startBarsAgo, startTime, startY);
        ChartAnchor endAnchor = DrawingTool.CreateChartAnchor(owner, endBarsAgo, endTime, endY);
        startAnchor.CopyDataValues(ZENVERELMeasuredMoveDrawingTool.StartAnchor);
        endAnchor.CopyDataValues(ZENVERELMeasuredMoveDrawingTool.EndAnchor);

        // The copy anchors get no data from the caller; only their times are reset to MinDate. A
        // tool reused by tag therefore does not keep copy times from an earlier call while its
        // start and end anchors are overwritten.
        ZENVERELMeasuredMoveDrawingTool.CopyStartAnchor.Time = Core.Globals.MinDate;
        ZENVERELMeasuredMoveDrawingTool.CopyEndAnchor.Time = Core.Globals.MinDate;
        
        // Activation comes after the start, end and copy anchors have all been set.
        ZENVERELMeasuredMoveDrawingTool.SetState(State.Active);
        return ZENVERELMeasuredMoveDrawingTool;
    }

    public static ZENVERELMeasuredMove CustomZENVERELMeasuredMove(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY)
    {
        return CustomZENVERELMeasuredMoveCore(owner, tag, isAutoScale, startBarsAgo, Core.Globals.MinDate, startY, endBarsAgo, Core.Globals.MinDate, endY, false, null);
    }
    public static ZENVERELMeasuredMove CustomZENVERELMeasuredMove(NinjaScriptBase owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY)
    {
        return CustomZENVERELMeasuredMoveCore(owner, tag, isAutoScale, int.MinValue, startTime, startY, int.MinValue, endTime, endY, false, null);
    }
    
    /// <summary>
    /// Bars-ago form with global and template options; MinDate still fills both time slots.
    /// </summary>
    public static ZENVERELMeasuredMove CustomZENVERELMeasuredMove(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY, bool isGlobal, string templateName)
    {
        return CustomZENVERELMeasuredMoveCore(owner, tag, isAutoScale, startBarsAgo, Core.Globals.MinDate, startY, endBarsAgo, Core.Globals.MinDate, endY, isGlobal, templateName);
    }
    public static ZENVERELMeasuredMove CustomZENVERELMeasuredMove(NinjaScriptBase owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY, bool isGlobal, string templateName)
    {
        return CustomZENVERELMeasuredMoveCore(owner, tag, isAutoScale, int.MinValue, startTime, startY, int.MinValue, endTime, endY, isGlobal, templateName);
    }
    /// <summary>
    /// Same three-anchor sequence as the channel core, but for a ZENVERELRange: TrendStartAnchor,
    /// TrendEndAnchor, ParallelStartAnchor, then Active.
    /// </summary>
    private static ZENVERELRange CustomZENVERELRangeCore(NinjaScriptBase owner, string tag, bool isAutoScale, int anchor1BarsAgo, DateTime anchor1Time, double anchor1Y, int anchor2BarsAgo, DateTime anchor2Time, double anchor2Y, int anchor3BarsAgo, DateTime anchor3Time, double anchor3Y, bool isGlobal, string templateName)
    {
    	if (owner == null)
            throw new ArgumentException("owner");
        if (string.IsNullOrWhiteSpace(tag))
            throw new ArgumentException("tag cant be null or empty");
	    if (isGlobal && tag[0] != NinjaTrader.Gui.Chart.GlobalDrawingToolManager.GlobalDrawingToolTagPrefix)
	        tag = string.Format("{0}{1}", NinjaTrader.Gui.Chart.GlobalDrawingToolManager.GlobalDrawingToolTagPrefix, tag);
	
	    ZENVERELRange ZENVERELRangeDrawingTool = DrawingTool.GetByTagOrNew(owner, typeof(ZENVERELRange), tag, templateName) as ZENVERELRange;
	    // Null here means the object under the tag is not a ZENVERELRange, and no anchor is
	    // written.
	    if (ZENVERELRangeDrawingTool == null)
	        return null;
	
	    DrawingTool.SetDrawingToolCommonValues(ZENVERELRangeDrawingTool, tag, isAutoScale, owner, isGlobal);
	
	    ChartAnchor anchor1 = DrawingTool.CreateChartAnchor(owner, anchor1BarsAgo, anchor1Time, anchor1Y);
	    ChartAnchor anchor2 = DrawingTool.CreateChartAnchor(owner, anchor2BarsAgo, anchor2Time, anchor2Y);
	    ChartAnchor anchor3 = DrawingTool.CreateChartAnchor(owner, anchor3BarsAgo, anchor3Time, anchor3Y);
	    anchor1.CopyDataValues(ZENVERELRangeDrawingTool.TrendStartAnchor);
	    anchor2.CopyDataValues(ZENVERELRangeDrawingTool.TrendEndAnchor);
	    anchor3.CopyDataValues(ZENVERELRangeDrawingTool.ParallelStartAnchor);
	
	    ZENVERELRangeDrawingTool.SetState(State.Active);
	    return ZENVERELRangeDrawingTool;
    }
    public static ZENVERELRange CustomZENVERELRange(NinjaScriptBase owner, string tag, bool isAutoScale, int anchor1BarsAgo, double anchor1Y, int anchor2BarsAgo, double anchor2Y, int anchor3BarsAgo, double anchor3Y)
    {
        return CustomZENVERELRangeCore(owner, tag, isAutoScale, anchor1BarsAgo, Core.Globals.MinDate, anchor1Y, anchor2BarsAgo, Core.Globals.MinDate, anchor2Y, anchor3BarsAgo, Core.Globals.MinDate, anchor3Y, false, null);
    }
    public static ZENVERELRange CustomZENVERELRange(NinjaScriptBase owner, string tag, bool isAutoScale, DateTime anchor1Time, double anchor1Y, DateTime anchor2Time, double anchor2Y, DateTime anchor3Time, double anchor3Y)
    {
        return CustomZENVERELRangeCore(owner, tag, isAutoScale, int.MinValue, anchor1Time, anchor1Y, int.MinValue, anchor2Time, anchor2Y, int.MinValue, anchor3Time, anchor3Y, false, null);
    }
    
    /// <summary>
    /// Passing isGlobal false and templateName null makes this identical to the shorter bars-ago
    /// overload.
    /// </summary>
    public static ZENVERELRange CustomZENVERELRange(NinjaScriptBase owner, string tag, bool isAutoScale, int anchor1BarsAgo, double anchor1Y, int anchor2BarsAgo, double anchor2Y, int anchor3BarsAgo, double anchor3Y, bool isGlobal, string templateName)
    {
        return CustomZENVERELRangeCore(owner, tag, isAutoScale, anchor1BarsAgo, Core.Globals.MinDate, anchor1Y, anchor2BarsAgo, Core.Globals.MinDate, anchor2Y, anchor3BarsAgo, Core.Globals.MinDate, anchor3Y, isGlobal, templateName);
    }
    public static ZENVERELRange CustomZENVERELRange(NinjaScriptBase owner, string tag, bool isAutoScale, DateTime anchor1Time, double anchor1Y, DateTime anchor2Time, double anchor2Y, DateTime anchor3Time, double anchor3Y, bool isGlobal, string templateName)
    {
        return CustomZENVERELRangeCore(owner, tag, isAutoScale, int.MinValue, anchor1Time, anchor1Y, int.MinValue, anchor2Time, anchor2Y, int.MinValue, anchor3Time, anchor3Y, isGlobal, templateName);
    }
    /// <summary>
    /// Two-anchor core for ZENVERELTrendLine, identical in order to the key-level core and without
    /// an Instrument assignment.
    /// </summary>
    private static ZENVERELTrendLine CustomZENVERELTrendLineCore(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, DateTime startTime, double startY, int endBarsAgo, DateTime endTime, double endY, bool isGlobal, string templateName)
    {
        if (owner == null)
            throw new ArgumentException("owner");
        if (string.IsNullOrWhiteSpace(tag))
            throw new ArgumentException("tag cant be null or empty");

        if (isGlobal && tag[0] != NinjaTrader.Gui.Chart.GlobalDrawingToolManager.GlobalDrawingToolTagPrefix)
            tag = NinjaTrader.Gui.Chart.GlobalDrawingToolManager.GlobalDrawingToolTagPrefix + tag;

        ZENVERELTrendLine ZENVERELTrendLineDrawingTool = DrawingTool.GetByTagOrNew(owner, typeof(ZENVERELTrendLine), tag, templateName) as ZENVERELTrendLine;

        if (ZENVERELTrendLineDrawingTool == null)
                    return null;

        // Set the properties of the drawing object
        DrawingTool.SetDrawingToolCommonValues(ZENVERELTrendLineDrawingTool, tag, isAutoScale, owner, isGlobal);

        ChartAnchor startAnchor = DrawingTool.CreateChartAnchor(owner, startBarsAgo, startTime, startY);
        ChartAnchor endAnchor = DrawingTool.CreateChartAnchor(owner, endBarsAgo, endTime, endY);
        startAnchor.CopyDataValues(ZENVERELTrendLineDrawingTool.StartAnchor);
        endAnchor.CopyDataValues(ZENVERELTrendLineDrawingTool.EndAnchor);

        ZENVERELTrendLineDrawingTool.SetState(State.Active);
        return ZENVERELTrendLineDrawingTool;
    }

    public static ZENVERELTrendLine CustomZENVERELTrendLine(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY)
    {
        return CustomZENVERELTrendLineCore(owner, tag, isAutoScale, startBarsAgo, Core.Globals.MinDate, startY, endBarsAgo, Core.Globals.MinDate, endY, false, null);
    }
    public static ZENVERELTrendLine CustomZENVERELTrendLine(NinjaScriptBase owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY)
    {
        return CustomZENVERELTrendLineCore(owner, tag, isAutoScale, int.MinValue, startTime, startY, int.MinValue, endTime, endY, false, null);
    }
    
    /// <summary>
    /// Bars-ago form with global and template options; both time slots get MinDate.
    /// </summary>
    public static ZENVERELTrendLine CustomZENVERELTrendLine(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY, bool isGlobal, string templateName)
    {
        return CustomZENVERELTrendLineCore(owner, tag, isAutoScale, startBarsAgo, Core.Globals.MinDate, startY, endBarsAgo, Core.Globals.MinDate, endY, isGlobal, templateName);
    }
    public static ZENVERELTrendLine CustomZENVERELTrendLine(NinjaScriptBase owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY, bool isGlobal, string templateName)
    {
        return CustomZENVERELTrendLineCore(owner, tag, isAutoScale, int.MinValue, startTime, startY, int.MinValue, endTime, endY, isGlobal, templateName);
    }
  }
}

#region Arrow Down

namespace NinjaTrader.NinjaScript.DrawingTools.SYRORIO
{
    /// <summary>
    /// Drawing tool that shows one filled downward arrow whose tip sits on Anchor. It is placed by
    /// one click while Building, then selected and dragged by pressing on it while Normal, and
    /// released on mouse up. OnRender redraws the outline on each pass, scaled from the Size enum
    /// value, and nothing is drawn until the anchor has been placed.
    /// </summary>
    [Description("Draws a downward arrow with customizable size and fill color.")]
    public class ZENVERELArrowDown : DrawingTool
    {
      
        /// <summary>
        /// Last outline computed by OnRender, in screen pixels. It is rebuilt on every render pass,
        /// and the hit test does not read it but recomputes its own bounds.
        /// </summary>
        private SharpDX.Vector2[] arrowPoints;

        /// <summary>
        /// Member values are pixel sizes used as numbers. The geometry is laid out for 20, so each
        /// value is divided by 20 to get a scale. Medium (10) gives scale 0.5, an arrow 16.518
        /// pixels wide and 29.76 tall. Larger (20) draws at full size, 33.036 wide and 59.52 tall.
        /// </summary>
        public enum ArrowSize
        {
            Small = 8,
            Medium = 10,
            Large = 14,
            Larger = 20,
            XLarge = 26
        }

        [Display(Name = "Arrow Size", Description = "Size of the arrow", Order = 1, GroupName = "Arrow Settings")]
        public ArrowSize Size { get; set; }

        /// <summary>
        /// XmlIgnore keeps the brush out of XML; its saved form goes through FillColorSerializable.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Fill Color", Description = "Fill color of the arrow", Order = 2, GroupName = "Arrow Settings")]
        [XmlIgnore]
        public System.Windows.Media.Brush FillColor { get; set; }

        /// <summary>
        /// Hidden from the property grid; converts the brush to and from a string through the
        /// platform's Serialize helpers when the tool is saved or loaded.
        /// </summary>
        [Browsable(false)]
        public string FillColorSerializable
        {
            get { return Serialize.BrushToString(FillColor); }
            set { FillColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Single chart anchor that marks the arrow's tip; the body is drawn above it, toward
        /// smaller screen Y.
        /// </summary>
        public ChartAnchor Anchor { get; set; }

        /// <summary>
        /// Exposes the one anchor to the platform as a one-element sequence; each read builds a new
        /// array.
        /// </summary>
        public override IEnumerable<ChartAnchor> Anchors
        {
            get { return new[] { Anchor }; }
        }

        /// <summary>
        /// Toolbar icon: a WPF Path parsed from fixed geometry and stretched uniformly into 16 by
        /// 16 pixels. The fill falls back to black when the found resource is not a Brush.
        /// </summary>
        public override object Icon
        {
            get
            {
                return new Path
                {
                    Data = Geometry.Parse("M25.17,1.451 L38.83,1.451 L38.83,30.03 L51.514,30.03 L32,60.696 L12.486,30.03 L25.17,30.03 L25.17,1.451 Z"),
                    Fill = System.Windows.Application.Current.FindResource("FontActionBrush") as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Black,
                    Stretch = Stretch.Uniform,
                    Width = 16,
                    Height = 16
                };
            }
        }

        protected override void OnStateChange()
        {
            switch (State)
            {                
                // Only SetDefaults is handled. It sets a medium red arrow and an anchor flagged
                // IsEditing, so rendering and hit testing skip the tool until the first click
                // places it.
                case State.SetDefaults:
                    Description = @"Draws a downward arrow with customizable size and fill color.";
                    Name = "ZENVERELArrowDown";
                    DisplayOnChartsMenus = true;
                    Size = ArrowSize.Medium;
                    FillColor = System.Windows.Media.Brushes.Red;
                    Anchor = new ChartAnchor { IsEditing = true, DisplayName = "Anchor" };
                    break;
            }
        }

        public override void OnMouseDown(ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            // While Building, the first click copies its data point into Anchor, clears IsEditing
            // and ends placement, leaving the tool unselected. While Normal, a press on the arrow
            // starts Moving and selects it, and any other press deselects it. Other states are
            // ignored.
            switch (DrawingState)
            {
                case DrawingState.Building:
                    dataPoint.CopyDataValues(Anchor);
                    Anchor.IsEditing = false;
                    DrawingState = DrawingState.Normal;
                    IsSelected = false;
                    break;
                case DrawingState.Normal:
                    // The click is turned into pixels so the hit test compares it in the same
                    // space as the arrow's screen geometry.
                    System.Windows.Point point = dataPoint.GetPoint(cc, cp, cs, true);
                    if (IsPointOverArrow(cc, cp, cs, point))
                    {
                        // Moving is entered even when IsLocked. OnMouseMove then does not move the
                        // anchor, and GetCursor shows the No cursor.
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

        /// <summary>
        /// While Moving and not locked, each mouse move puts the anchor at the mouse position. The
        /// tip therefore jumps to the cursor rather than keeping the offset where the arrow was
        /// grabbed. For example, grabbing the shaft 20 pixels above the tip puts the tip under the
        /// cursor on the first move.
        /// </summary>
        public override void OnMouseMove(ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            if (DrawingState == DrawingState.Moving && !IsLocked)
            {
                System.Windows.Point mousePoint = dataPoint.GetPoint(cc, cp, cs, true);
                Anchor.UpdateFromPoint(mousePoint, cc, cs);
            }
        }

        /// <summary>
        /// Ends a drag by going back to Normal and deselecting; a mouse up in any other state
        /// changes nothing.
        /// </summary>
        public override void OnMouseUp(ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            if (DrawingState == DrawingState.Moving)
            {
                DrawingState = DrawingState.Normal;
                IsSelected = false;
            }
        }

        /// <summary>
        /// Pen while placing. While Moving, No if locked and SizeAll otherwise. Over the arrow in
        /// other states, Arrow if locked and SizeAll otherwise. Null in every remaining case.
        /// </summary>
        public override System.Windows.Input.Cursor GetCursor(ChartControl cc, ChartPanel cp, ChartScale cs, System.Windows.Point point)
        {
            if (DrawingState == DrawingState.Building)
            {
                return System.Windows.Input.Cursors.Pen;
            }
            else if (DrawingState == DrawingState.Moving)
            {
                return IsLocked ? System.Windows.Input.Cursors.No : System.Windows.Input.Cursors.SizeAll;
            }
            else if (IsPointOverArrow(cc, cp, cs, point))
            {
                return IsLocked ? System.Windows.Input.Cursors.Arrow : System.Windows.Input.Cursors.SizeAll;
            }
            return null;
        }

        /// <summary>
        /// Hit test in pixels against the same scaled dimensions OnRender uses. It accepts a point
        /// inside the rectangle around the whole arrow, from the base's left edge to its right edge
        /// and from the top of the shaft down to the tip. It also accepts a point within sizeValue
        /// pixels of the tip. The rectangle includes the empty corners beside the shaft.
        /// </summary>
        private bool IsPointOverArrow(ChartControl cc, ChartPanel cp, ChartScale cs, System.Windows.Point point)
        {
            // An anchor that has not been placed has no position to test against.
            if (Anchor.IsEditing)
                return false;

            System.Windows.Point anchorPoint = Anchor.GetPoint(cc, cp, cs, true);
            float centerX = (float)anchorPoint.X;
            float centerY = (float)anchorPoint.Y;
            float sizeValue = (int)Size;

            // Arrow points
            float scale = sizeValue / 20.0f; // Arrow geometry is based on 20, so normalize
            // Example with Medium: scale 0.5, so the box spans centerX ± 8.259 horizontally and
            // runs from centerY - 29.76 down to centerY.
            float arrowLeft = centerX - 16.518f * scale;
            float arrowRight = centerX + 16.518f * scale;
            // Screen Y grows downward, so the top of the arrow has the smaller Y and the tip at
            // centerY is the bottom edge.
            float arrowTop = centerY - (59.52f * scale);
            float arrowBottom = centerY;

            // Check if point is inside the arrow's bounding box or close to the arrow tip
            double dx = point.X - centerX;
            double dy = point.Y - centerY;
            double distanceToTip = Math.Sqrt(dx * dx + dy * dy);
            bool isInBoundingBox = point.X >= arrowLeft && point.X <= arrowRight &&
                                 point.Y >= arrowTop && point.Y <= arrowBottom;
            // The tip radius also reaches below the box. With Medium, a point 10 pixels straight
            // under the tip counts as a hit.
            bool isNearTip = distanceToTip <= sizeValue;

            return isInBoundingBox || isNearTip;
        }

        public override void OnRender(ChartControl chartControl, ChartScale chartScale)
        {
            // Nothing is drawn until the anchor is placed, or while there is no render target.
            if (Anchor.IsEditing || RenderTarget == null)
                return;

            // The anchor is turned into pixels on every pass, so panning or rescaling the chart
            // moves the arrow with its time and price.
            System.Windows.Point anchorPoint = Anchor.GetPoint(chartControl, chartScale.ChartPanel, chartScale, true);
            float centerX = (float)anchorPoint.X;
            float centerY = (float)anchorPoint.Y;
            float sizeValue = (int)Size; // Enum value is used as size
            float scale = sizeValue / 20.0f; // Normalize to geometry

            // Define arrow points (downward-pointing arrow)
            arrowPoints = new SharpDX.Vector2[]
            {
            new SharpDX.Vector2(centerX, centerY), // Tip (bottom)
            new SharpDX.Vector2(centerX - 16.518f * scale, centerY - 30.304f * scale), // Left base
            new SharpDX.Vector2(centerX - 5.781f * scale, centerY - 30.304f * scale),  // Left inner
            new SharpDX.Vector2(centerX - 5.781f * scale, centerY - 59.52f * scale),   // Left top
            new SharpDX.Vector2(centerX + 5.781f * scale, centerY - 59.52f * scale),   // Right top
            new SharpDX.Vector2(centerX + 5.781f * scale, centerY - 30.304f * scale),  // Right inner
            new SharpDX.Vector2(centerX + 16.518f * scale, centerY - 30.304f * scale)  // Right base
            };

            // Create path geometry
            using (SharpDX.Direct2D1.PathGeometry pathGeometry = new SharpDX.Direct2D1.PathGeometry(NinjaTrader.Core.Globals.D2DFactory))
            {
                // The figure starts at the tip, and AddLines gets all seven points with the tip
                // first. The outline runs tip, left base, left inner, left top, right top, right
                // inner, right base, and Closed adds the last edge back to the tip.
                using (SharpDX.Direct2D1.GeometrySink sink = pathGeometry.Open())
                {
                    sink.BeginFigure(arrowPoints[0], SharpDX.Direct2D1.FigureBegin.Filled);
                    sink.AddLines(arrowPoints);
                    sink.EndFigure(SharpDX.Direct2D1.FigureEnd.Closed);
                    // The sink must be closed before the geometry is filled, because Direct2D does
                    // not allow drawing a geometry whose sink is still open.
                    sink.Close();

                    // Convert fill brush to SharpDX format
                    using (SharpDX.Direct2D1.Brush contentBrushDx = FillColor.ToDxBrush(RenderTarget))
                    {
                        // Per-primitive antialiasing is set on the render target before the fill.
                        // Only the fill is drawn, with no outline stroke. The DX brush is made
                        // from FillColor on each pass and disposed at the end of its using block.
                        RenderTarget.AntialiasMode = SharpDX.Direct2D1.AntialiasMode.PerPrimitive;
                        RenderTarget.FillGeometry(pathGeometry, contentBrushDx);
                    }
                }
            }

            // Base rendering runs after the arrow is filled and after the geometry, sink and brush
            // from this pass are disposed.
            base.OnRender(chartControl, chartScale);
        }
    }
    
}

#endregion
