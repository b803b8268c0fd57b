/*
 * Defines the core of a NinjaTrader chart indicator: a long list of grid settings (EMA, ATR,
 * counters, data lag, drawing tools, bid/ask lines, session shading, targets, alarms and time
 * lines), the lifecycle overrides that act on them, and the platform's generated factory code that
 * builds and caches indicator instances. Settings enter through the properties, with every brush
 * saved through a hidden string twin. When data loads, OnStateChange builds the EMA and ATR, turns
 * SelectedTypes into a colour list and prepares the bid/ask state. OnBarUpdate then sends each bar
 * to a tick or a period handler, followed by session shading and alarm checks.
 * OnRenderTargetChanged rebuilds the WPF overlay on the chart's UI thread, and the generated
 * factories reuse any instance whose parameters and input all match before creating a new one.
 */
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using SharpDX.DirectWrite;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using System.Xml.Serialization;
using NinjaTrader.Data;
using System.ComponentModel;

namespace NinjaTrader.NinjaScript.Indicators.SYRORIO
{
    public partial class CyvaLio : Indicator
    {
        /// <summary>
        /// Handles to the ATR and EMA indicator series, assigned in the DataLoaded branch of
        /// OnStateChange, so they are null in SetDefaults and in any code that runs before data is
        /// loaded. Each field shares its name with the factory method below: in ATR =
        /// ATR(ATRPeriod) the right side calls the cached factory and the left side is this field.
        /// </summary>
        private ATR ATR;
        private EMA EMA;
        /// <summary>
        /// Close of the most recently processed bar. DataLoaded seeds it from the last loaded bar,
        /// and the last statement of OnBarUpdate overwrites it. While the handlers inside
        /// OnBarUpdate run, it therefore still holds the close of the bar processed before the
        /// current one.
        /// </summary>
        private double lastClosePrice = 0;
        /// <summary>
        /// System.Timers.Timer raises its Elapsed event on a thread-pool thread, not on the chart's
        /// UI thread, so any WPF element or chart object touched from these timers has to be
        /// reached through the chart's Dispatcher.
        /// </summary>
        private System.Timers.Timer tooltipTimer;
        private System.Timers.Timer updateUITimer;
        /// <summary>
        /// Pointer position kept as a field so that it survives from one mouse event to the next;
        /// Point is the WPF struct with double X and Y.
        /// </summary>
        private Point lastMousePos;
        private System.Timers.Timer highlightTimer;
        /// <summary>
        /// Pairs an int with a DrawingToolStats value for the drawing that is currently
        /// highlighted. Tuple is immutable, so changing either part means assigning a new tuple,
        /// and null means nothing is highlighted.
        /// </summary>
        private Tuple<int, DrawingToolStats> highlightedObject;
        /// <summary>
        /// Hover flags start false, so no hover state is assumed until a pointer event sets them.
        /// </summary>
        private bool isMouseOverBarCounter = false;
        /// <summary>
        /// WPF text element for the hover tooltip. WPF elements belong to the thread that created
        /// them, which is why OnRenderTargetChanged sends its setup through the chart's Dispatcher.
        /// </summary>
        private System.Windows.Controls.TextBlock tooltipTextBlock;
        private bool isMouseOverATRBox = false;
        /// <summary>
        /// Popup and TextBlock pairs for the ATR and data-lag hover panels. OnRenderTargetChanged
        /// calls CleanupTooltipElements before it queues SetupChartControlPanel, so a new render
        /// target gets a fresh set and does not inherit the previous one.
        /// </summary>
        private Popup atrPopup;
        private System.Windows.Controls.TextBlock atrPopupTextBlock;
        private Popup dataLagPopup;
        private System.Windows.Controls.TextBlock dataLagPopupTextBlock;
        /// <summary>
        /// Data-lag values held as private fields that start from the same numbers and colours as
        /// the Data Lag Settings properties below. They are separate storage: the
        /// DataLagWarningColor and DataLagAlertColor properties write dataLagWarningBrush and
        /// dataLagAlertBrush, not these fields, so setting a property leaves the matching field
        /// unchanged.
        /// </summary>
        private bool showDataLag = true;
        private int dataLagFontSize = 15;
        private bool dataLagFontBold = true;
        /// <summary>
        /// Default threshold pair of 10 and 30, in the seconds named by the grid labels, with the
        /// alert level starting above the warning level.
        /// </summary>
        private double dataLagWarningThreshold = 10;
        private double dataLagAlertThreshold = 30;
        private Brush dataLagWarningColor = Brushes.Yellow;
        private Brush dataLagAlertColor = Brushes.Red;
        /// <summary>
        /// Public list replaced by a new one on every DataLoaded pass. It is filled from the Color
        /// children of SelectedTypes, so it holds one colour for each Type element that had a
        /// parseable Color, and any list assigned before that state is discarded.
        /// </summary>
        public List<Color> SelectedTypeColors { get; set; }
        /// <summary>
        /// Nine colours copied from DefaultColors in a fixed order when data loads: ruler, line,
        /// channel, measured move, key level, trend line, arrow up, arrow down, clear-all. Any
        /// index into the array refers to that order, and the array is null before DataLoaded.
        /// </summary>
        [XmlIgnore]
        private Color[] canvasColors;
        #region Colors
        /// <summary>
        /// Passed to EMA(...) in DataLoaded. Because the generated factory returns an existing EMA
        /// when the period and the input match, two users asking for the same period on the same
        /// series share one EMA. The Range attribute keeps the grid value at 1 or more.
        /// </summary>
        [NinjaScriptProperty]
        [Range(1, double.MaxValue)]
        [Display(Name = "EMA Period", Description = "Period for the EMA calculation", Order = 0, GroupName = "EMA")]
        public int EmaPeriod { get; set; } = 20;

        /// <summary>
        /// The XML serializer cannot write a Brush, so every brush setting in this class is a pair.
        /// The public property carries XmlIgnore and is what the grid edits. A hidden string twin
        /// with an XmlElement of the same name saves and restores it through
        /// Serialize.BrushToString and Serialize.StringToBrush. The private field is the single
        /// store that both sides share.
        /// </summary>
        private Brush emaLineColor = Brushes.Yellow;
        [XmlIgnore]
        [Display(Name = "EMA Line Color", Description = "Color of the EMA line", Order = 1, GroupName = "EMA")]
        public Brush EmaLineColor
        {
            get { return emaLineColor; }
            set { emaLineColor = value; }
        }
        /// <summary>
        /// Browsable(false) keeps this twin out of the grid. On save it turns the current brush
        /// into text. On load it writes the backing field directly with the rebuilt brush, so the
        /// EmaLineColor setter is not involved in restoring the value.
        /// </summary>
        [Browsable(false)]
        [XmlElement("EmaLineColor")]
        public string EmaLineColorSerialize
        {
            get { return Serialize.BrushToString(emaLineColor); }
            set { emaLineColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// DashStyleHelper is an enum, so unlike the brushes it serializes directly and needs no
        /// string twin.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "EMA Line Type", Description = "Type of the EMA line", Order = 2, GroupName = "EMA")]
        public DashStyleHelper EmaLineType { get; set; } = DashStyleHelper.Solid;

        /// <summary>
        /// DataLoaded creates the EMA whatever this flag says. The flag is stored next to the other
        /// EMA settings for the rest of the class to consult.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Enable EMA", Description = "Enable or disable the EMA", Order = 3, GroupName = "EMA")]
        public bool EnableEMA { get; set; } = true;

        /// <summary>
        /// The tick counter offsets have no Range attribute, so the grid accepts zero and negative
        /// values as well as positive ones.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Tick Counter X Offset", Description = "X offset for the tick counter", Order = 4, GroupName = "Tick Box")]
        public int TickCounterXOffset { get; set; } = 10;

        [NinjaScriptProperty]
        [Display(Name = "Tick Counter Y Offset", Description = "Y offset for the tick counter", Order = 5, GroupName = "Tick Box")]
        public int TickCounterYOffset { get; set; } = 15;

        /// <summary>
        /// The Range floor of 1 stops the grid from accepting zero or negative font sizes.
        /// </summary>
        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name = "Tick Counter Font Size", Description = "Font size for the tick counter", Order = 6, GroupName = "Tick Box")]
        public int TickCounterFontSize { get; set; } = 32;

        /// <summary>
        /// Yellow by default, the same starting colour as the EMA line and the current-bar text. It
        /// is saved through TickCounterFontColorSerialize.
        /// </summary>
        private Brush tickCounterFontColor = Brushes.Yellow;
        [XmlIgnore]
        [Display(Name = "Tick Counter Font Color", Description = "Font color for the tick counter", Order = 7, GroupName = "Tick Box")]
        public Brush TickCounterFontColor
        {
            get { return tickCounterFontColor; }
            set { tickCounterFontColor = value; }
        }
        /// <summary>
        /// Hidden twin for TickCounterFontColor, following the brush-to-string pattern described at
        /// EmaLineColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("TickCounterFontColor")]
        public string TickCounterFontColorSerialize
        {
            get { return Serialize.BrushToString(tickCounterFontColor); }
            set { tickCounterFontColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Defaults to true, so the tick box setting starts enabled on a new instance.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Enable Tick Box", Description = "Enable or disable the tick box", Order = 8, GroupName = "Tick Box")]
        public bool EnableTickCounter { get; set; } = true;

        /// <summary>
        /// Defaults to true. It sits in the ATR group with ATRPeriod and ATRInTicks, and
        /// ATRFontSize and ATRFontBold are in the Tick Adjust group.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Show ATR", Description = "Show or hide the ATR", Order = 9, GroupName = "ATR")]
        public bool ShowATR { get; set; } = true;

        /// <summary>
        /// Used when DataLoaded builds ATR(ATRPeriod) on the primary input. The same cache rule as
        /// for the EMA applies: a matching period and input return the existing ATR.
        /// </summary>
        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name = "ATR Period", Description = "Period for the ATR calculation", Order = 10, GroupName = "ATR")]
        public int ATRPeriod { get; set; } = 20;

        /// <summary>
        /// Bool switch between the two output forms named in the grid description. The default,
        /// false, selects the currency form.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "ATR in Ticks", Description = "Show ATR in ticks (checked) or formatted as currency (unchecked)", Order = 11, GroupName = "ATR")]
        public bool ATRInTicks { get; set; } = false;

        /// <summary>
        /// Defaults to false, unlike most display toggles in this class, which start true.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Show Bar Interval", Description = "Show or hide the bar interval", Order = 12, GroupName = "Bar Interval")]
        public bool ShowBarInterval { get; set; } = false;

        /// <summary>
        /// Display Order only sorts entries within their own GroupName, so this group reusing the
        /// numbers 11 and 12, which the ATR and Bar Interval groups also use, does not clash in the
        /// grid.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Show Data Lag", Description = "Show or hide the data lag display", Order = 11, GroupName = "Data Lag Settings")]
        public bool ShowDataLag { get; set; } = true;

        /// <summary>
        /// Floor of 1 through Range. The default of 15 matches the private dataLagFontSize field
        /// and the ATRFontSize default.
        /// </summary>
        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name = "Data Lag Font Size", Description = "Font size for Data Lag display", Order = 12, GroupName = "Data Lag Settings")]
        public int DataLagFontSize { get; set; } = 15;

        /// <summary>
        /// Defaults to true, while ATRFontBold defaults to false.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Data Lag Font Bold", Description = "Bold font for Data Lag display", Order = 13, GroupName = "Data Lag Settings")]
        public bool DataLagFontBold { get; set; } = true;

        /// <summary>
        /// Range allows 0 here, unlike the int settings with a floor of 1. Nothing in the
        /// attributes makes the alert threshold larger than the warning one; only the defaults of
        /// 10 and 30 keep that order.
        /// </summary>
        [NinjaScriptProperty]
        [Range(0, double.MaxValue)]
        [Display(Name = "Data Lag Warning Threshold (sec)", Description = "Seconds behind to show warning color", Order = 14, GroupName = "Data Lag Settings")]
        public double DataLagWarningThreshold { get; set; } = 10;

        [NinjaScriptProperty]
        [Range(0, double.MaxValue)]
        [Display(Name = "Data Lag Alert Threshold (sec)", Description = "Seconds behind to show alert color", Order = 15, GroupName = "Data Lag Settings")]
        public double DataLagAlertThreshold { get; set; } = 30;

        /// <summary>
        /// Backing store for DataLagWarningColor. Its name ends in Brush, so it is a different
        /// field from the dataLagWarningColor field declared near the top of the class.
        /// </summary>
        private Brush dataLagWarningBrush = Brushes.Yellow;
        [XmlIgnore]
        [Display(Name = "Data Lag Warning Color", Description = "Color when data is behind warning threshold", Order = 16, GroupName = "Data Lag Settings")]
        public Brush DataLagWarningColor
        {
            get { return dataLagWarningBrush; }
            set { dataLagWarningBrush = value; }
        }
        /// <summary>
        /// Hidden twin writing DataLagWarningColor to XML, following the pattern described at
        /// EmaLineColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("DataLagWarningColor")]
        public string DataLagWarningColorSerialize
        {
            get { return Serialize.BrushToString(dataLagWarningBrush); }
            set { dataLagWarningBrush = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Backing store for DataLagAlertColor, red by default, which matches the private
        /// dataLagAlertColor field's starting value but is a separate field.
        /// </summary>
        private Brush dataLagAlertBrush = Brushes.Red;
        [XmlIgnore]
        [Display(Name = "Data Lag Alert Color", Description = "Color when data is behind alert threshold", Order = 17, GroupName = "Data Lag Settings")]
        public Brush DataLagAlertColor
        {
            get { return dataLagAlertBrush; }
            set { dataLagAlertBrush = value; }
        }
        /// <summary>
        /// Hidden twin for DataLagAlertColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("DataLagAlertColor")]
        public string DataLagAlertColorSerialize
        {
            get { return Serialize.BrushToString(dataLagAlertBrush); }
            set { dataLagAlertBrush = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// XmlIgnore keeps this XElement out of the saved settings, so its value has to be supplied
        /// each time, for example through the selectedTypes argument of the generated factory.
        /// DataLoaded reads its child elements named Type, each of which may hold a Color element
        /// whose text ColorConverter can parse. A null value is allowed and yields an empty colour
        /// list.
        /// </summary>
        [XmlIgnore]
        [NinjaScriptProperty]
        [Display(Name = "Selected Types", Description = "Selected types for drawing tools", Order = 18, GroupName = "Debug")]
        public XElement SelectedTypes { get; set; }

        #endregion
        #region Drawing Tools
        /// <summary>
        /// Every toggle in the Drawing Tools group defaults to false, so the whole group starts
        /// switched off on a new instance.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Show Drawing Tools Menu", Description = "Show or hide the drawing tools main menu", Order = 1, GroupName = "Drawing Tools")]
        public bool ShowDrawingToolsMenu { get; set; } = false;

        /// <summary>
        /// One bool per named tool. Their Order values run 2 to 9 under the menu switch at 1.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Show ZENVERELChannel", Description = "Show or hide ZENVERELChannel", Order = 2, GroupName = "Drawing Tools")]
        public bool ShowZENVERELChannel { get; set; } = false;

        [NinjaScriptProperty]
        [Display(Name = "Show ZENVERELRange", Description = "Show or hide ZENVERELRange", Order = 3, GroupName = "Drawing Tools")]
        public bool ShowZENVERELRange { get; set; } = false;

        [NinjaScriptProperty]
        [Display(Name = "Show ZENVERELMeasuredMove", Description = "Show or hide ZENVERELMeasuredMove", Order = 4, GroupName = "Drawing Tools")]
        public bool ShowZENVERELMeasuredMove { get; set; } = false;

        [NinjaScriptProperty]
        [Display(Name = "Show ZENVERELKeyLevel", Description = "Show or hide ZENVERELKeyLevel", Order = 5, GroupName = "Drawing Tools")]
        public bool ShowZENVERELKeyLevel { get; set; } = false;

        [NinjaScriptProperty]
        [Display(Name = "Show ZENVERELTrendLine", Description = "Show or hide ZENVERELTrendLine", Order = 6, GroupName = "Drawing Tools")]
        public bool ShowZENVERELTrendLine { get; set; } = false;

        [NinjaScriptProperty]
        [Display(Name = "Show MidaTec", Description = "Show or hide MidaTec", Order = 7, GroupName = "Drawing Tools")]
        public bool ShowMidaTec { get; set; } = false;

        [NinjaScriptProperty]
        [Display(Name = "Show ZENVERELArrowDown", Description = "Show or hide ZENVERELArrowDown", Order = 8, GroupName = "Drawing Tools")]
        public bool ShowZENVERELArrowDown { get; set; } = false;

        [NinjaScriptProperty]
        [Display(Name = "Show ZENVERELRuler", Description = "Show or hide ZENVERELRuler", Order = 9, GroupName = "Drawing Tools")]
        public bool ShowZENVERELRuler { get; set; } = false;
        #endregion

        #region BidAskFootPrints
        /// <summary>
        /// Off by default. The colour, thickness and visibility settings below apply to this group.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Show Bid/Ask Lines", Description = "Display lines marking transitions between Bid and Ask Volumes", Order = 1, GroupName = "BidAskFootPrints")]
        public bool ShowBidAskLines { get; set; } = false;

        /// <summary>
        /// Bid side defaults to green and ask side to red. Both are saved through their string
        /// twins.
        /// </summary>
        private Brush bidLineColor = Brushes.Green;
        [XmlIgnore]
        [Display(Name = "Bid Line", Description = "Show or hide the bid line", Order = 2, GroupName = "BidAskFootPrints")]
        public Brush BidLineColor
        {
            get { return bidLineColor; }
            set { bidLineColor = value; }
        }
        /// <summary>
        /// Hidden twin for BidLineColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("BidLineColor")]
        public string BidLineColorSerialize
        {
            get { return Serialize.BrushToString(bidLineColor); }
            set { bidLineColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Backing field for AskLineColor.
        /// </summary>
        private Brush askLineColor = Brushes.Red;
        [XmlIgnore]
        [Display(Name = "Ask Line", Description = "Show or hide the ask line", Order = 3, GroupName = "BidAskFootPrints")]
        public Brush AskLineColor
        {
            get { return askLineColor; }
            set { askLineColor = value; }
        }
        /// <summary>
        /// Hidden twin for AskLineColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("AskLineColor")]
        public string AskLineColorSerialize
        {
            get { return Serialize.BrushToString(askLineColor); }
            set { askLineColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// The grid enforces a floor of 1 through Range. The default is 3.
        /// </summary>
        [Range(1, int.MaxValue)]
        [Display(Name = "Line Thickness", Description = "Thickness of the Bid/Ask lines", Order = 4, GroupName = "BidAskFootPrints")]
        public int LineThickness { get; set; } = 3;

        /// <summary>
        /// Shown in the grid as a percentage, but the Range ceiling is 140, so values above 100 are
        /// accepted. The default is 60.
        /// </summary>
        [Range(1, 140)]
        [Display(Name = "Visibility (%)", Description = "Percentage of line visibility", Order = 5, GroupName = "BidAskFootPrints")]
        public int LineWidth { get; set; } = 60;
        #endregion
        #region SessionIndicator
        /// <summary>
        /// On by default, with black as the in-session colour and transparent as the off-session
        /// colour.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Enable Session Background", Description = "Colors background during specific sessions", Order = 9, GroupName = "Session Indicator Settings")]
        public bool EnableSessionBackground { get; set; } = true;

        /// <summary>
        /// TimeEditorKey replaces the plain text box with the platform's time picker. With the
        /// defaults, the start time of 18:00 is later in the day than the end time of 06:00.
        /// </summary>
        [NinjaScriptProperty]
        [PropertyEditor("NinjaTrader.Gui.Tools.TimeEditorKey")]
        [Display(Name = "Start Session Time (HH:mm)", Description = "Start time for both indicators (in the selected time zone)", Order = 10, GroupName = "Session Indicator Settings")]
        public TimeSpan StartSession { get; set; } = new TimeSpan(18, 0, 0);

        /// <summary>
        /// Default 06:00, earlier in the day than the default start. TimeSpan also accepts values
        /// of a day or more, which the time picker does not offer.
        /// </summary>
        [NinjaScriptProperty]
        [PropertyEditor("NinjaTrader.Gui.Tools.TimeEditorKey")]
        [Display(Name = "End Session Time (HH:mm)", Description = "End time for both indicators (in the selected time zone)", Order = 11, GroupName = "Session Indicator Settings")]
        public TimeSpan EndSession { get; set; } = new TimeSpan(6, 0, 0);

        /// <summary>
        /// Backing field for SessionBackgroundColor, black by default.
        /// </summary>
        private Brush sessionBackgroundColor = Brushes.Black;
        [XmlIgnore]
        [Display(Name = "Session Background Color", Description = "Background color for the session period", Order = 12, GroupName = "Session Indicator Settings")]
        public Brush SessionBackgroundColor
        {
            get { return sessionBackgroundColor; }
            set { sessionBackgroundColor = value; }
        }
        /// <summary>
        /// Hidden twin for SessionBackgroundColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("SessionBackgroundColor")]
        public string SessionBackgroundColorSerialize
        {
            get { return Serialize.BrushToString(sessionBackgroundColor); }
            set { sessionBackgroundColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Transparent by default. The grid description treats a transparent brush as turning the
        /// off-session colouring off.
        /// </summary>
        private Brush offSessionBackgroundColor = Brushes.Transparent;
        [XmlIgnore]
        [Display(Name = "Off Session Background Color", Description = "Background color for the off-session period (set to transparent to disable)", Order = 13, GroupName = "Session Indicator Settings")]
        public Brush OffSessionBackgroundColor
        {
            get { return offSessionBackgroundColor; }
            set { offSessionBackgroundColor = value; }
        }
        /// <summary>
        /// Hidden twin for OffSessionBackgroundColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("OffSessionBackgroundColor")]
        public string OffSessionBackgroundColorSerialize
        {
            get { return Serialize.BrushToString(offSessionBackgroundColor); }
            set { offSessionBackgroundColor = Serialize.StringToBrush(value); }
        }
        #endregion
        #region TickAdjust
        /// <summary>
        /// The ATR readout font settings live in the Tick Adjust group rather than the ATR group.
        /// The size has a floor of 1.
        /// </summary>
        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name = "ATR Font Size", Description = "Font size for ATR display", Order = 1, GroupName = "Tick Adjust")]
        public int ATRFontSize { get; set; } = 15;

        [NinjaScriptProperty]
        [Display(Name = "ATR Font Bold", Description = "Bold font for ATR display", Order = 2, GroupName = "Tick Adjust")]
        public bool ATRFontBold { get; set; } = false;

        /// <summary>
        /// The mouse wheel and right-click toggles both default to true. Both describe actions over
        /// the bar counter area.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Enable Mouse Wheel Zoom", Description = "Enable zooming with mouse wheel over bar counter", Order = 3, GroupName = "Tick Adjust")]
        public bool EnableMouseWheelZoom { get; set; } = true;

        [NinjaScriptProperty]
        [Display(Name = "Enable Right-Click Panning", Description = "Enable panning with right mouse button over bar counter", Order = 4, GroupName = "Tick Adjust")]
        public bool EnableRightClickPanning { get; set; } = true;
        #endregion
        #region Ticks to $
        /// <summary>
        /// Private working state with fixed starting values of false and zero. The XML serializer
        /// only writes public members, so these always start from these values in a new instance
        /// and are never restored from saved settings.
        /// </summary>
        private bool userScrolled = false;
        private double lastLastPrice = 0;
        /// <summary>
        /// Three double slots labelled today, yesterday and the day before. All three are 0 until
        /// something assigns them.
        /// </summary>
        private double todaysDeltaAvg = 0;
        private double yesterdaysDeltaAvg = 0;
        private double theDaybeforeDeltaAvg = 0;
        #endregion
        #region TickPriceMove
        /// <summary>
        /// On by default. The group title says font size, but the group also holds the enable flag,
        /// offsets and colour.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Enable Bar Size Display", Description = "Display the tick count (range) of the current bar", Order = 1, GroupName = "Current Bar Font Size")]
        public bool EnableBarSizeDisplay { get; set; } = true;

        /// <summary>
        /// Per the grid text, positive values move right and down. There is no Range attribute, so
        /// negative values are accepted and move the text the other way.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Current Bar X Offset", Description = "Horizontal position offset in pixels (positive moves right)", Order = 2, GroupName = "Current Bar Font Size")]
        public int BarSizeXOffset { get; set; } = 20;

        [NinjaScriptProperty]
        [Display(Name = "Current Bar Y Offset", Description = "Vertical position offset in pixels (positive moves down)", Order = 3, GroupName = "Current Bar Font Size")]
        public int BarSizeYOffset { get; set; } = 20;

        /// <summary>
        /// Default 32, the same as TickCounterFontSize. The floor is 1.
        /// </summary>
        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name = "Current Bar Font Size", Description = "Text size of the bar size display", Order = 4, GroupName = "Current Bar Font Size")]
        public int BarSizeFontSize { get; set; } = 32;

        /// <summary>
        /// Backing field for BarSizeFontColor, yellow by default.
        /// </summary>
        private Brush barSizeFontColor = Brushes.Yellow;
        [XmlIgnore]
        [Display(Name = "Current Bar Text Color", Description = "Color of the bar size text", Order = 5, GroupName = "Current Bar Font Size")]
        public Brush BarSizeFontColor
        {
            get { return barSizeFontColor; }
            set { barSizeFontColor = value; }
        }
        /// <summary>
        /// Hidden twin for BarSizeFontColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("BarSizeFontColor")]
        public string BarSizeFontColorSerialize
        {
            get { return Serialize.BrushToString(barSizeFontColor); }
            set { barSizeFontColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// The previous-bar display uses the same set of settings as the current-bar display but
        /// different defaults: offsets 30 and 80 instead of 20 and 20, size 20 instead of 32, and
        /// white instead of yellow.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Enable Prev Bar Size Display", Description = "Display the tick count (range) of the previous bar", Order = 6, GroupName = "Prev Bar Font Size")]
        public bool EnablePrevBarSizeDisplay { get; set; } = true;

        [NinjaScriptProperty]
        [Display(Name = "Prev Bar X Offset", Description = "Horizontal position offset in pixels (positive moves right)", Order = 7, GroupName = "Prev Bar Font Size")]
        public int PrevBarSizeXOffset { get; set; } = 30;

        [NinjaScriptProperty]
        [Display(Name = "Prev Bar Y Offset", Description = "Vertical position offset in pixels (positive moves down)", Order = 8, GroupName = "Prev Bar Font Size")]
        public int PrevBarSizeYOffset { get; set; } = 80;

        /// <summary>
        /// Floor of 1, default 20.
        /// </summary>
        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name = "Prev Bar Font Size", Description = "Text size of the prev bar size display", Order = 9, GroupName = "Prev Bar Font Size")]
        public int PrevBarSizeFontSize { get; set; } = 20;

        /// <summary>
        /// Backing field for PrevBarSizeFontColor, white by default.
        /// </summary>
        private Brush prevBarSizeFontColor = Brushes.White;
        [XmlIgnore]
        [Display(Name = "Prev Bar Text Color", Description = "Color of the prev bar size text", Order = 10, GroupName = "Prev Bar Font Size")]
        public Brush PrevBarSizeFontColor
        {
            get { return prevBarSizeFontColor; }
            set { prevBarSizeFontColor = value; }
        }
        /// <summary>
        /// Hidden twin for PrevBarSizeFontColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("PrevBarSizeFontColor")]
        public string PrevBarSizeFontColorSerialize
        {
            get { return Serialize.BrushToString(prevBarSizeFontColor); }
            set { prevBarSizeFontColor = Serialize.StringToBrush(value); }
        }
        #endregion
        #region TargetLines
        /// <summary>
        /// On by default. Long and short lines get separate colours further down.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Enable Target Lines", Description = "Enable or disable target price lines", Order = 1, GroupName = "Price Target Adjust")]
        public bool EnableTargetLines { get; set; } = true;

        /// <summary>
        /// Both target counts have a floor of 1, but no attribute requires target 2 to be larger
        /// than target 1; only the defaults of 6 and 14 keep that order. A tick count becomes a
        /// price distance as count times tick size, so 6 ticks on an instrument with a 0.25 tick
        /// size is 1.5 points.
        /// </summary>
        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name = "Target 1 Ticks", Description = "Number of ticks for target 1", Order = 2, GroupName = "Price Target Adjust")]
        public int Target1Ticks { get; set; } = 6;

        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name = "Target 2 Ticks", Description = "Number of ticks for target 2", Order = 3, GroupName = "Price Target Adjust")]
        public int Target2Ticks { get; set; } = 14;

        /// <summary>
        /// Measured in bars per the grid text. The default is 10 and the floor is 1.
        /// </summary>
        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name = "Target Line Length", Description = "Length of target lines in bars", Order = 4, GroupName = "Price Target Adjust")]
        public int TargetLineLength { get; set; } = 10;

        [NinjaScriptProperty]
        [Display(Name = "Target Line Type", Description = "Type of the target line", Order = 5, GroupName = "Price Target Adjust")]
        public DashStyleHelper TargetLineType { get; set; } = DashStyleHelper.Solid;

        /// <summary>
        /// Floor of 1, default 2, the same default as the market open and custom time line
        /// thicknesses.
        /// </summary>
        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name = "Target Line Thickness", Description = "Thickness of the target line", Order = 6, GroupName = "Price Target Adjust")]
        public int TargetLineThickness { get; set; } = 2;

        /// <summary>
        /// Backing field for LongTargetColor, light blue by default.
        /// </summary>
        private Brush longTargetColor = Brushes.LightBlue;
        [XmlIgnore]
        [Display(Name = "Long Target Color", Description = "Color of the long target lines", Order = 7, GroupName = "Price Target Adjust")]
        public Brush LongTargetColor
        {
            get { return longTargetColor; }
            set { longTargetColor = value; }
        }
        /// <summary>
        /// Hidden twin for LongTargetColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("LongTargetColor")]
        public string LongTargetColorSerialize
        {
            get { return Serialize.BrushToString(longTargetColor); }
            set { longTargetColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Backing field for ShortTargetColor, light pink by default.
        /// </summary>
        private Brush shortTargetColor = Brushes.LightPink;
        [XmlIgnore]
        [Display(Name = "Short Target Color", Description = "Color of the short target lines", Order = 8, GroupName = "Price Target Adjust")]
        public Brush ShortTargetColor
        {
            get { return shortTargetColor; }
            set { shortTargetColor = value; }
        }
        /// <summary>
        /// Hidden twin for ShortTargetColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("ShortTargetColor")]
        public string ShortTargetColorSerialize
        {
            get { return Serialize.BrushToString(shortTargetColor); }
            set { shortTargetColor = Serialize.StringToBrush(value); }
        }
        #endregion
        #region TradingView Integration
        /// <summary>
        /// The property is named ShowLannoZa, but it is shown in the grid as Broadcast Alarm
        /// Events.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Broadcast Alarm Events", Description = "Broadcast drawing tool alarm events to external services", Order = 1, GroupName = "TradingView Integration")]
        public bool ShowLannoZa { get; set; } = false;

        /// <summary>
        /// Off by default. With ShowLannoZa and SendEmailOnAlarm, this is one of three independent
        /// bool switches in this group.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Show Alert Popup", Description = "Show alert popup when an alarm is triggered", Order = 2, GroupName = "TradingView Integration")]
        public bool ShowAlertPopup { get; set; } = false;

        /// <summary>
        /// Off by default. RecipientEmail is the companion setting for this switch.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Send Email on Alarm", Description = "Send email notification when an alarm is triggered", Order = 3, GroupName = "TradingView Integration")]
        public bool SendEmailOnAlarm { get; set; } = false;

        /// <summary>
        /// Strings serialize directly, so unlike the brushes they need no hidden twin. The default
        /// is the text "Default Service".
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Share Service Name", Description = "Name of the external sharing service", Order = 4, GroupName = "TradingView Integration")]
        public string ShareServiceName { get; set; } = "Default Service";

        [NinjaScriptProperty]
        [Display(Name = "Recipient Email", Description = "Email address to send notifications to", Order = 5, GroupName = "TradingView Integration")]
        public string RecipientEmail { get; set; } = string.Empty;
        #endregion
        #region MarkerLines
        /// <summary>
        /// On by default. The time, brush, dash style and thickness below all belong to this line.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Enable Market Open Line", Description = "Enable or disable market open line", Order = 1, GroupName = "Market Open Line")]
        public bool EnableMarketOpenLine { get; set; } = true;

        /// <summary>
        /// Default 08:30. The grid text says the time is local time, unlike the session times,
        /// which refer to the selected time zone.
        /// </summary>
        [NinjaScriptProperty]
        [PropertyEditor("NinjaTrader.Gui.Tools.TimeEditorKey")]
        [Display(Name = "Market Open Time (HH:mm)", Description = "Time for market open line (in local time)", Order = 2, GroupName = "Market Open Line")]
        public TimeSpan MarketOpenTime { get; set; } = new TimeSpan(8, 30, 0);

        /// <summary>
        /// Backing field for MarketOpenLineColor, yellow by default.
        /// </summary>
        private Brush marketOpenLineColor = Brushes.Yellow;
        [XmlIgnore]
        [Display(Name = "Line Color", Description = "Color of market open line", Order = 3, GroupName = "Market Open Line")]
        public Brush MarketOpenLineColor
        {
            get { return marketOpenLineColor; }
            set { marketOpenLineColor = value; }
        }
        /// <summary>
        /// Hidden twin for MarketOpenLineColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("MarketOpenLineColor")]
        public string MarketOpenLineColorSerialize
        {
            get { return Serialize.BrushToString(marketOpenLineColor); }
            set { marketOpenLineColor = Serialize.StringToBrush(value); }
        }

        [NinjaScriptProperty]
        [Display(Name = "Line Type", Description = "Type of market open line", Order = 4, GroupName = "Market Open Line")]
        public DashStyleHelper MarketOpenLineType { get; set; } = DashStyleHelper.Solid;

        /// <summary>
        /// Floor of 1, default 2.
        /// </summary>
        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name = "Line Thickness", Description = "Thickness of market open line", Order = 5, GroupName = "Market Open Line")]
        public int MarketOpenLineThickness { get; set; } = 2;

        /// <summary>
        /// On by default. This group uses the same set of settings as the market open line.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Enable Custom Time Line", Description = "Enable or disable custom time position line", Order = 1, GroupName = "Custom Time Line")]
        public bool EnableCustomTimePositionLine { get; set; } = true;

        /// <summary>
        /// Default 13:00, local time per the grid text.
        /// </summary>
        [NinjaScriptProperty]
        [PropertyEditor("NinjaTrader.Gui.Tools.TimeEditorKey")]
        [Display(Name = "Custom Time (HH:mm)", Description = "Time for custom time position line (in local time)", Order = 2, GroupName = "Custom Time Line")]
        public TimeSpan CustomTime { get; set; } = new TimeSpan(13, 0, 0);

        /// <summary>
        /// Backing field for CustomTimeLineColor, orange by default.
        /// </summary>
        private Brush customTimeLineColor = Brushes.Orange;
        [XmlIgnore]
        [Display(Name = "Line Color", Description = "Color of custom time position line", Order = 3, GroupName = "Custom Time Line")]
        public Brush CustomTimeLineColor
        {
            get { return customTimeLineColor; }
            set { customTimeLineColor = value; }
        }
        /// <summary>
        /// Hidden twin for CustomTimeLineColor.
        /// </summary>
        [Browsable(false)]
        [XmlElement("CustomTimeLineColor")]
        public string CustomTimeLineColorSerialize
        {
            get { return Serialize.BrushToString(customTimeLineColor); }
            set { customTimeLineColor = Serialize.StringToBrush(value); }
        }

        [NinjaScriptProperty]
        [Display(Name = "Line Type", Description = "Type of custom time position line", Order = 4, GroupName = "Custom Time Line")]
        public DashStyleHelper CustomTimeLineType { get; set; } = DashStyleHelper.Solid;

        /// <summary>
        /// Floor of 1, default 2.
        /// </summary>
        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name = "Line Thickness", Description = "Thickness of custom time position line", Order = 5, GroupName = "Custom Time Line")]
        public int CustomTimeLineThickness { get; set; } = 2;
        #endregion
        /// <summary>
        /// The platform calls this at each state transition. Only SetDefaults, DataLoaded and
        /// Terminated are handled here; every other state falls through with no action.
        /// </summary>
        protected override void OnStateChange()
        {
            // Property defaults come from the initializers on the auto-properties and fields, so
            // this branch only sets the name and the platform display flags.
            if (State == State.SetDefaults)
            {
                Name = "CyvaLio";
                Description = "A custom NinjaScript for trade analysis";
                // OnBarUpdate runs once per completed bar rather than on every incoming tick. This
                // holds on tick-based series too, where a bar completes after its set number of
                // ticks.
                Calculate = Calculate.OnBarClose;
                // With IsOverlay and DrawOnPricePanel set, output is drawn on the price panel and
                // shares the price scale.
                IsOverlay = true;
                // False keeps the indicator's values out of the Data Box.
                DisplayInDataBox = false;
                DrawOnPricePanel = true;
                DrawHorizontalGridLines = true;
                DrawVerticalGridLines = true;
                // PaintPriceMarkers shows plot values on the price axis, and the axis sits on the
                // right per ScaleJustification.
                PaintPriceMarkers = true;
                ScaleJustification = NinjaTrader.Gui.Chart.ScaleJustification.Right;
                //Disable this property if your indicator requires custom values that cumulate with each new market data event. 
                //See Help Guide for additional information.
                IsSuspendedWhileInactive = true;
            }
            else if (State == State.DataLoaded)
            {
                // Ensure canvasColors is initialized
                canvasColors = new Color[]
                {
                    DefaultColors.RulerColor,
                    DefaultColors.LineColor,
                    DefaultColors.ChannelColor,
                    DefaultColors.MeasuredMoveColor,
                    DefaultColors.KeyLevelColor,
                    DefaultColors.TrendLineColor,
                    DefaultColors.ArrowUpColor,
                    DefaultColors.ArrowDownColor,
                    DefaultColors.ClearAllDrawingsColor
                };

                // Initialize SelectedTypeColors
                SelectedTypeColors = new List<Color>();

                // Fetch the type elements from SelectedTypes
                var typeElements = SelectedTypes != null ? SelectedTypes.Elements("Type") : Enumerable.Empty<XElement>();

                // Loop through each type element and extract the color
                foreach (var typeElement in typeElements)
                {
                    // If SelectedTypes is null the loop sees an empty sequence and the list stays
                    // empty. A Type without a Color child is skipped, so list positions need not
                    // match Type positions: with three Type elements where the second lacks Color,
                    // the list gets two entries, the first and third colours.
                    var colorElement = typeElement.Element("Color");
                    if (colorElement != null)
                    {
                        // XElement.Value returns all the text inside the element, so surrounding
                        // whitespace is passed on to the converter unchanged.
                        string colorStr = colorElement.Value;
                        // ColorConverter accepts named colours such as Red as well as hex forms,
                        // and the result is unboxed to a Color. Text it cannot read raises an
                        // exception, which ends this DataLoaded pass before the EMA, the ATR and
                        // the bid/ask set-up below it.
                        Color color = (Color)ColorConverter.ConvertFromString(colorStr);
                        SelectedTypeColors.Add(color);
                    }
                }

                // Both calls go through the cached factories below, keyed on the period and the
                // primary Input, so an identical EMA or ATR already in the cache is reused instead
                // of being recomputed.
                EMA = EMA(EmaPeriod);
                ATR = ATR(ATRPeriod);

                // Runs once for each DataLoaded pass, after EMA and ATR are assigned and before
                // any OnBarUpdate call.
                InitializeBidAskFootPrints(); // Initialize BidAskFootPrints

                // GetClose takes an absolute bar index, and Bars.Count - 1 is the last loaded bar.
                // Before the first OnBarUpdate the field therefore holds the most recent close
                // rather than 0.
                lastClosePrice = Bars.GetClose(Bars.Count - 1);
            }
            else if (State == State.Terminated)
            {
                // Terminated is the last state in the lifecycle, so the chart-side removal is
                // placed here.
                RemoveFromChart();
            }
        }

        /// <summary>
        /// With Calculate set to OnBarClose, this runs once per closed bar of the primary series.
        /// </summary>
        protected override void OnBarUpdate()
        {
            // Tick-based series take the tick handler. Every other period type takes the period
            // handler, which is always passed true from here.
            if (BarsPeriod.Id == PeriodType.Tick)
            {
                HandleTickByTickData();
            }
            else
            {
                HandleBarPeriodData(true);
            }
            // Session shading and the alarm check run after the data handler on every bar,
            // whichever branch was taken. Only then is lastClosePrice moved forward.
            ApplySessionBackground();
            CheckAlarms();
            // Update the last close price
            lastClosePrice = Bars.GetClose(CurrentBar);
        }

        /// <summary>
        /// The platform calls this when the chart's Direct2D render target is created, replaced or
        /// released.
        /// </summary>
        public override void OnRenderTargetChanged()
        {
            // Clean up any existing popup and timer
            CleanupTooltipElements();

            // RenderTarget is null while the target is being released, so nothing is rebuilt then.
            // The state bounds make sure DataLoaded has already filled EMA, ATR and the colour
            // lists, and that the indicator is not shutting down.
            if ((RenderTarget != null) && (State >= State.DataLoaded) && (State < State.Terminated))
            {
                // InvokeAsync queues SetupChartControlPanel on the chart's UI thread and returns
                // without waiting, so the setup finishes after this method has returned. If
                // ChartControl is null, the null-conditional operator skips the call and nothing
                // is queued.
                ChartControl?.Dispatcher.InvokeAsync(() => SetupChartControlPanel());
            }
        }
    }
}
#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
    public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
    {
        /// <summary>
        /// One cache array per indicator type, null until the first instance of that type is added.
        /// CacheIndicator receives the array by ref so it can replace it with a larger one when a
        /// new instance is stored.
        /// </summary>
        private WoodiesCCI[] cacheWoodiesCCI;
        private WoodiesPivots[] cacheWoodiesPivots;
        private WisemanAlligator[] cacheWisemanAlligator;
        private WisemanAwesomeOscillator[] cacheWisemanAwesomeOscillator;
        private WisemanFractal[] cacheWisemanFractal;
        private OrderFlowCumulativeDelta[] cacheOrderFlowCumulativeDelta;
        private OrderFlowMarketDepthMap[] cacheOrderFlowMarketDepthMap;
        private OrderFlowVWAP[] cacheOrderFlowVWAP;
        private OrderFlowTradeDetector[] cacheOrderFlowTradeDetector;
        private NinjaTrader.NinjaScript.Indicators.SYRORIO.CyvaLio[] cacheCyvaLio;
        private ATR[] cacheATR;
        private EMA[] cacheEMA;

        /// <summary>
        /// The overloads without a series argument pass the host's Input, so a call from a script
        /// keys the cache on that script's primary input.
        /// </summary>
        public WoodiesCCI WoodiesCCI(int chopIndicatorWidth, int neutralBars, int period, int periodEma, int periodLinReg, int periodTurbo, int sideWinderLimit0, int sideWinderLimit1, int sideWinderWidth)
        {
            return WoodiesCCI(Input, chopIndicatorWidth, neutralBars, period, periodEma, periodLinReg, periodTurbo, sideWinderLimit0, sideWinderLimit1, sideWinderWidth);
        }

        public WoodiesCCI WoodiesCCI(ISeries<double> input, int chopIndicatorWidth, int neutralBars, int period, int periodEma, int periodLinReg, int periodTurbo, int sideWinderLimit0, int sideWinderLimit1, int sideWinderWidth)
        {
            // Linear scan of the cache. An entry is reused only if it is non-null, every parameter
            // equals the requested value and EqualsInput confirms the same input series; otherwise
            // the next line builds and caches a configured instance. The cost of a lookup grows
            // with the number of cached entries.
            if (cacheWoodiesCCI != null)
                for (int idx = 0; idx < cacheWoodiesCCI.Length; idx++)
                    if (cacheWoodiesCCI[idx] != null && cacheWoodiesCCI[idx].ChopIndicatorWidth == chopIndicatorWidth && cacheWoodiesCCI[idx].NeutralBars == neutralBars && cacheWoodiesCCI[idx].Period == period && cacheWoodiesCCI[idx].PeriodEma == periodEma && cacheWoodiesCCI[idx].PeriodLinReg == periodLinReg && cacheWoodiesCCI[idx].PeriodTurbo == periodTurbo && cacheWoodiesCCI[idx].SideWinderLimit0 == sideWinderLimit0 && cacheWoodiesCCI[idx].SideWinderLimit1 == sideWinderLimit1 && cacheWoodiesCCI[idx].SideWinderWidth == sideWinderWidth && cacheWoodiesCCI[idx].EqualsInput(input))
                        return cacheWoodiesCCI[idx];
            // The new instance is given every parameter before it is cached, so a later call with
            // the same values finds it in the scan above.
            return CacheIndicator<WoodiesCCI>(new WoodiesCCI(){ ChopIndicatorWidth = chopIndicatorWidth, NeutralBars = neutralBars, Period = period, PeriodEma = periodEma, PeriodLinReg = periodLinReg, PeriodTurbo = periodTurbo, SideWinderLimit0 = sideWinderLimit0, SideWinderLimit1 = sideWinderLimit1, SideWinderWidth = sideWinderWidth }, input, ref cacheWoodiesCCI);
        }

        /// <summary>
        /// Same forward-to-Input pattern for WoodiesPivots, with an enum and an int as parameters.
        /// </summary>
        public WoodiesPivots WoodiesPivots(HLCCalculationModeWoodie priorDayHlc, int width)
        {
            return WoodiesPivots(Input, priorDayHlc, width);
        }

        public WoodiesPivots WoodiesPivots(ISeries<double> input, HLCCalculationModeWoodie priorDayHlc, int width)
        {
            // The enum and int parameters compare by value, so equal settings on the same input
            // always find the cached entry.
            if (cacheWoodiesPivots != null)
                for (int idx = 0; idx < cacheWoodiesPivots.Length; idx++)
                    if (cacheWoodiesPivots[idx] != null && cacheWoodiesPivots[idx].PriorDayHlc == priorDayHlc && cacheWoodiesPivots[idx].Width == width && cacheWoodiesPivots[idx].EqualsInput(input))
                        return cacheWoodiesPivots[idx];
            return CacheIndicator<WoodiesPivots>(new WoodiesPivots(){ PriorDayHlc = priorDayHlc, Width = width }, input, ref cacheWoodiesPivots);
        }

        /// <summary>
        /// Forwards six int parameters together with Input.
        /// </summary>
        public WisemanAlligator WisemanAlligator(int jawPeriod, int teethPeriod, int lipsPeriod, int jawOffset, int teethOffset, int lipsOffset)
        {
            return WisemanAlligator(Input, jawPeriod, teethPeriod, lipsPeriod, jawOffset, teethOffset, lipsOffset);
        }

        public WisemanAlligator WisemanAlligator(ISeries<double> input, int jawPeriod, int teethPeriod, int lipsPeriod, int jawOffset, int teethOffset, int lipsOffset)
        {
            // All six ints must match, together with the input, for a cached entry to be reused.
            if (cacheWisemanAlligator != null)
                for (int idx = 0; idx < cacheWisemanAlligator.Length; idx++)
                    if (cacheWisemanAlligator[idx] != null && cacheWisemanAlligator[idx].JawPeriod == jawPeriod && cacheWisemanAlligator[idx].TeethPeriod == teethPeriod && cacheWisemanAlligator[idx].LipsPeriod == lipsPeriod && cacheWisemanAlligator[idx].JawOffset == jawOffset && cacheWisemanAlligator[idx].TeethOffset == teethOffset && cacheWisemanAlligator[idx].LipsOffset == lipsOffset && cacheWisemanAlligator[idx].EqualsInput(input))
                        return cacheWisemanAlligator[idx];
            return CacheIndicator<WisemanAlligator>(new WisemanAlligator(){ JawPeriod = jawPeriod, TeethPeriod = teethPeriod, LipsPeriod = lipsPeriod, JawOffset = jawOffset, TeethOffset = teethOffset, LipsOffset = lipsOffset }, input, ref cacheWisemanAlligator);
        }

        /// <summary>
        /// This type takes no parameters, so the input series is its only cache key.
        /// </summary>
        public WisemanAwesomeOscillator WisemanAwesomeOscillator()
        {
            return WisemanAwesomeOscillator(Input);
        }

        public WisemanAwesomeOscillator WisemanAwesomeOscillator(ISeries<double> input)
        {
            // With no parameters to compare, any cached entry on the same input is returned.
            if (cacheWisemanAwesomeOscillator != null)
                for (int idx = 0; idx < cacheWisemanAwesomeOscillator.Length; idx++)
                    if (cacheWisemanAwesomeOscillator[idx] != null && cacheWisemanAwesomeOscillator[idx].EqualsInput(input))
                        return cacheWisemanAwesomeOscillator[idx];
            return CacheIndicator<WisemanAwesomeOscillator>(new WisemanAwesomeOscillator(), input, ref cacheWisemanAwesomeOscillator);
        }

        /// <summary>
        /// Forwards strength and triangle offset together with Input.
        /// </summary>
        public WisemanFractal WisemanFractal(int strength, int triangleOffset)
        {
            return WisemanFractal(Input, strength, triangleOffset);
        }

        public WisemanFractal WisemanFractal(ISeries<double> input, int strength, int triangleOffset)
        {
            // An entry matches on both ints and the input.
            if (cacheWisemanFractal != null)
                for (int idx = 0; idx < cacheWisemanFractal.Length; idx++)
                    if (cacheWisemanFractal[idx] != null && cacheWisemanFractal[idx].Strength == strength && cacheWisemanFractal[idx].TriangleOffset == triangleOffset && cacheWisemanFractal[idx].EqualsInput(input))
                        return cacheWisemanFractal[idx];
            return CacheIndicator<WisemanFractal>(new WisemanFractal(){ Strength = strength, TriangleOffset = triangleOffset }, input, ref cacheWisemanFractal);
        }

        /// <summary>
        /// Forwards two enums and a size filter together with Input.
        /// </summary>
        public OrderFlowCumulativeDelta OrderFlowCumulativeDelta(CumulativeDeltaType deltaType, CumulativeDeltaPeriod period, int sizeFilter)
        {
            return OrderFlowCumulativeDelta(Input, deltaType, period, sizeFilter);
        }

        public OrderFlowCumulativeDelta OrderFlowCumulativeDelta(ISeries<double> input, CumulativeDeltaType deltaType, CumulativeDeltaPeriod period, int sizeFilter)
        {
            // Enums and the int compare by value. A different size filter creates a separate
            // instance.
            if (cacheOrderFlowCumulativeDelta != null)
                for (int idx = 0; idx < cacheOrderFlowCumulativeDelta.Length; idx++)
                    if (cacheOrderFlowCumulativeDelta[idx] != null && cacheOrderFlowCumulativeDelta[idx].DeltaType == deltaType && cacheOrderFlowCumulativeDelta[idx].Period == period && cacheOrderFlowCumulativeDelta[idx].SizeFilter == sizeFilter && cacheOrderFlowCumulativeDelta[idx].EqualsInput(input))
                        return cacheOrderFlowCumulativeDelta[idx];
            return CacheIndicator<OrderFlowCumulativeDelta>(new OrderFlowCumulativeDelta(){ DeltaType = deltaType, Period = period, SizeFilter = sizeFilter }, input, ref cacheOrderFlowCumulativeDelta);
        }

        /// <summary>
        /// Forwards seven settings, including two bools, together with Input.
        /// </summary>
        public OrderFlowMarketDepthMap OrderFlowMarketDepthMap(BaseVolumeRange baseRange, int maxRange, int minRange, OpacityDistribution opacityDistribution, int depthMargin, bool extendLastKnown, bool showBidAskLine)
        {
            return OrderFlowMarketDepthMap(Input, baseRange, maxRange, minRange, opacityDistribution, depthMargin, extendLastKnown, showBidAskLine);
        }

        public OrderFlowMarketDepthMap OrderFlowMarketDepthMap(ISeries<double> input, BaseVolumeRange baseRange, int maxRange, int minRange, OpacityDistribution opacityDistribution, int depthMargin, bool extendLastKnown, bool showBidAskLine)
        {
            // Every listed setting must match, including both bools. A single differing flag
            // creates a new instance.
            if (cacheOrderFlowMarketDepthMap != null)
                for (int idx = 0; idx < cacheOrderFlowMarketDepthMap.Length; idx++)
                    if (cacheOrderFlowMarketDepthMap[idx] != null && cacheOrderFlowMarketDepthMap[idx].BaseRange == baseRange && cacheOrderFlowMarketDepthMap[idx].MaxRange == maxRange && cacheOrderFlowMarketDepthMap[idx].MinRange == minRange && cacheOrderFlowMarketDepthMap[idx].OpacityDistribution == opacityDistribution && cacheOrderFlowMarketDepthMap[idx].DepthMargin == depthMargin && cacheOrderFlowMarketDepthMap[idx].ExtendLastKnown == extendLastKnown && cacheOrderFlowMarketDepthMap[idx].ShowBidAskLine == showBidAskLine && cacheOrderFlowMarketDepthMap[idx].EqualsInput(input))
                        return cacheOrderFlowMarketDepthMap[idx];
            return CacheIndicator<OrderFlowMarketDepthMap>(new OrderFlowMarketDepthMap(){ BaseRange = baseRange, MaxRange = maxRange, MinRange = minRange, OpacityDistribution = opacityDistribution, DepthMargin = depthMargin, ExtendLastKnown = extendLastKnown, ShowBidAskLine = showBidAskLine }, input, ref cacheOrderFlowMarketDepthMap);
        }

        /// <summary>
        /// Forwards the VWAP settings, including three double multipliers, together with Input.
        /// </summary>
        public OrderFlowVWAP OrderFlowVWAP(VWAPResolution resolution, NinjaTrader.Data.TradingHours tradingHoursInstance, VWAPStandardDeviations numStandardDeviations, double sD1Multiplier, double sD2Multiplier, double sD3Multiplier)
        {
            return OrderFlowVWAP(Input, resolution, tradingHoursInstance, numStandardDeviations, sD1Multiplier, sD2Multiplier, sD3Multiplier);
        }

        public OrderFlowVWAP OrderFlowVWAP(ISeries<double> input, VWAPResolution resolution, NinjaTrader.Data.TradingHours tradingHoursInstance, VWAPStandardDeviations numStandardDeviations, double sD1Multiplier, double sD2Multiplier, double sD3Multiplier)
        {
            // The doubles are compared with ==, so only exactly equal multipliers reuse an entry:
            // 1.0 and 1.0000001 produce two separate instances.
            if (cacheOrderFlowVWAP != null)
                for (int idx = 0; idx < cacheOrderFlowVWAP.Length; idx++)
                    if (cacheOrderFlowVWAP[idx] != null && cacheOrderFlowVWAP[idx].Resolution == resolution && cacheOrderFlowVWAP[idx].TradingHoursInstance == tradingHoursInstance && cacheOrderFlowVWAP[idx].NumStandardDeviations == numStandardDeviations && cacheOrderFlowVWAP[idx].SD1Multiplier == sD1Multiplier && cacheOrderFlowVWAP[idx].SD2Multiplier == sD2Multiplier && cacheOrderFlowVWAP[idx].SD3Multiplier == sD3Multiplier && cacheOrderFlowVWAP[idx].EqualsInput(input))
                        return cacheOrderFlowVWAP[idx];
            return CacheIndicator<OrderFlowVWAP>(new OrderFlowVWAP(){ Resolution = resolution, TradingHoursInstance = tradingHoursInstance, NumStandardDeviations = numStandardDeviations, SD1Multiplier = sD1Multiplier, SD2Multiplier = sD2Multiplier, SD3Multiplier = sD3Multiplier }, input, ref cacheOrderFlowVWAP);
        }

        public OrderFlowTradeDetector OrderFlowTradeDetector(TradeDetectorBaseLargeVolumeOn baseLargeVolumeOn, int minimumVolumeForMarker, int maximumMarkerSize, TradeDetectorSizeBase baseMarkerSizeOn, bool hoverValues)
        {
            return OrderFlowTradeDetector(Input, baseLargeVolumeOn, minimumVolumeForMarker, maximumMarkerSize, baseMarkerSizeOn, hoverValues);
        }

        public OrderFlowTradeDetector OrderFlowTradeDetector(ISeries<double> input, TradeDetectorBaseLargeVolumeOn baseLargeVolumeOn, int minimumVolumeForMarker, int maximumMarkerSize, TradeDetectorSizeBase baseMarkerSizeOn, bool hoverValues)
        {
            // Matches on every detector setting and on the input.
            if (cacheOrderFlowTradeDetector != null)
                for (int idx = 0; idx < cacheOrderFlowTradeDetector.Length; idx++)
                    if (cacheOrderFlowTradeDetector[idx] != null && cacheOrderFlowTradeDetector[idx].BaseLargeVolumeOn == baseLargeVolumeOn && cacheOrderFlowTradeDetector[idx].MinimumVolumeForMarker == minimumVolumeForMarker && cacheOrderFlowTradeDetector[idx].MaximumMarkerSize == maximumMarkerSize && cacheOrderFlowTradeDetector[idx].BaseMarkerSizeOn == baseMarkerSizeOn && cacheOrderFlowTradeDetector[idx].HoverValues == hoverValues && cacheOrderFlowTradeDetector[idx].EqualsInput(input))
                        return cacheOrderFlowTradeDetector[idx];
            return CacheIndicator<OrderFlowTradeDetector>(new OrderFlowTradeDetector(){ BaseLargeVolumeOn = baseLargeVolumeOn, MinimumVolumeForMarker = minimumVolumeForMarker, MaximumMarkerSize = maximumMarkerSize, BaseMarkerSizeOn = baseMarkerSizeOn, HoverValues = hoverValues }, input, ref cacheOrderFlowTradeDetector);
        }

        /// <summary>
        /// Forwards every CyvaLio setting unchanged together with the host's Input.
        /// </summary>
        public NinjaTrader.NinjaScript.Indicators.SYRORIO.CyvaLio CyvaLio(int emaPeriod, Brush emaLineColor, DashStyleHelper emaLineType, bool enableEMA, int tickCounterXOffset, int tickCounterYOffset, int tickCounterFontSize, Brush tickCounterFontColor, bool enableTickCounter, bool showATR, int aTRPeriod, bool aTRInTicks, bool showBarInterval, bool showDataLag, int dataLagFontSize, bool dataLagFontBold, double dataLagWarningThreshold, double dataLagAlertThreshold, Brush dataLagWarningColor, Brush dataLagAlertColor, XElement selectedTypes, bool showDrawingToolsMenu, bool showZENVERELChannel, bool showZENVERELRange, bool showZENVERELMeasuredMove, bool showZENVERELKeyLevel, bool showZENVERELTrendLine, bool showMidaTec, bool showZENVERELArrowDown, bool showZENVERELRuler, bool showBidAskLines, Brush bidLineColor, Brush askLineColor, int lineThickness, int lineWidth, bool enableSessionBackground, TimeSpan startSession, TimeSpan endSession, Brush sessionBackgroundColor, Brush offSessionBackgroundColor, int aTRFontSize, bool aTRFontBold, bool enableMouseWheelZoom, bool enableRightClickPanning, bool enableBarSizeDisplay, int barSizeXOffset, int barSizeYOffset, int barSizeFontSize, Brush barSizeFontColor, bool enablePrevBarSizeDisplay, int prevBarSizeXOffset, int prevBarSizeYOffset, int prevBarSizeFontSize, Brush prevBarSizeFontColor, bool enableTargetLines, int target1Ticks, int target2Ticks, int targetLineLength, DashStyleHelper targetLineType, int targetLineThickness, Brush longTargetColor, Brush shortTargetColor, bool showLannoZa, bool showAlertPopup, bool sendEmailOnAlarm, string shareServiceName, string recipientEmail, bool enableMarketOpenLine, TimeSpan marketOpenTime, Brush marketOpenLineColor, DashStyleHelper marketOpenLineType, int marketOpenLineThickness, bool enableCustomTimePositionLine, TimeSpan customTime, Brush customTimeLineColor, DashStyleHelper customTimeLineType, int customTimeLineThickness)
        {
            return CyvaLio(Input, emaPeriod, emaLineColor, emaLineType, enableEMA, tickCounterXOffset, tickCounterYOffset, tickCounterFontSize, tickCounterFontColor, enableTickCounter, showATR, aTRPeriod, aTRInTicks, showBarInterval, showDataLag, dataLagFontSize, dataLagFontBold, dataLagWarningThreshold, dataLagAlertThreshold, dataLagWarningColor, dataLagAlertColor, selectedTypes, showDrawingToolsMenu, showZENVERELChannel, showZENVERELRange, showZENVERELMeasuredMove, showZENVERELKeyLevel, showZENVERELTrendLine, showMidaTec, showZENVERELArrowDown, showZENVERELRuler, showBidAskLines, bidLineColor, askLineColor, lineThickness, lineWidth, enableSessionBackground, startSession, endSession, sessionBackgroundColor, offSessionBackgroundColor, aTRFontSize, aTRFontBold, enableMouseWheelZoom, enableRightClickPanning, enableBarSizeDisplay, barSizeXOffset, barSizeYOffset, barSizeFontSize, barSizeFontColor, enablePrevBarSizeDisplay, prevBarSizeXOffset, prevBarSizeYOffset, prevBarSizeFontSize, prevBarSizeFontColor, enableTargetLines, target1Ticks, target2Ticks, targetLineLength, targetLineType, targetLineThickness, longTargetColor, shortTargetColor, showLannoZa, showAlertPopup, sendEmailOnAlarm, shareServiceName, recipientEmail, enableMarketOpenLine, marketOpenTime, marketOpenLineColor, marketOpenLineType, marketOpenLineThickness, enableCustomTimePositionLine, customTime, customTimeLineColor, customTimeLineType, customTimeLineThickness);
        }

        public NinjaTrader.NinjaScript.Indicators.SYRORIO.CyvaLio CyvaLio(ISeries<double> input, int emaPeriod, Brush emaLineColor, DashStyleHelper emaLineType, bool enableEMA, int tickCounterXOffset, int tickCounterYOffset, int tickCounterFontSize, Brush tickCounterFontColor, bool enableTickCounter, bool showATR, int aTRPeriod, bool aTRInTicks, bool showBarInterval, bool showDataLag, int dataLagFontSize, bool dataLagFontBold, double dataLagWarningThreshold, double dataLagAlertThreshold, Brush dataLagWarningColor, Brush dataLagAlertColor, XElement selectedTypes, bool showDrawingToolsMenu, bool showZENVERELChannel, bool showZENVERELRange, bool showZENVERELMeasuredMove, bool showZENVERELKeyLevel, bool showZENVERELTrendLine, bool showMidaTec, bool showZENVERELArrowDown, bool showZENVERELRuler, bool showBidAskLines, Brush bidLineColor, Brush askLineColor, int lineThickness, int lineWidth, bool enableSessionBackground, TimeSpan startSession, TimeSpan endSession, Brush sessionBackgroundColor, Brush offSessionBackgroundColor, int aTRFontSize, bool aTRFontBold, bool enableMouseWheelZoom, bool enableRightClickPanning, bool enableBarSizeDisplay, int barSizeXOffset, int barSizeYOffset, int barSizeFontSize, Brush barSizeFontColor, bool enablePrevBarSizeDisplay, int prevBarSizeXOffset, int prevBarSizeYOffset, int prevBarSizeFontSize, Brush prevBarSizeFontColor, bool enableTargetLines, int target1Ticks, int target2Ticks, int targetLineLength, DashStyleHelper targetLineType, int targetLineThickness, Brush longTargetColor, Brush shortTargetColor, bool showLannoZa, bool showAlertPopup, bool sendEmailOnAlarm, string shareServiceName, string recipientEmail, bool enableMarketOpenLine, TimeSpan marketOpenTime, Brush marketOpenLineColor, DashStyleHelper marketOpenLineType, int marketOpenLineThickness, bool enableCustomTimePositionLine, TimeSpan customTime, Brush customTimeLineColor, DashStyleHelper customTimeLineType, int customTimeLineThickness)
        {
            // The Brush and XElement arguments are compared with ==. Neither WPF Brush nor
            // XElement overloads that operator, so only the same object matches, and a separate
            // brush of the same colour or an equal-looking XElement makes a new instance. Strings,
            // TimeSpans, enums and numbers compare by value.
            if (cacheCyvaLio != null)
                for (int idx = 0; idx < cacheCyvaLio.Length; idx++)
                    if (cacheCyvaLio[idx] != null && cacheCyvaLio[idx].EmaPeriod == emaPeriod && cacheCyvaLio[idx].EmaLineColor == emaLineColor && cacheCyvaLio[idx].EmaLineType == emaLineType && cacheCyvaLio[idx].EnableEMA == enableEMA && cacheCyvaLio[idx].TickCounterXOffset == tickCounterXOffset && cacheCyvaLio[idx].TickCounterYOffset == tickCounterYOffset && cacheCyvaLio[idx].TickCounterFontSize == tickCounterFontSize && cacheCyvaLio[idx].TickCounterFontColor == tickCounterFontColor && cacheCyvaLio[idx].EnableTickCounter == enableTickCounter && cacheCyvaLio[idx].ShowATR == showATR && cacheCyvaLio[idx].ATRPeriod == aTRPeriod && cacheCyvaLio[idx].ATRInTicks == aTRInTicks && cacheCyvaLio[idx].ShowBarInterval == showBarInterval && cacheCyvaLio[idx].ShowDataLag == showDataLag && cacheCyvaLio[idx].DataLagFontSize == dataLagFontSize && cacheCyvaLio[idx].DataLagFontBold == dataLagFontBold && cacheCyvaLio[idx].DataLagWarningThreshold == dataLagWarningThreshold && cacheCyvaLio[idx].DataLagAlertThreshold == dataLagAlertThreshold && cacheCyvaLio[idx].DataLagWarningColor == dataLagWarningColor && cacheCyvaLio[idx].DataLagAlertColor == dataLagAlertColor && cacheCyvaLio[idx].SelectedTypes == selectedTypes && cacheCyvaLio[idx].ShowDrawingToolsMenu == showDrawingToolsMenu && cacheCyvaLio[idx].ShowZENVERELChannel == showZENVERELChannel && cacheCyvaLio[idx].ShowZENVERELRange == showZENVERELRange && cacheCyvaLio[idx].ShowZENVERELMeasuredMove == showZENVERELMeasuredMove && cacheCyvaLio[idx].ShowZENVERELKeyLevel == showZENVERELKeyLevel && cacheCyvaLio[idx].ShowZENVERELTrendLine == showZENVERELTrendLine && cacheCyvaLio[idx].ShowMidaTec == showMidaTec && cacheCyvaLio[idx].ShowZENVERELArrowDown == showZENVERELArrowDown && cacheCyvaLio[idx].ShowZENVERELRuler == showZENVERELRuler && cacheCyvaLio[idx].ShowBidAskLines == showBidAskLines && cacheCyvaLio[idx].BidLineColor == bidLineColor && cacheCyvaLio[idx].AskLineColor == askLineColor && cacheCyvaLio[idx].LineThickness == lineThickness && cacheCyvaLio[idx].LineWidth == lineWidth && cacheCyvaLio[idx].EnableSessionBackground == enableSessionBackground && cacheCyvaLio[idx].StartSession == startSession && cacheCyvaLio[idx].EndSession == endSession && cacheCyvaLio[idx].SessionBackgroundColor == sessionBackgroundColor && cacheCyvaLio[idx].OffSessionBackgroundColor == offSessionBackgroundColor && cacheCyvaLio[idx].ATRFontSize == aTRFontSize && cacheCyvaLio[idx].ATRFontBold == aTRFontBold && cacheCyvaLio[idx].EnableMouseWheelZoom == enableMouseWheelZoom && cacheCyvaLio[idx].EnableRightClickPanning == enableRightClickPanning && cacheCyvaLio[idx].EnableBarSizeDisplay == enableBarSizeDisplay && cacheCyvaLio[idx].BarSizeXOffset == barSizeXOffset && cacheCyvaLio[idx].BarSizeYOffset == barSizeYOffset && cacheCyvaLio[idx].BarSizeFontSize == barSizeFontSize && cacheCyvaLio[idx].BarSizeFontColor == barSizeFontColor && cacheCyvaLio[idx].EnablePrevBarSizeDisplay == enablePrevBarSizeDisplay && cacheCyvaLio[idx].PrevBarSizeXOffset == prevBarSizeXOffset && cacheCyvaLio[idx].PrevBarSizeYOffset == prevBarSizeYOffset && cacheCyvaLio[idx].PrevBarSizeFontSize == prevBarSizeFontSize && cacheCyvaLio[idx].PrevBarSizeFontColor == prevBarSizeFontColor && cacheCyvaLio[idx].EnableTargetLines == enableTargetLines && cacheCyvaLio[idx].Target1Ticks == target1Ticks && cacheCyvaLio[idx].Target2Ticks == target2Ticks && cacheCyvaLio[idx].TargetLineLength == targetLineLength && cacheCyvaLio[idx].TargetLineType == targetLineType && cacheCyvaLio[idx].TargetLineThickness == targetLineThickness && cacheCyvaLio[idx].LongTargetColor == longTargetColor && cacheCyvaLio[idx].ShortTargetColor == shortTargetColor && cacheCyvaLio[idx].ShowLannoZa == showLannoZa && cacheCyvaLio[idx].ShowAlertPopup == showAlertPopup && cacheCyvaLio[idx].SendEmailOnAlarm == sendEmailOnAlarm && cacheCyvaLio[idx].ShareServiceName == shareServiceName && cacheCyvaLio[idx].RecipientEmail == recipientEmail && cacheCyvaLio[idx].EnableMarketOpenLine == enableMarketOpenLine && cacheCyvaLio[idx].MarketOpenTime == marketOpenTime && cacheCyvaLio[idx].MarketOpenLineColor == marketOpenLineColor && cacheCyvaLio[idx].MarketOpenLineType == marketOpenLineType && cacheCyvaLio[idx].MarketOpenLineThickness == marketOpenLineThickness && cacheCyvaLio[idx].EnableCustomTimePositionLine == enableCustomTimePositionLine && cacheCyvaLio[idx].CustomTime == customTime && cacheCyvaLio[idx].CustomTimeLineColor == customTimeLineColor && cacheCyvaLio[idx].CustomTimeLineType == customTimeLineType && cacheCyvaLio[idx].CustomTimeLineThickness == customTimeLineThickness && cacheCyvaLio[idx].EqualsInput(input))
                        return cacheCyvaLio[idx];
            // When no cached instance matches, a new one is built with all parameters set and
            // registered in cacheCyvaLio for later lookups.
            return CacheIndicator<NinjaTrader.NinjaScript.Indicators.SYRORIO.CyvaLio>(new NinjaTrader.NinjaScript.Indicators.SYRORIO.CyvaLio(){ EmaPeriod = emaPeriod, EmaLineColor = emaLineColor, EmaLineType = emaLineType, EnableEMA = enableEMA, TickCounterXOffset = tickCounterXOffset, TickCounterYOffset = tickCounterYOffset, TickCounterFontSize = tickCounterFontSize, TickCounterFontColor = tickCounterFontColor, EnableTickCounter = enableTickCounter, ShowATR = showATR, ATRPeriod = aTRPeriod, ATRInTicks = aTRInTicks, ShowBarInterval = showBarInterval, ShowDataLag = showDataLag, DataLagFontSize = dataLagFontSize, DataLagFontBold = dataLagFontBold, DataLagWarningThreshold = dataLagWarningThreshold, DataLagAlertThreshold = dataLagAlertThreshold, DataLagWarningColor = dataLagWarningColor, DataLagAlertColor = dataLagAlertColor, SelectedTypes = selectedTypes, ShowDrawingToolsMenu = showDrawingToolsMenu, ShowZENVERELChannel = showZENVERELChannel, ShowZENVERELRange = showZENVERELRange, ShowZENVERELMeasuredMove = showZENVERELMeasuredMove, ShowZENVERELKeyLevel = showZENVERELKeyLevel, ShowZENVERELTrendLine = showZENVERELTrendLine, ShowMidaTec = showMidaTec, ShowZENVERELArrowDown = showZENVERELArrowDown, ShowZENVERELRuler = showZENVERELRuler, ShowBidAskLines = showBidAskLines, BidLineColor = bidLineColor, AskLineColor = askLineColor, LineThickness = lineThickness, LineWidth = lineWidth, EnableSessionBackground = enableSessionBackground, StartSession = startSession, EndSession = endSession, SessionBackgroundColor = sessionBackgroundColor, OffSessionBackgroundColor = offSessionBackgroundColor, ATRFontSize = aTRFontSize, ATRFontBold = aTRFontBold, EnableMouseWheelZoom = enableMouseWheelZoom, EnableRightClickPanning = enableRightClickPanning, EnableBarSizeDisplay = enableBarSizeDisplay, BarSizeXOffset = barSizeXOffset, BarSizeYOffset = barSizeYOffset, BarSizeFontSize = barSizeFontSize, BarSizeFontColor = barSizeFontColor, EnablePrevBarSizeDisplay = enablePrevBarSizeDisplay, PrevBarSizeXOffset = prevBarSizeXOffset, PrevBarSizeYOffset = prevBarSizeYOffset, PrevBarSizeFontSize = prevBarSizeFontSize, PrevBarSizeFontColor = prevBarSizeFontColor, EnableTargetLines = enableTargetLines, Target1Ticks = target1Ticks, Target2Ticks = target2Ticks, TargetLineLength = targetLineLength, TargetLineType = targetLineType, TargetLineThickness = targetLineThickness, LongTargetColor = longTargetColor, ShortTargetColor = shortTargetColor, ShowLannoZa = showLannoZa, ShowAlertPopup = showAlertPopup, SendEmailOnAlarm = sendEmailOnAlarm, ShareServiceName = shareServiceName, RecipientEmail = recipientEmail, EnableMarketOpenLine = enableMarketOpenLine, MarketOpenTime = marketOpenTime, MarketOpenLineColor = marketOpenLineColor, MarketOpenLineType = marketOpenLineType, MarketOpenLineThickness = marketOpenLineThickness, EnableCustomTimePositionLine = enableCustomTimePositionLine, CustomTime = customTime, CustomTimeLineColor = customTimeLineColor, CustomTimeLineType = customTimeLineType, CustomTimeLineThickness = customTimeLineThickness }, input, ref cacheCyvaLio);
        }

        /// <summary>
        /// DataLoaded's ATR(ATRPeriod) arrives here and continues with the host's Input.
        /// </summary>
        public ATR ATR(int period)
        {
            return ATR(Input, period);
        }

        public ATR ATR(ISeries<double> input, int period)
        {
            // An ATR is reused when the period and the input series both match.
            if (cacheATR != null)
                for (int idx = 0; idx < cacheATR.Length; idx++)
                    if (cacheATR[idx] != null && cacheATR[idx].Period == period && cacheATR[idx].EqualsInput(input))
                        return cacheATR[idx];
            return CacheIndicator<ATR>(new ATR(){ Period = period }, input, ref cacheATR);
        }

        /// <summary>
        /// DataLoaded's EMA(EmaPeriod) arrives here and continues with the host's Input.
        /// </summary>
        public EMA EMA(int period)
        {
            return EMA(Input, period);
        }

        public EMA EMA(ISeries<double> input, int period)
        {
            // An EMA is reused when the period and the input series both match; otherwise a new
            // one is cached.
            if (cacheEMA != null)
                for (int idx = 0; idx < cacheEMA.Length; idx++)
                    if (cacheEMA[idx] != null && cacheEMA[idx].Period == period && cacheEMA[idx].EqualsInput(input))
                        return cacheEMA[idx];
            return CacheIndicator<EMA>(new EMA(){ Period = period }, input, ref cacheEMA);
        }
    }
}

namespace NinjaTrader.NinjaScript.MarketAnalyzerColumns
{
    public partial class MarketAnalyzerColumn : MarketAnalyzerColumnBase
    {
        /// <summary>
        /// Market analyzer columns do not cache instances themselves. They forward to their
        /// indicator member, so lookups and new instances go through its cache with the column's
        /// Input.
        /// </summary>
        public Indicators.SYRORIO.CyvaLio CyvaLio(int emaPeriod, Brush emaLineColor, DashStyleHelper emaLineType, bool enableEMA, int tickCounterXOffset, int tickCounterYOffset, int tickCounterFontSize, Brush tickCounterFontColor, bool enableTickCounter, bool showATR, int aTRPeriod, bool aTRInTicks, bool showBarInterval, bool showDataLag, int dataLagFontSize, bool dataLagFontBold, double dataLagWarningThreshold, double dataLagAlertThreshold, Brush dataLagWarningColor, Brush dataLagAlertColor, XElement selectedTypes, bool showDrawingToolsMenu, bool showZENVERELChannel, bool showZENVERELRange, bool showZENVERELMeasuredMove, bool showZENVERELKeyLevel, bool showZENVERELTrendLine, bool showMidaTec, bool showZENVERELArrowDown, bool showZENVERELRuler, bool showBidAskLines, Brush bidLineColor, Brush askLineColor, int lineThickness, int lineWidth, bool enableSessionBackground, TimeSpan startSession, TimeSpan endSession, Brush sessionBackgroundColor, Brush offSessionBackgroundColor, int aTRFontSize, bool aTRFontBold, bool enableMouseWheelZoom, bool enableRightClickPanning, bool enableBarSizeDisplay, int barSizeXOffset, int barSizeYOffset, int barSizeFontSize, Brush barSizeFontColor, bool enablePrevBarSizeDisplay, int prevBarSizeXOffset, int prevBarSizeYOffset, int prevBarSizeFontSize, Brush prevBarSizeFontColor, bool enableTargetLines, int target1Ticks, int target2Ticks, int targetLineLength, DashStyleHelper targetLineType, int targetLineThickness, Brush longTargetColor, Brush shortTargetColor, bool showLannoZa, bool showAlertPopup, bool sendEmailOnAlarm, string shareServiceName, string recipientEmail, bool enableMarketOpenLine, TimeSpan marketOpenTime, Brush marketOpenLineColor, DashStyleHelper marketOpenLineType, int marketOpenLineThickness, bool enableCustomTimePositionLine, TimeSpan customTime, Brush customTimeLineColor, DashStyleHelper customTimeLineType, int customTimeLineThickness)
        {
            return indicator.CyvaLio(Input, emaPeriod, emaLineColor, emaLineType, enableEMA, tickCounterXOffset, tickCounterYOffset, tickCounterFontSize, tickCounterFontColor, enableTickCounter, showATR, aTRPeriod, aTRInTicks, showBarInterval, showDataLag, dataLagFontSize, dataLagFontBold, dataLagWarningThreshold, dataLagAlertThreshold, dataLagWarningColor, dataLagAlertColor, selectedTypes, showDrawingToolsMenu, showZENVERELChannel, showZENVERELRange, showZENVERELMeasuredMove, showZENVERELKeyLevel, showZENVERELTrendLine, showMidaTec, showZENVERELArrowDown, showZENVERELRuler, showBidAskLines, bidLineColor, askLineColor, lineThickness, lineWidth, enableSessionBackground, startSession, endSession, sessionBackgroundColor, offSessionBackgroundColor, aTRFontSize, aTRFontBold, enableMouseWheelZoom, enableRightClickPanning, enableBarSizeDisplay, barSizeXOffset, barSizeYOffset, barSizeFontSize, barSizeFontColor, enablePrevBarSizeDisplay, prevBarSizeXOffset, prevBarSizeYOffset, prevBarSizeFontSize, prevBarSizeFontColor, enableTargetLines, target1Ticks, target2Ticks, targetLineLength, targetLineType, targetLineThickness, longTargetColor, shortTargetColor, showLannoZa, showAlertPopup, sendEmailOnAlarm, shareServiceName, recipientEmail, enableMarketOpenLine, marketOpenTime, marketOpenLineColor, marketOpenLineType, marketOpenLineThickness, enableCustomTimePositionLine, customTime, customTimeLineColor, customTimeLineType, customTimeLineThickness);
        }

        /// <summary>
        /// Overload with an explicit input series. It passes that series through instead of the
        /// column's Input.
        /// </summary>
        public Indicators.SYRORIO.CyvaLio CyvaLio(ISeries<double> input, int emaPeriod, Brush emaLineColor, DashStyleHelper emaLineType, bool enableEMA, int tickCounterXOffset, int tickCounterYOffset, int tickCounterFontSize, Brush tickCounterFontColor, bool enableTickCounter, bool showATR, int aTRPeriod, bool aTRInTicks, bool showBarInterval, bool showDataLag, int dataLagFontSize, bool dataLagFontBold, double dataLagWarningThreshold, double dataLagAlertThreshold, Brush dataLagWarningColor, Brush dataLagAlertColor, XElement selectedTypes, bool showDrawingToolsMenu, bool showZENVERELChannel, bool showZENVERELRange, bool showZENVERELMeasuredMove, bool showZENVERELKeyLevel, bool showZENVERELTrendLine, bool showMidaTec, bool showZENVERELArrowDown, bool showZENVERELRuler, bool showBidAskLines, Brush bidLineColor, Brush askLineColor, int lineThickness, int lineWidth, bool enableSessionBackground, TimeSpan startSession, TimeSpan endSession, Brush sessionBackgroundColor, Brush offSessionBackgroundColor, int aTRFontSize, bool aTRFontBold, bool enableMouseWheelZoom, bool enableRightClickPanning, bool enableBarSizeDisplay, int barSizeXOffset, int barSizeYOffset, int barSizeFontSize, Brush barSizeFontColor, bool enablePrevBarSizeDisplay, int prevBarSizeXOffset, int prevBarSizeYOffset, int prevBarSizeFontSize, Brush prevBarSizeFontColor, bool enableTargetLines, int target1Ticks, int target2Ticks, int targetLineLength, DashStyleHelper targetLineType, int targetLineThickness, Brush longTargetColor, Brush shortTargetColor, bool showLannoZa, bool showAlertPopup, bool sendEmailOnAlarm, string shareServiceName, string recipientEmail, bool enableMarketOpenLine, TimeSpan marketOpenTime, Brush marketOpenLineColor, DashStyleHelper marketOpenLineType, int marketOpenLineThickness, bool enableCustomTimePositionLine, TimeSpan customTime, Brush customTimeLineColor, DashStyleHelper customTimeLineType, int customTimeLineThickness)
        {
            return indicator.CyvaLio(input, emaPeriod, emaLineColor, emaLineType, enableEMA, tickCounterXOffset, tickCounterYOffset, tickCounterFontSize, tickCounterFontColor, enableTickCounter, showATR, aTRPeriod, aTRInTicks, showBarInterval, showDataLag, dataLagFontSize, dataLagFontBold, dataLagWarningThreshold, dataLagAlertThreshold, dataLagWarningColor, dataLagAlertColor, selectedTypes, showDrawingToolsMenu, showZENVERELChannel, showZENVERELRange, showZENVERELMeasuredMove, showZENVERELKeyLevel, showZENVERELTrendLine, showMidaTec, showZENVERELArrowDown, showZENVERELRuler, showBidAskLines, bidLineColor, askLineColor, lineThickness, lineWidth, enableSessionBackground, startSession, endSession, sessionBackgroundColor, offSessionBackgroundColor, aTRFontSize, aTRFontBold, enableMouseWheelZoom, enableRightClickPanning, enableBarSizeDisplay, barSizeXOffset, barSizeYOffset, barSizeFontSize, barSizeFontColor, enablePrevBarSizeDisplay, prevBarSizeXOffset, prevBarSizeYOffset, prevBarSizeFontSize, prevBarSizeFontColor, enableTargetLines, target1Ticks, target2Ticks, targetLineLength, targetLineType, targetLineThickness, longTargetColor, shortTargetColor, showLannoZa, showAlertPopup, sendEmailOnAlarm, shareServiceName, recipientEmail, enableMarketOpenLine, marketOpenTime, marketOpenLineColor, marketOpenLineType, marketOpenLineThickness, enableCustomTimePositionLine, customTime, customTimeLineColor, customTimeLineType, customTimeLineThickness);
        }
    }
}

namespace NinjaTrader.NinjaScript.Strategies
{
    public partial class Strategy : NinjaTrader.Gui.NinjaScript.StrategyRenderBase
    {
        /// <summary>
        /// Strategies forward to their indicator member in the same way, so the cache lookup uses
        /// the strategy's Input.
        /// </summary>
        public Indicators.SYRORIO.CyvaLio CyvaLio(int emaPeriod, Brush emaLineColor, DashStyleHelper emaLineType, bool enableEMA, int tickCounterXOffset, int tickCounterYOffset, int tickCounterFontSize, Brush tickCounterFontColor, bool enableTickCounter, bool showATR, int aTRPeriod, bool aTRInTicks, bool showBarInterval, bool showDataLag, int dataLagFontSize, bool dataLagFontBold, double dataLagWarningThreshold, double dataLagAlertThreshold, Brush dataLagWarningColor, Brush dataLagAlertColor, XElement selectedTypes, bool showDrawingToolsMenu, bool showZENVERELChannel, bool showZENVERELRange, bool showZENVERELMeasuredMove, bool showZENVERELKeyLevel, bool showZENVERELTrendLine, bool showMidaTec, bool showZENVERELArrowDown, bool showZENVERELRuler, bool showBidAskLines, Brush bidLineColor, Brush askLineColor, int lineThickness, int lineWidth, bool enableSessionBackground, TimeSpan startSession, TimeSpan endSession, Brush sessionBackgroundColor, Brush offSessionBackgroundColor, int aTRFontSize, bool aTRFontBold, bool enableMouseWheelZoom, bool enableRightClickPanning, bool enableBarSizeDisplay, int barSizeXOffset, int barSizeYOffset, int barSizeFontSize, Brush barSizeFontColor, bool enablePrevBarSizeDisplay, int prevBarSizeXOffset, int prevBarSizeYOffset, int prevBarSizeFontSize, Brush prevBarSizeFontColor, bool enableTargetLines, int target1Ticks, int target2Ticks, int targetLineLength, DashStyleHelper targetLineType, int targetLineThickness, Brush longTargetColor, Brush shortTargetColor, bool showLannoZa, bool showAlertPopup, bool sendEmailOnAlarm, string shareServiceName, string recipientEmail, bool enableMarketOpenLine, TimeSpan marketOpenTime, Brush marketOpenLineColor, DashStyleHelper marketOpenLineType, int marketOpenLineThickness, bool enableCustomTimePositionLine, TimeSpan customTime, Brush customTimeLineColor, DashStyleHelper customTimeLineType, int customTimeLineThickness)
        {
            return indicator.CyvaLio(Input, emaPeriod, emaLineColor, emaLineType, enableEMA, tickCounterXOffset, tickCounterYOffset, tickCounterFontSize, tickCounterFontColor, enableTickCounter, showATR, aTRPeriod, aTRInTicks, showBarInterval, showDataLag, dataLagFontSize, dataLagFontBold, dataLagWarningThreshold, dataLagAlertThreshold, dataLagWarningColor, dataLagAlertColor, selectedTypes, showDrawingToolsMenu, showZENVERELChannel, showZENVERELRange, showZENVERELMeasuredMove, showZENVERELKeyLevel, showZENVERELTrendLine, showMidaTec, showZENVERELArrowDown, showZENVERELRuler, showBidAskLines, bidLineColor, askLineColor, lineThickness, lineWidth, enableSessionBackground, startSession, endSession, sessionBackgroundColor, offSessionBackgroundColor, aTRFontSize, aTRFontBold, enableMouseWheelZoom, enableRightClickPanning, enableBarSizeDisplay, barSizeXOffset, barSizeYOffset, barSizeFontSize, barSizeFontColor, enablePrevBarSizeDisplay, prevBarSizeXOffset, prevBarSizeYOffset, prevBarSizeFontSize, prevBarSizeFontColor, enableTargetLines, target1Ticks, target2Ticks, targetLineLength, targetLineType, targetLineThickness, longTargetColor, shortTargetColor, showLannoZa, showAlertPopup, sendEmailOnAlarm, shareServiceName, recipientEmail, enableMarketOpenLine, marketOpenTime, marketOpenLineColor, marketOpenLineType, marketOpenLineThickness, enableCustomTimePositionLine, customTime, customTimeLineColor, customTimeLineType, customTimeLineThickness);
        }

        /// <summary>
        /// Explicit-input version for strategies. It forwards every argument unchanged to the
        /// indicator factory above.
        /// </summary>
        public Indicators.SYRORIO.CyvaLio CyvaLio(ISeries<double> input, int emaPeriod, Brush emaLineColor, DashStyleHelper emaLineType, bool enableEMA, int tickCounterXOffset, int tickCounterYOffset, int tickCounterFontSize, Brush tickCounterFontColor, bool enableTickCounter, bool showATR, int aTRPeriod, bool aTRInTicks, bool showBarInterval, bool showDataLag, int dataLagFontSize, bool dataLagFontBold, double dataLagWarningThreshold, double dataLagAlertThreshold, Brush dataLagWarningColor, Brush dataLagAlertColor, XElement selectedTypes, bool showDrawingToolsMenu, bool showZENVERELChannel, bool showZENVERELRange, bool showZENVERELMeasuredMove, bool showZENVERELKeyLevel, bool showZENVERELTrendLine, bool showMidaTec, bool showZENVERELArrowDown, bool showZENVERELRuler, bool showBidAskLines, Brush bidLineColor, Brush askLineColor, int lineThickness, int lineWidth, bool enableSessionBackground, TimeSpan startSession, TimeSpan endSession, Brush sessionBackgroundColor, Brush offSessionBackgroundColor, int aTRFontSize, bool aTRFontBold, bool enableMouseWheelZoom, bool enableRightClickPanning, bool enableBarSizeDisplay, int barSizeXOffset, int barSizeYOffset, int barSizeFontSize, Brush barSizeFontColor, bool enablePrevBarSizeDisplay, int prevBarSizeXOffset, int prevBarSizeYOffset, int prevBarSizeFontSize, Brush prevBarSizeFontColor, bool enableTargetLines, int target1Ticks, int target2Ticks, int targetLineLength, DashStyleHelper targetLineType, int targetLineThickness, Brush longTargetColor, Brush shortTargetColor, bool showLannoZa, bool showAlertPopup, bool sendEmailOnAlarm, string shareServiceName, string recipientEmail, bool enableMarketOpenLine, TimeSpan marketOpenTime, Brush marketOpenLineColor, DashStyleHelper marketOpenLineType, int marketOpenLineThickness, bool enableCustomTimePositionLine, TimeSpan customTime, Brush customTimeLineColor, DashStyleHelper customTimeLineType, int customTimeLineThickness)
        {
            return indicator.CyvaLio(input, emaPeriod, emaLineColor, emaLineType, enableEMA, tickCounterXOffset, tickCounterYOffset, tickCounterFontSize, tickCounterFontColor, enableTickCounter, showATR, aTRPeriod, aTRInTicks, showBarInterval, showDataLag, dataLagFontSize, dataLagFontBold, dataLagWarningThreshold, dataLagAlertThreshold, dataLagWarningColor, dataLagAlertColor, selectedTypes, showDrawingToolsMenu, showZENVERELChannel, showZENVERELRange, showZENVERELMeasuredMove, showZENVERELKeyLevel, showZENVERELTrendLine, showMidaTec, showZENVERELArrowDown, showZENVERELRuler, showBidAskLines, bidLineColor, askLineColor, lineThickness, lineWidth, enableSessionBackground, startSession, endSession, sessionBackgroundColor, offSessionBackgroundColor, aTRFontSize, aTRFontBold, enableMouseWheelZoom, enableRightClickPanning, enableBarSizeDisplay, barSizeXOffset, barSizeYOffset, barSizeFontSize, barSizeFontColor, enablePrevBarSizeDisplay, prevBarSizeXOffset, prevBarSizeYOffset, prevBarSizeFontSize, prevBarSizeFontColor, enableTargetLines, target1Ticks, target2Ticks, targetLineLength, targetLineType, targetLineThickness, longTargetColor, shortTargetColor, showLannoZa, showAlertPopup, sendEmailOnAlarm, shareServiceName, recipientEmail, enableMarketOpenLine, marketOpenTime, marketOpenLineColor, marketOpenLineType, marketOpenLineThickness, enableCustomTimePositionLine, customTime, customTimeLineColor, customTimeLineType, customTimeLineThickness);
        }
    }
}

#endregion
