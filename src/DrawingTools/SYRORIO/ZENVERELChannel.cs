/*
 * Draws and edits a trend channel on a chart: a trend line set by two anchors, a parallel line
 * offset by a third anchor, a filled area between them, and price-level lines placed as
 * percentages of that offset, including a 50% midline. Only TrendStartAnchor, TrendEndAnchor and
 * ParallelStartAnchor hold stored positions. The parallel end, both midpoints and both edge points
 * are recomputed in pixels by GetSelectionPoints and OnRender into fields that GetCursor and
 * OnMouseDown then hit-test against. Mouse handling is a state machine over DrawingState:
 * OnMouseDown chooses whether to build, edit a handle or move, OnMouseMove reshapes the anchors,
 * and OnMouseUp returns to Normal. OnRender also hooks a Show Midline item into the chart's
 * context menu on the first render, and ApplyTemplate copies appearance settings from XML
 * templates found under the user data folder.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using System.Xml.Serialization;
using NinjaTrader.Core;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.NinjaScript;
using Path = System.IO.Path;
using Rectangle = System.Windows.Shapes.Rectangle;
using Shapes = System.Windows.Shapes;
using MediaPath = System.Windows.Shapes.Path;
using PathGeometry = SharpDX.Direct2D1.PathGeometry;
#endregion

//This namespace holds Drawing tools in this folder and is required. Do not change it. 
namespace NinjaTrader.NinjaScript.DrawingTools.SYRORIO
{
    /// <summary>
    /// This is our custom Trend Channel tool.
    /// It allows the user to update the midpoint and behavior of the trend channel.
    /// </summary>
    public class ZENVERELChannel : PriceLevelContainer
    {
        /// <summary>
        /// Holds the fill colour with FillOpacity applied, together with its device resource.
        /// Setting its Brush to null is the signal for OnRender to rebuild it on the next frame.
        /// </summary>
        private readonly DeviceBrush fillDeviceBrush = new DeviceBrush();
        /// <summary>
        /// Chart control whose ContextMenuOpening and ContextMenuClosing events this tool is
        /// subscribed to. OnRender treats null as "menu not set up yet" and calls
        /// SetupMenuControls.
        /// </summary>
        private ChartControl chartCtrl;
        /// <summary>
        /// Menu item that ChartControl_ContextMenuOpening inserts while the tool is selected and
        /// ChartControl_ContextMenuClosing removes again.
        /// </summary>
        private MenuItem midlineMenuOption;
        /// <summary>
        /// Separator inserted directly below the midline item and removed with it.
        /// </summary>
        private Separator menuDivider;

        /// <summary>
        /// Builds a fresh 16x16 icon on every read: a path geometry filled with the theme's
        /// FontActionBrush, or CornflowerBlue when that resource is not a Brush.
        /// </summary>
        public override object Icon
        {
            get
            {
                Grid container = new Grid { Height = 16, Width = 16 };
                MediaPath svg = new MediaPath();
                svg.Fill = Application.Current.FindResource("FontActionBrush") as Brush ?? Brushes.CornflowerBlue;
                svg.Data = Geometry.Parse("M11 0 l1 1 l0 1 l-10 10 l-1 -1 l0 -1 l10 -10 Z M14 4 l1 1 l0 1 l-10 10 l-1 -1 l0 -1 l10 -10 Z");
                container.Children.Add(svg);
                return container;
            }
        }

        /// <summary>
        /// Last chart control passed to OnRender, kept so ApplyTemplate, ResetActiveState and
        /// OnMouseUp can invalidate the chart. It stays null until the tool has rendered once, and
        /// those calls then skip the repaint.
        /// </summary>
        private ChartControl chartControl;
        /// <summary>
        /// Set by ApplyTemplate so the next OnRender rebuilds the fill device brush even when one
        /// already exists; OnRender clears it after rebuilding.
        /// </summary>
        private bool needsRender;

        // Public fill properties
        private int fillOpacity;
        /// <summary>
        /// Frozen brush behind FillBrush; it is not XML-serialized directly, FillBrushSerialize
        /// carries it.
        /// </summary>
        private Brush fillBrush;

        /// <summary>
        /// Hit radius in pixels, used as a square half-width by PointsAreNear and also passed to
        /// GetClosestAnchor and MathHelper.IsPointAlongVector, so every handle and line shares the
        /// same tolerance.
        /// </summary>
        private const double pointProximity = 15;

        // Edit delineation
        private ChartAnchor activeEditPoint;

        // Channel area
        private PathGeometry channelAreaShape;
        /// <summary>
        /// Corner points of the filled channel polygon, rebuilt on every render once the parallel
        /// line is drawn.
        /// </summary>
        private SharpDX.Vector2[] channelAreaPoints;

        /// <summary>
        /// Build-phase flag: false while the trend line is being placed, true after its second
        /// click while the user positions the parallel line. OnMouseMove moves the parallel start
        /// only while it is true, and OnRender draws the parallel line and fill during building
        /// only while it is true.
        /// </summary>
        private bool isAdjustingParallelLeg;

        // Derived selection points
        private System.Windows.Point parallelEndPt;
        /// <summary>
        /// Pixel midpoint of the trend line; parallelMidPt is the midpoint of the parallel line.
        /// Both are refreshed only in GetSelectionPoints, so hit tests use the values from the last
        /// selection-point pass.
        /// </summary>
        private System.Windows.Point trendMidPt;
        private System.Windows.Point parallelMidPt;
        /// <summary>
        /// Midpoint between trend start and parallel start (left edge) and between trend end and
        /// parallel end (right edge). Dragging them moves one end of the channel along the line
        /// joining the two edge points.
        /// </summary>
        private System.Windows.Point leftEdgePt;
        private System.Windows.Point rightEdgePt;

        // Points captured when an edit starts
        private System.Windows.Point tempPt1;
        /// <summary>
        /// The meaning of tempPt1 to tempPt4 depends on which derived handle OnMouseDown grabbed.
        /// OnMouseMove offsets them by the projected mouse movement, so each drag is computed from
        /// the shape at mouse-down and not from the shape of the previous frame.
        /// </summary>
        private System.Windows.Point tempPt2;
        private System.Windows.Point tempPt3;
        private System.Windows.Point tempPt4;

        // region Appearance

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "NinjaScriptDrawingToolShapesAreaBrush", GroupName = "NinjaScriptGeneral", Order = 1)]
        public Brush FillBrush
        {
            get { return fillBrush; }
            set
            {
                // The brush is frozen so it can be shared across threads; a null value fails here.
                // The device brush is cleared so the next render rebuilds it in the new colour.
                fillBrush = value.ToFrozenBrush();
                fillDeviceBrush.Brush = null;
            }
        }

        /// <summary>
        /// Serialized form of FillBrush, because the Brush property itself is XmlIgnore. The setter
        /// goes through FillBrush, so loading a saved tool also clears the cached device brush.
        /// </summary>
        [Browsable(false)]
        public string FillBrushSerialize
        {
            get { return Serialize.BrushToString(FillBrush); }
            set { FillBrush = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// The Range attribute limits input in the property grid; the setter clamps as well, for
        /// values set from code or templates.
        /// </summary>
        [Range(0, 100)]
        [Display(ResourceType = typeof(Custom.Resource), Name = "NinjaScriptDrawingToolAreaOpacity", GroupName = "NinjaScriptGeneral", Order = 2)]
        public int FillOpacity
        {
            get { return fillOpacity; }
            set
            {
                // Clamps to 0..100, for example 150 becomes 100 and -5 becomes 0.
                int value2 = Math.Max(0, Math.Min(100, value));
                // The device brush is discarded only when the clamped value really changes, so
                // reassigning the same opacity does not force a rebuild.
                if (value2 != fillOpacity)
                {
                    fillOpacity = value2;
                    fillDeviceBrush.Brush = null;
                }
            }
        }

        /// <summary>
        /// Only the three placed anchors are listed, so moving, min/max and visibility logic never
        /// touch the derived anchors, whose prices are never set.
        /// </summary>
        public override IEnumerable<ChartAnchor> Anchors
        {
            get { return new[] { TrendStartAnchor, TrendEndAnchor, ParallelStartAnchor }; }
        }

        /// <summary>
        /// Drives the IsVisible flag of the 50% price level, which OnRender reapplies every frame.
        /// It is also toggled from the context menu.
        /// </summary>
        [Display(Name = "Show Midline", GroupName = "Lines")]
        public bool ShowMidline { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "NinjaScriptDrawingToolTrendChannelTrendStroke", GroupName = "NinjaScriptLines", Order = 1)]
        public Stroke Stroke { get; set; }

        [Display(Order = 0)]
        [ExcludeFromTemplate]
        public ChartAnchor TrendStartAnchor { get; set; }

        /// <summary>
        /// The middle, left, right and parallel-end anchors are not positions in their own right.
        /// Their IsEditing flag only marks which derived handle OnMouseMove is dragging.
        /// </summary>
        [Display(Order = 5)]
        [ExcludeFromTemplate]
        public ChartAnchor TrendMiddleAnchor { get; set; }

        [Display(Order = 10)]
        [ExcludeFromTemplate]
        public ChartAnchor TrendEndAnchor { get; set; }

        [Display(Order = 15)]
        [ExcludeFromTemplate]
        public ChartAnchor LeftAnchor { get; set; }

        [Display(Order = 20)]
        [ExcludeFromTemplate]
        public ChartAnchor ParallelStartAnchor { get; set; }

        [Display(Order = 25)]
        [ExcludeFromTemplate]
        public ChartAnchor ParallelMiddleAnchor { get; set; }

        [Display(Order = 30)]
        [ExcludeFromTemplate]
        public ChartAnchor ParallelEndAnchor { get; set; }

        [Display(Order = 35)]
        [ExcludeFromTemplate]
        public ChartAnchor RightAnchor { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "NinjaScriptDrawingToolTrendChannelParallelStroke", GroupName = "NinjaScriptLines", Order = 2)]
        public Stroke ParallelStroke { get; set; }

        /// <summary>
        /// Alerts are offered per price level, see GetAlertConditionItems and IsAlertConditionTrue.
        /// </summary>
        public override bool SupportsAlerts
        {
            get { return true; }
        }

        /// <summary>
        /// Beyond what base.CopyTo copies, the private build-phase flag is carried over, so a copy
        /// made mid-build continues in the same phase.
        /// </summary>
        public override void CopyTo(NinjaScript ninjaScript)
        {
            base.CopyTo(ninjaScript);
            ZENVERELChannel channel = ninjaScript as ZENVERELChannel;
            if (channel != null)
                channel.isAdjustingParallelLeg = isAdjustingParallelLeg;
        }

        /// <summary>
        /// True from the first build click until the tool is deselected or terminated; the mouse
        /// handlers and ResetActiveState keep it in step with IsSelected.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool IsToolActive { get; private set; }

        /// <summary>
        /// Template names without the type prefix, as listed by LoadAvailableTemplates, indexed by
        /// ApplyTemplate.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public List<string> AvailableTemplates { get; set; }

        /// <summary>
        /// Index into AvailableTemplates of the last applied template, or -1 when none are listed.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public int CurrentTemplateIndex { get; set; }

        /// <summary>
        /// Releases the fill device resource and the cached channel geometry, and detaches from the
        /// chart's context menu events.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Clearing the render target makes the device brush release its device-side resource.
            if (fillDeviceBrush != null)
                fillDeviceBrush.RenderTarget = null;

            if (channelAreaShape != null)
                channelAreaShape.Dispose();

            // Unsubscribing here stops the chart control from raising menu events into a disposed
            // tool.
            if (chartCtrl != null)
            {
                chartCtrl.ContextMenuOpening -= ChartControl_ContextMenuOpening;
                chartCtrl.ContextMenuClosing -= ChartControl_ContextMenuClosing;
                chartCtrl = null;
            }
        }

        /// <summary>
        /// SetDefaults builds the anchors and default appearance, Active reloads the template list,
        /// and Terminated disposes and removes the menu items.
        /// </summary>
        protected override void OnStateChange()
        {
            if (State == State.SetDefaults)
            {
                Description = "Trend Channel";
                Name = "ZENVERELChannel";
                DisplayOnChartsMenus = true;
                // The tool starts in Building so the first click places the trend start instead of
                // selecting.
                DrawingState = DrawingState.Building;

                // While building, IsEditing true means "not placed yet"; OnMouseDown clears the
                // flags in order: trend start, trend end, then the parallel start through
                // AlignParallelAnchor.
                TrendStartAnchor = new ChartAnchor
                {
                    IsEditing = true,
                    DrawingTool = this,
                    IsBrowsable = true,
                    DisplayName = Custom.Resource.NinjaScriptDrawingToolTrendChannelStart1AnchorDisplayName
                };
                TrendEndAnchor = new ChartAnchor
                {
                    IsEditing = true,
                    DrawingTool = this,
                    IsBrowsable = true,
                    DisplayName = Custom.Resource.NinjaScriptDrawingToolTrendChannelEnd1AnchorDisplayName
                };
                // The parallel start gets a placeholder time until AlignParallelAnchor copies the
                // trend start's time or slot into it after the trend line is placed.
                ParallelStartAnchor = new ChartAnchor
                {
                    IsEditing = true,
                    DrawingTool = this,
                    IsBrowsable = true,
                    DisplayName = Custom.Resource.NinjaScriptDrawingToolTrendChannelStart2AnchorDisplayName,
                    Time = DateTime.MinValue
                };

                // Anchors derived from the three main anchors
                ParallelEndAnchor = new ChartAnchor { IsEditing = false, DrawingTool = this, IsBrowsable = false };
                // Derived anchors are never editing at rest and are hidden from the property grid
                // with IsBrowsable false.
                TrendMiddleAnchor = new ChartAnchor { IsEditing = false, DrawingTool = this, IsBrowsable = false };
                ParallelMiddleAnchor = new ChartAnchor { IsEditing = false, DrawingTool = this, IsBrowsable = false };
                LeftAnchor = new ChartAnchor { IsEditing = false, DrawingTool = this, IsBrowsable = false };
                RightAnchor = new ChartAnchor { IsEditing = false, DrawingTool = this, IsBrowsable = false };

                ParallelStroke = new Stroke(Brushes.CornflowerBlue, 2f);
                Stroke = new Stroke(Brushes.CornflowerBlue, 2f);
                FillBrush = Brushes.CornflowerBlue;
                FillOpacity = 10;
                ShowMidline = true;

                // The list must exist before LoadAvailableTemplates runs, because that method
                // clears it first.
                AvailableTemplates = new List<string>();
                CurrentTemplateIndex = -1;
                LoadAvailableTemplates();
                IsToolActive = false;
            }
            else if (State == State.Active)
            {
                // Templates are read again at Active so files saved after defaults were set are
                // picked up.
                IsToolActive = true;
                LoadAvailableTemplates();
            }
            else if (State == State.Terminated)
            {
                // Marks the tool inactive, releases resources and removes any menu items it added.
                IsToolActive = false;
                Dispose();
                CleanupMenuControls();
            }
        }

        /// <summary>
        /// Scans &lt;user data dir&gt;/templates/DrawingTool/&lt;type name&gt; for .xml files. A
        /// file counts when its name starts with the type name plus a dot, or when its text
        /// contains the full type name.
        /// </summary>
        private void LoadAvailableTemplates()
        {
            AvailableTemplates.Clear();
            string templateFolder = Path.Combine(Core.Globals.UserDataDir, "templates", "DrawingTool", GetType().Name);

            try
            {
                if (Directory.Exists(templateFolder))
                {
                    foreach (string file in Directory.GetFiles(templateFolder, "*.xml"))
                    {
                        if (Path.GetFileName(file).StartsWith(GetType().Name + ".") || IsZENVERELChannelTemplate(file))
                        {
                            // The type prefix is stripped from the shown name, for example
                            // "ZENVERELChannel.Wide.xml" lists as "Wide" and "Default.xml" lists
                            // as "Default".
                            string templateName = Path.GetFileNameWithoutExtension(file).Replace(GetType().Name + ".", "");
                            AvailableTemplates.Add(templateName);
                        }
                    }
                }

                // The first template becomes current whenever any were found; it is not applied
                // here.
                if (AvailableTemplates.Count > 0)
                    CurrentTemplateIndex = 0;
                else
                    CurrentTemplateIndex = -1;
            }
            catch (Exception)
            {
                // Any I/O failure leaves the index at -1, while names added before the failure
                // remain in the list.
                CurrentTemplateIndex = -1;
            }
        }

        /// <summary>
        /// Public hook that deselects the tool, returns it to Normal and repaints when a chart
        /// control is known.
        /// </summary>
        public void ResetActiveState()
        {
            IsToolActive = false;
            IsSelected = false;
            DrawingState = DrawingState.Normal;

            if (chartControl != null)
                chartControl.InvalidateVisual();
        }

        private bool IsZENVERELChannelTemplate(string filePath)
        {
            try
            {
                // Plain substring test over the whole file text; a file that cannot be read counts
                // as not matching.
                return File.ReadAllText(filePath).Contains(GetType().FullName);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies only appearance settings (fill, opacity, midline flag and both strokes) from a
        /// template file; anchors and price levels stay as they are.
        /// </summary>
        public void ApplyTemplate(int index)
        {
            // An out-of-range index returns without changing CurrentTemplateIndex.
            if (index < 0 || index >= AvailableTemplates.Count || AvailableTemplates.Count == 0)
                return;

            CurrentTemplateIndex = index;
            string templateName = AvailableTemplates[index];
            // The file is looked up as the listed name plus ".xml" inside the same template
            // folder.
            string templatePath = Path.Combine(Core.Globals.UserDataDir, "templates", "DrawingTool", GetType().Name, templateName + ".xml");

            if (!File.Exists(templatePath))
                return;

            try
            {
                // The template root must contain a child element named after the type; that
                // element alone is deserialized as a whole tool instance.
                XElement toolElement = XDocument.Parse(File.ReadAllText(templatePath)).Root.Element(GetType().Name);
                if (toolElement == null)
                    return;

                XmlSerializer serializer = new XmlSerializer(GetType());
                using (StringReader reader = new StringReader(toolElement.ToString()))
                {
                    ZENVERELChannel template = (ZENVERELChannel)serializer.Deserialize(reader);
                    if (template != null)
                    {
                        FillBrush = template.FillBrush;
                        FillOpacity = template.FillOpacity;
                        ShowMidline = template.ShowMidline;
                        // Each stroke is rebuilt from the template's brush, dash style and width
                        // so this tool does not share the deserialized instance; a missing stroke
                        // keeps the current one.
                        Stroke = template.Stroke != null ? new Stroke(template.Stroke.Brush, template.Stroke.DashStyleHelper, template.Stroke.Width) : Stroke;
                        ParallelStroke = template.ParallelStroke != null ? new Stroke(template.ParallelStroke.Brush, template.ParallelStroke.DashStyleHelper, template.ParallelStroke.Width) : ParallelStroke;

                        // Apart from ForceRefresh, the new appearance only reaches an
                        // already-rendered chart through the repaint steps that follow.
                        ForceRefresh();

                        if (chartControl != null)
                        {
                            // Toggle selection so the chart repaints with the new appearance
                            bool wasSelected = IsSelected;
                            IsSelected = false;
                            chartControl.InvalidateVisual();
                            IsSelected = wasSelected;
                            chartControl.InvalidateVisual();
                            // Forces OnRender to rebuild the fill device brush even if FillBrush's
                            // setter already cleared it.
                            needsRender = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse, I/O and serializer errors are printed to the output window, not rethrown,
                // and any settings already copied stay applied.
                Print("ZENVERELChannel ApplyTemplate: " + ex.Message);
                if (ex.InnerException != null)
                    Print("ZENVERELChannel ApplyTemplate: Inner exception: " + ex.InnerException.Message);
            }
        }

        /// <summary>
        /// Yields one alert condition per price level, named after it and carrying the level in Tag
        /// for IsAlertConditionTrue; with no levels it yields nothing.
        /// </summary>
        public override IEnumerable<AlertConditionItem> GetAlertConditionItems()
        {
            if (PriceLevels != null && PriceLevels.Count > 0)
            {
                foreach (PriceLevel pl in PriceLevels)
                {
                    AlertConditionItem item = new AlertConditionItem();
                    item.Name = pl.Name;
                    item.ShouldOnlyDisplayName = true;
                    item.Tag = pl; // Store the PriceLevel directly in the Tag
                    yield return item;
                }
            }
        }

        // Sensitivity region
        private bool PointsAreNear(System.Windows.Point a, System.Windows.Point b, double sensitivity)
        {
            // Square hit box with strict bounds: with sensitivity 15, a=(100,50) and b=(110,60)
            // are near, but b=(115,50) is not, because 15 is not less than 15.
            return (Math.Abs(a.X - b.X) < sensitivity) && (Math.Abs(a.Y - b.Y) < sensitivity);
        }

        // Displays the cursor based on the mouse position and active anchors
        public override Cursor GetCursor(ChartControl cc, ChartPanel cp, ChartScale cs, System.Windows.Point point)
        {
            // Besides choosing the cursor, OnMouseDown uses a non-null result as its "mouse is
            // over the tool" test before starting a move.
            Cursor cursor = null;

            switch (DrawingState)
            {
                // Building always shows the pen, whatever lies under the mouse.
                case DrawingState.Building:
                    cursor = Cursors.Pen;
                    break;

                case DrawingState.Moving:
                    cursor = IsLocked ? Cursors.No : Cursors.SizeAll;
                    break;

                case DrawingState.Editing:
                    // In Editing without a grabbed handle the cursor falls back to the chart
                    // default.
                    if (activeEditPoint == null)
                        return null;

                    // Locked tools show No. Otherwise the trend ends get diagonal cursors, the
                    // midpoints vertical, the edge points horizontal, and the remaining handles
                    // (parallel start and end) ScrollAll.
                    cursor = IsLocked ? Cursors.No
                        : activeEditPoint == TrendStartAnchor ? Cursors.SizeNESW
                        : activeEditPoint == TrendEndAnchor ? Cursors.SizeNWSE
                        : (activeEditPoint == TrendMiddleAnchor || activeEditPoint == ParallelMiddleAnchor) ? Cursors.SizeNS
                        : (activeEditPoint == LeftAnchor || activeEditPoint == RightAnchor) ? Cursors.ScrollWE
                        : Cursors.ScrollAll;
                    break;

                default:
                    // Checks run in the same order as OnMouseDown (stored anchors, parallel end,
                    // midpoints, edge points, then the lines), so the cursor shows what a click at
                    // this point would grab.
                    ChartAnchor closest = GetClosestAnchor(cc, cp, cs, pointProximity, point);
                    if (closest != null)
                    {
                        cursor = IsLocked ? Cursors.Arrow
                            : closest == TrendStartAnchor
                                ? Cursors.SizeNESW
                                : closest == TrendEndAnchor
                                    ? Cursors.SizeNWSE
                                    : Cursors.ScrollAll;
                    }
                    else if (PointsAreNear(point, parallelEndPt, pointProximity))
                    {
                        cursor = Cursors.ScrollAll;
                    }
                    else if (PointsAreNear(point, trendMidPt, pointProximity) || PointsAreNear(point, parallelMidPt, pointProximity))
                    {
                        cursor = Cursors.SizeNS;
                    }
                    else if (PointsAreNear(point, leftEdgePt, pointProximity) || PointsAreNear(point, rightEdgePt, pointProximity))
                    {
                        cursor = Cursors.ScrollWE;
                    }
                    else
                    {
                        // Last resort: the mouse is within tolerance of either the trend line or
                        // the parallel line, which counts as grabbing the whole tool.
                        System.Windows.Point startPt = TrendStartAnchor.GetPoint(cc, cp, cs);
                        System.Windows.Point pStartPt = ParallelStartAnchor.GetPoint(cc, cp, cs);
                        System.Windows.Point endPt = TrendEndAnchor.GetPoint(cc, cp, cs);
                        // The parallel end is recomputed from the trend vector here, not read from
                        // the cached field.
                        System.Windows.Point pEndPt = pStartPt + (endPt - startPt);

                        if (MathHelper.IsPointAlongVector(point, startPt, endPt - startPt, pointProximity)
                            || MathHelper.IsPointAlongVector(point, pStartPt, pEndPt - pStartPt, pointProximity))
                            cursor = IsLocked ? Cursors.Arrow : Cursors.SizeAll;
                    }
                    break;
            }
            return cursor;
        }
        // endregion

        // region Selection

        // Gets all the selection points that correspond to the Chart Anchors
        public override System.Windows.Point[] GetSelectionPoints(ChartControl cc, ChartScale cs)
        {
            // No handles are offered while building, so clicks keep placing anchors.
            if (DrawingState == DrawingState.Building)
                return new System.Windows.Point[] { };

            // The panel is taken from the scale's panel index, so points are measured in the panel
            // the scale belongs to.
            ChartPanel chartPanel = cc.ChartPanels[cs.PanelIndex];
            System.Windows.Point startPoint = TrendStartAnchor.GetPoint(cc, chartPanel, cs);
            System.Windows.Point endPoint = TrendEndAnchor.GetPoint(cc, chartPanel, cs);
            System.Windows.Point parallelStartPoint = ParallelStartAnchor.GetPoint(cc, chartPanel, cs);

            // Example: start (100,200), end (300,100), parallel start (100,260) give parallel end
            // (300,160), trend mid (200,150), parallel mid (200,210), left edge (100,230) and
            // right edge (300,130).
            parallelEndPt = parallelStartPoint + (endPoint - startPoint);
            trendMidPt = new System.Windows.Point((startPoint.X + endPoint.X) / 2, (startPoint.Y + endPoint.Y) / 2);
            parallelMidPt = new System.Windows.Point((parallelStartPoint.X + parallelEndPt.X) / 2, (parallelStartPoint.Y + parallelEndPt.Y) / 2);
            leftEdgePt = new System.Windows.Point((startPoint.X + parallelStartPoint.X) / 2, (startPoint.Y + parallelStartPoint.Y) / 2);
            rightEdgePt = new System.Windows.Point((endPoint.X + parallelEndPt.X) / 2, (endPoint.Y + parallelEndPt.Y) / 2);

            // Eight handles in order: trend start, trend mid, trend end, parallel start, parallel
            // mid, parallel end, left edge, right edge. The derived points are also cached for
            // GetCursor and OnMouseDown.
            return new[] { startPoint, trendMidPt, endPoint, parallelStartPoint, parallelMidPt, parallelEndPt, leftEdgePt, rightEdgePt };
        }

        public override bool IsAlertConditionTrue(AlertConditionItem conditionItem, Condition condition, ChartAlertValue[] values, ChartControl cc, ChartScale cs)
        {
            // Works in pixel space on the line of the alert's price level; conditionItem.Tag must
            // hold a PriceLevel, as GetAlertConditionItems provides.
            ChartPanel chartPanel = cc.ChartPanels[PanelIndex];

            // Get the points for the all the anchors
            System.Windows.Point startPoint = TrendStartAnchor.GetPoint(cc, chartPanel, cs);
            System.Windows.Point endPoint = TrendEndAnchor.GetPoint(cc, chartPanel, cs);
            // The level line starts Value percent of the way from trend start to parallel start,
            // so 0 lies on the trend line, 50 halfway and 100 on the parallel line, and it keeps
            // the trend line's slope.
            System.Windows.Vector deltaVectorTrendStartPoint = (conditionItem.Tag as PriceLevel).Value / 100 * (ParallelStartAnchor.GetPoint(cc, chartPanel, cs) - startPoint);
            System.Windows.Vector deltaVectorTrendEndPoint = endPoint - startPoint;
            System.Windows.Point parallelStartPoint = new System.Windows.Point(startPoint.X + deltaVectorTrendStartPoint.X, startPoint.Y + deltaVectorTrendStartPoint.Y);
            System.Windows.Point parallelEndPoint = new System.Windows.Point(parallelStartPoint.X + deltaVectorTrendEndPoint.X, parallelStartPoint.Y + deltaVectorTrendEndPoint.Y);

            // The first alert value supplies the time and price tested against the line.
            double alertXPixel = cc.GetXByTime(values[0].Time);
            double alertYPixel = cs.GetYByValue(values[0].Value);

            // The endpoints are ordered by X so the above/below classification does not depend on
            // which way the channel was drawn.
            System.Windows.Point alertStartPoint = parallelStartPoint.X <= parallelEndPoint.X ? parallelStartPoint : parallelEndPoint;
            System.Windows.Point alertEndPoint = parallelEndPoint.X >= parallelStartPoint.X ? parallelEndPoint : parallelStartPoint;

            // Quick check to ensure we are inside the time range of the parallel line
            // If not, we can return false immediately
            if (alertXPixel < alertStartPoint.X || alertXPixel > alertEndPoint.X)
                return false;

            // Get the point line location of the alert point
            MathHelper.PointLineLocation pointLineLocation = MathHelper.GetPointLineLocation(alertStartPoint, alertEndPoint, new System.Windows.Point(alertXPixel, alertYPixel));

            // LeftOrAbove maps to greater and RightOrBelow to less; any other condition falls
            // through to false.
            switch (condition)
            {
                case Condition.Greater:
                    return pointLineLocation == MathHelper.PointLineLocation.LeftOrAbove;

                case Condition.GreaterEqual:
                    return pointLineLocation == MathHelper.PointLineLocation.LeftOrAbove || pointLineLocation == MathHelper.PointLineLocation.DirectlyOnLine;

                case Condition.Less:
                    return pointLineLocation == MathHelper.PointLineLocation.RightOrBelow;

                case Condition.LessEqual:
                    return pointLineLocation == MathHelper.PointLineLocation.RightOrBelow || pointLineLocation == MathHelper.PointLineLocation.DirectlyOnLine;

                case Condition.Equals:
                    return pointLineLocation == MathHelper.PointLineLocation.DirectlyOnLine;

                case Condition.NotEqual:
                    return pointLineLocation != MathHelper.PointLineLocation.DirectlyOnLine;

                case Condition.CrossAbove:
                case Condition.CrossBelow:
                    // For crosses, each value is classified against the same line, and
                    // MathHelper.DidPredicateCross decides whether the classification changed
                    // across the value series.
                    Predicate<ChartAlertValue> pred = v =>
                    {
                        double valueXPixel = cc.GetXByTime(v.Time);
                        double valueYPixel = cs.GetYByValue(v.Value);

                        MathHelper.PointLineLocation loc = MathHelper.GetPointLineLocation(alertStartPoint, alertEndPoint, new System.Windows.Point(valueXPixel, valueYPixel));

                        return condition == Condition.CrossAbove ? loc == MathHelper.PointLineLocation.LeftOrAbove : loc == MathHelper.PointLineLocation.RightOrBelow;
                    };

                    return MathHelper.DidPredicateCross(values, pred);
            }

            // Conditions not handled above never fire.
            return false;
        }
        // endregion

        // region Visibility checks

        // Checks to see if the anchors are on screen
        public override bool IsVisibleOnChart(ChartControl cc, ChartScale cs, DateTime firstTimeOnChart, DateTime lastTimeOnChart)
        {
            // Check if either anchor is visible
            if (Anchors.Any(a => a.Time >= firstTimeOnChart && a.Time <= lastTimeOnChart))
                return true;

            // No stored anchor falls in the visible time range, so the tool can still be visible
            // only if its trend line spans the whole range.
            ChartPanel chartPanel = cc.ChartPanels[cs.PanelIndex];

            // Get the x-axis pixels for the anchor times
            System.Windows.Point startPoint = TrendStartAnchor.GetPoint(cc, chartPanel, cs);
            System.Windows.Point endPoint = TrendEndAnchor.GetPoint(cc, chartPanel, cs);
            System.Windows.Point parallelStartPoint = ParallelStartAnchor.GetPoint(cc, chartPanel, cs);
            System.Windows.Point parallelEndPoint = parallelStartPoint + (endPoint - startPoint);

            // Get the anchor times based on their location on the chart
            DateTime left = cc.GetTimeByX(Convert.ToInt32(startPoint.X));
            // The times are read back from the pixel X of the trend start and end, rounded to
            // whole pixels.
            DateTime right = cc.GetTimeByX(Convert.ToInt32(endPoint.X));

            // Check if the DateTime range falls within the time range of the anchors
            if (((left <= firstTimeOnChart) && (right >= lastTimeOnChart))
                || ((right <= firstTimeOnChart) && (left >= lastTimeOnChart)))
                return true;

            return false;
        }
        // endregion

        // region Min/Max

        // Calculate the minimum and maximum value visible on chart
        public override void OnCalculateMinMax()
        {
            // Sentinel extremes; when the tool is hidden or nothing is placed they stay as set and
            // the tool adds nothing to the price scale.
            MinValue = double.MaxValue;
            MaxValue = double.MinValue;

            // return early if Anchors are hidden or not set
            if (!IsVisible)
                return;

            // Min and max only count once any anchor has been placed, and while building only the
            // placed anchors count, so an unfinished tool does not stretch the price scale.
            if (Anchors.Any(a => !a.IsEditing))
            {
                foreach (ChartAnchor anchor in Anchors.Where(a => !a.IsEditing || DrawingState != DrawingState.Building))
                {
                    // Example: anchors at 101, 98 and 104 give MinValue 98 and MaxValue 104;
                    // derived prices are never included.
                    MinValue = Math.Min(anchor.Price, MinValue);
                    MaxValue = Math.Max(anchor.Price, MaxValue);
                }
            }
        }
        // endregion

        // region Editing methods

        private void SetEditMode(ChartAnchor anchor)
        {
            // Marks the grabbed handle as editing and switches to Editing, which OnMouseMove reads
            // to decide what to reshape.
            activeEditPoint = anchor;
            activeEditPoint.IsEditing = true;
            DrawingState = DrawingState.Editing;
        }

        /// <summary>
        /// Sets the ChartAnchor being edited based on location of mouse click.
        /// For Trend Channel, the edit states are:
        /// 0. Trend StartAnchor
        /// 1. Trend Middle
        /// 2. Trend EndAnchor
        /// 3. Parallel StartAnchor
        /// 4. Parallel Middle
        /// 5. Parallel EndAnchor
        /// 6. Left
        /// 7. Right
        /// </summary>
        public override void OnMouseDown(ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            // A build takes three clicks: trend start, trend end, then the parallel line. In
            // Normal or Moving, a click picks a handle to edit, starts a move, or deselects.
            switch (DrawingState)
            {
                case DrawingState.Building:
                    // Store tool has been active
                    IsToolActive = true;

                    // Trend StartAnchor
                    if (TrendStartAnchor.IsEditing)
                    {
                        // The first click puts both trend anchors on the click so the line starts
                        // at zero length, and OnMouseMove then drags the end.
                        dataPoint.CopyDataValues(TrendStartAnchor);
                        dataPoint.CopyDataValues(TrendEndAnchor);
                        TrendStartAnchor.IsEditing = false;
                    }
                    // Trend EndAnchor
                    else if (TrendEndAnchor.IsEditing)
                    {
                        // Shift on the second click levels the trend line at the start price.
                        if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                            dataPoint.Price = TrendStartAnchor.Price;

                        dataPoint.CopyDataValues(TrendEndAnchor);
                        TrendEndAnchor.IsEditing = false;
                    }

                    // After the second click AlignParallelAnchor runs with initialSet true, puts
                    // the parallel start on the trend start and marks it placed. On the third
                    // click it runs again with false and only clears IsEditing.
                    if (!TrendStartAnchor.IsEditing && !TrendEndAnchor.IsEditing)
                        AlignParallelAnchor(cc, ParallelStartAnchor.IsEditing);

                    // Trend line done: start adjusting the parallel line
                    if (!isAdjustingParallelLeg)
                    {
                        // First click: the trend end is still open, so the parallel start was not
                        // aligned yet and the build continues.
                        if (ParallelStartAnchor.IsEditing)
                            return;

                        // Second click: the trend line is complete, so the next moves position the
                        // parallel line and the next click finishes.
                        isAdjustingParallelLeg = true;
                        return;
                    }

                    // We're done drawing, prepare for next state
                    isAdjustingParallelLeg = false;
                    // Third click: the build ends with the tool selected.
                    DrawingState = DrawingState.Normal;
                    IsSelected = true;
                    IsToolActive = true;
                    return;

                case DrawingState.Normal:
                case DrawingState.Moving:
                    // Ctrl-click deselects instead of grabbing anything.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        IsSelected = false;
                        IsToolActive = false;
                        return;
                    }

                    // The mouse is converted to pixels because all handles are compared in pixel
                    // space.
                    System.Windows.Point mousePoint = dataPoint.GetPoint(cc, cp, cs);

                    // Revert to closest editing anchor instead of default first anchor
                    activeEditPoint = GetClosestAnchor(cc, cp, cs, pointProximity, mousePoint);

                    // If anchor point found.
                    if (activeEditPoint != null)
                    {
                        // A stored anchor was hit; OnMouseMove will drag it through its own
                        // branch.
                        SetEditMode(activeEditPoint);

                        // Store tool has been active
                        IsSelected = true;
                        IsToolActive = true;
                    }
                    else if (PointsAreNear(mousePoint, parallelEndPt, pointProximity))
                    {
                        // Parallel EndAnchor
                        SetEditMode(ParallelEndAnchor);

                        // Store tool has been active
                        IsSelected = true;
                        // The parallel end has no stored position; grabbing it puts OnMouseMove
                        // into the branch that moves the parallel start.
                        IsToolActive = true;
                    }
                    else if (PointsAreNear(mousePoint, trendMidPt, pointProximity))
                    {
                        // trend middle anchor
                        tempPt1 = trendMidPt;
                        // Trend middle: the drag axis runs through the two midpoints (tempPt1,
                        // tempPt2), and the parallel start and end pixels (tempPt3, tempPt4) are
                        // the base from which the new trend line is laid out.
                        tempPt2 = parallelMidPt;
                        tempPt3 = ParallelStartAnchor.GetPoint(cc, cp, cs);
                        tempPt4 = parallelEndPt;
                        SetEditMode(TrendMiddleAnchor);

                        // Store tool has been active
                        IsSelected = true;
                        IsToolActive = true;
                    }
                    else if (PointsAreNear(mousePoint, parallelMidPt, pointProximity))
                    {
                        // parallel middle anchor
                        tempPt1 = trendMidPt;
                        // Parallel middle: same axis, with the trend start pixel as base, so the
                        // parallel start is recomputed relative to the trend line.
                        tempPt2 = parallelMidPt;
                        tempPt3 = TrendStartAnchor.GetPoint(cc, cp, cs);
                        SetEditMode(ParallelMiddleAnchor);

                        // Store tool has been active
                        IsSelected = true;
                        IsToolActive = true;
                    }
                    else if (PointsAreNear(mousePoint, leftEdgePt, pointProximity))
                    {
                        // left edge anchor
                        tempPt1 = leftEdgePt;
                        // Left edge: the axis runs through the two edge points, and both start
                        // anchors (tempPt3 trend start, tempPt4 parallel start) shift together
                        // along it.
                        tempPt2 = rightEdgePt;
                        tempPt3 = TrendStartAnchor.GetPoint(cc, cp, cs);
                        tempPt4 = ParallelStartAnchor.GetPoint(cc, cp, cs);
                        SetEditMode(LeftAnchor);

                        // Store tool has been active
                        IsSelected = true;
                        IsToolActive = true;
                    }
                    else if (PointsAreNear(mousePoint, rightEdgePt, pointProximity))
                    {
                        // right edge anchor
                        tempPt1 = leftEdgePt;
                        // Right edge: same axis; only the trend end pixel is kept, because the
                        // parallel end follows the trend end.
                        tempPt2 = rightEdgePt;
                        tempPt3 = TrendEndAnchor.GetPoint(cc, cp, cs);
                        SetEditMode(RightAnchor);

                        // Store tool has been active
                        IsSelected = true;
                        IsToolActive = true;
                    }
                    // If point was not near an anchor but is within tool area, move whole tool
                    else if (GetCursor(cc, cp, cs, mousePoint) != null && !IsLocked)
                    {
                        // The click hit neither line nor handle, yet GetCursor reported the tool
                        // under the mouse, so the whole tool moves with the drag.
                        DrawingState = DrawingState.Moving;

                        // Store tool has been active
                        IsSelected = true;
                        IsToolActive = true;
                    }
                    else
                    { // Store tool has been deselected
                        // A click away from the tool deselects it.
                        IsSelected = false;
                        IsToolActive = false;
                        DrawingState = DrawingState.Normal;
                    }
                    break;
            }
        }

        /// <summary>
        /// Orthogonal projection of pt onto the infinite line through p1 and p2, not clamped to the
        /// segment. Example: p1 (0,0), p2 (10,0), pt (3,4) gives t = 0.3 and result (3,0).
        /// Coincident p1 and p2 return p1.
        /// </summary>
        private System.Windows.Point ProjectToLine(System.Windows.Point pt, System.Windows.Point p1, System.Windows.Point p2)
        {
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;
            if (dx == 0 && dy == 0)
                return p1;
            double t = ((pt.X - p1.X) * dx + (pt.Y - p1.Y) * dy) / (dx * dx + dy * dy);
            return new System.Windows.Point(p1.X + t * dx, p1.Y + t * dy);
        }

        /// <summary>
        /// Sets the positions of the ChartAnchors based on the mouse movement at the time the mouse is down.
        /// For Trend Channel, the edit states are:
        /// 0. Trend StartAnchor
        /// 1. Trend Middle
        /// 2. Trend EndAnchor
        /// 3. Parallel StartAnchor
        /// 4. Parallel Middle
        /// 5. Parallel EndAnchor
        /// 6. Left
        /// 7. Right
        /// </summary>
        public override void OnMouseMove(ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            // A locked tool ignores drags, except while it is still being built.
            if (IsLocked && DrawingState != DrawingState.Building)
                return;

            // The instrument's tick size is used for Shift stepping, with 0.01 when no instrument
            // is available.
            double tickSize = cc.Instrument?.MasterInstrument?.TickSize ?? 0.01;

            if (DrawingState == DrawingState.Building)
            {
                // Editing second anchor of the trend channel line
                if (TrendEndAnchor.IsEditing)
                {
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        // Rounds the price offset from the trend start to whole ticks: start
                        // 100.00, mouse 100.37, tick 0.25 gives round(1.48) = 1 tick, so 100.25.
                        double steppedPrice = Math.Round((dataPoint.Price - TrendStartAnchor.Price) / tickSize) * tickSize + TrendStartAnchor.Price;
                        dataPoint.Price = steppedPrice;
                    }
                    // The trend end follows the mouse while the second click is pending.
                    dataPoint.CopyDataValues(TrendEndAnchor);
                }
                // Editing the second channel line
                else if (isAdjustingParallelLeg)
                {
                    // Shift pins the parallel start to the trend start's time, at a tick-stepped
                    // price.
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        double steppedPrice = Math.Round((dataPoint.Price - TrendStartAnchor.Price) / tickSize) * tickSize + TrendStartAnchor.Price;
                        ChartAnchor tmpAnchor = new ChartAnchor
                        {
                            Time = TrendStartAnchor.Time,
                            SlotIndex = TrendStartAnchor.SlotIndex,
                            Price = steppedPrice
                        };
                        tmpAnchor.CopyDataValues(ParallelStartAnchor);
                    }
                    else
                    {
                        // The mouse is projected onto the trend line, and the parallel start is
                        // the trend start shifted by the mouse's offset from that projection.
                        // Example: trend (0,100)-(100,100), mouse (50,140), projection (50,100),
                        // parallel start (0,140).
                        System.Windows.Point mouse = dataPoint.GetPoint(cc, cp, cs);
                        System.Windows.Point trendStart = TrendStartAnchor.GetPoint(cc, cp, cs);
                        System.Windows.Point trendEnd = TrendEndAnchor.GetPoint(cc, cp, cs);
                        System.Windows.Point proj = ProjectToLine(mouse, trendStart, trendEnd);
                        System.Windows.Point parallelStart = new System.Windows.Point(
                            trendStart.X - proj.X + mouse.X,
                            trendStart.Y - proj.Y + mouse.Y);
                        ParallelStartAnchor.UpdateFromPoint(parallelStart, cc, cs);
                    }
                }
            }

            else if (DrawingState == DrawingState.Editing)
            {
                // Trend StartAnchor
                if (TrendStartAnchor.IsEditing)
                {
                    // With Shift the trend start's price is stepped relative to the trend end.
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        double steppedPrice = Math.Round((dataPoint.Price - TrendEndAnchor.Price) / tickSize) * tickSize + TrendEndAnchor.Price;
                        dataPoint.Price = steppedPrice;
                        TrendStartAnchor.MoveAnchor(InitialMouseDownAnchor, dataPoint, cc, cp, cs, this);
                        // The parallel start then moves to the new trend start time at its own
                        // price, keeping both lines starting at the same bar.
                        ChartAnchor tmpAnchor = new ChartAnchor
                        {
                            Time = dataPoint.Time,
                            SlotIndex = dataPoint.SlotIndex,
                            Price = ParallelStartAnchor.Price
                        };
                        tmpAnchor.CopyDataValues(ParallelStartAnchor);
                    }
                    else
                    {
                        // Without Shift both start anchors get the same drag, so the channel's
                        // left end moves as one.
                        TrendStartAnchor.MoveAnchor(InitialMouseDownAnchor, dataPoint, cc, cp, cs, this);
                        ParallelStartAnchor.MoveAnchor(InitialMouseDownAnchor, dataPoint, cc, cp, cs, this);
                    }
                }
                // Trend EndAnchor
                else if (TrendEndAnchor.IsEditing)
                {
                    // Shift steps the trend end's price relative to the trend start.
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        double steppedPrice = Math.Round((dataPoint.Price - TrendStartAnchor.Price) / tickSize) * tickSize + TrendStartAnchor.Price;
                        dataPoint.Price = steppedPrice;
                        TrendEndAnchor.MoveAnchor(InitialMouseDownAnchor, dataPoint, cc, cp, cs, this);
                        ChartAnchor tmpAnchor = new ChartAnchor
                        {
                            Time = TrendStartAnchor.Time,
                            SlotIndex = TrendStartAnchor.SlotIndex,
                            Price = ParallelStartAnchor.Price
                        };
                        // The parallel start is re-pinned to the trend start's time at its
                        // unchanged price.
                        tmpAnchor.CopyDataValues(ParallelStartAnchor);
                    }
                    else
                    {
                        // Only the trend end moves; the parallel end follows, because it is always
                        // derived from the trend vector.
                        TrendEndAnchor.MoveAnchor(InitialMouseDownAnchor, dataPoint, cc, cp, cs, this);
                    }
                }
                // Parallel StartAnchor
                else if (ParallelStartAnchor.IsEditing)
                {
                    // Shift sets the parallel start at the trend start's time with a tick-stepped
                    // price, and also copies the trend end's price onto the trend start, making
                    // the trend line flat.
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        double steppedPrice = Math.Round((dataPoint.Price - TrendStartAnchor.Price) / tickSize) * tickSize + TrendStartAnchor.Price;
                        ChartAnchor tmpAnchor = new ChartAnchor
                        {
                            Time = TrendStartAnchor.Time,
                            SlotIndex = TrendStartAnchor.SlotIndex,
                            Price = steppedPrice
                        };
                        tmpAnchor.CopyDataValues(ParallelStartAnchor);
                        TrendStartAnchor.Price = TrendEndAnchor.Price;
                    }
                    else
                    {
                        // Without Shift the parallel start moves by the drag delta since
                        // mouse-down.
                        ParallelStartAnchor.MoveAnchor(InitialMouseDownAnchor, dataPoint, cc, cp, cs, this);
                    }
                }
                // Parallel EndAnchor
                else if (ParallelEndAnchor.IsEditing)
                {
                    // The parallel end is derived, so dragging it moves ParallelStartAnchor and
                    // shifts the whole parallel line; Shift behaves as for the parallel start.
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        double steppedPrice = Math.Round((dataPoint.Price - TrendStartAnchor.Price) / tickSize) * tickSize + TrendStartAnchor.Price;
                        ChartAnchor tmpAnchor = new ChartAnchor
                        {
                            Time = TrendStartAnchor.Time,
                            SlotIndex = TrendStartAnchor.SlotIndex,
                            Price = steppedPrice
                        };
                        tmpAnchor.CopyDataValues(ParallelStartAnchor);
                        TrendStartAnchor.Price = TrendEndAnchor.Price;
                    }
                    else
                    {
                        ParallelStartAnchor.MoveAnchor(InitialMouseDownAnchor, dataPoint, cc, cp, cs, this);
                    }
                }
                // Trend middle anchor
                else if (TrendMiddleAnchor.IsEditing)
                {
                    // The projected mouse position on the midpoint axis, measured from the
                    // parallel midpoint, gives the offset applied to the parallel line's pixels to
                    // place the trend line. When the target equals the original trend midpoint,
                    // the trend line is unchanged.
                    System.Windows.Point mousePoint = dataPoint.GetPoint(cc, cp, cs);
                    System.Windows.Point target = ProjectToLine(mousePoint, tempPt1, tempPt2);

                    double dx = target.X - tempPt2.X;
                    double dy = target.Y - tempPt2.Y;

                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        // Shift drops the vertical part, so the trend line slides horizontally,
                        // and the parallel start is re-pinned to the new trend start time.
                        dy = 0;
                        TrendStartAnchor.UpdateFromPoint(new System.Windows.Point(tempPt3.X + dx, tempPt3.Y), cc, cs);
                        TrendEndAnchor.UpdateFromPoint(new System.Windows.Point(tempPt4.X + dx, tempPt4.Y), cc, cs);
                        ChartAnchor tmpAnchor = new ChartAnchor
                        {
                            Time = TrendStartAnchor.Time,
                            SlotIndex = TrendStartAnchor.SlotIndex,
                            Price = ParallelStartAnchor.Price
                        };
                        tmpAnchor.CopyDataValues(ParallelStartAnchor);
                    }
                    else
                    {
                        // Without Shift both trend anchors move by the full projected offset,
                        // keeping the slope.
                        TrendStartAnchor.UpdateFromPoint(new System.Windows.Point(tempPt3.X + dx, tempPt3.Y + dy), cc, cs);
                        TrendEndAnchor.UpdateFromPoint(new System.Windows.Point(tempPt4.X + dx, tempPt4.Y + dy), cc, cs);
                    }
                }
                // Parallel middle anchor
                else if (ParallelMiddleAnchor.IsEditing)
                {
                    // The target on the midpoint axis sets where the parallel line's middle should
                    // be.
                    System.Windows.Point mousePoint = dataPoint.GetPoint(cc, cp, cs);
                    System.Windows.Point target = ProjectToLine(mousePoint, tempPt1, tempPt2);

                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        // Shift keeps the target at the trend midpoint's height. The parallel
                        // start takes the price at that height plus the current
                        // parallel-minus-trend price gap, and the trend start gets the trend end's
                        // price.
                        target.Y = tempPt1.Y;
                        ChartAnchor tmpAnchor = new ChartAnchor
                        {
                            Time = TrendStartAnchor.Time,
                            SlotIndex = TrendStartAnchor.SlotIndex,
                            Price = cs.GetValueByY((float)target.Y) + (ParallelStartAnchor.Price - TrendStartAnchor.Price)
                        };
                        tmpAnchor.CopyDataValues(ParallelStartAnchor);
                        TrendStartAnchor.Price = TrendEndAnchor.Price;
                    }
                    else
                    {
                        // Without Shift the parallel start is placed at the trend start pixel plus
                        // the target's offset from the trend midpoint.
                        ParallelStartAnchor.UpdateFromPoint(new System.Windows.Point(
                            tempPt3.X + (target.X - tempPt1.X), tempPt3.Y + (target.Y - tempPt1.Y)), cc, cs);
                    }
                }
                // left edge anchor
                else if (LeftAnchor.IsEditing)
                {
                    // The offset is measured from the left edge point along the edge axis.
                    System.Windows.Point mousePoint = dataPoint.GetPoint(cc, cp, cs);
                    System.Windows.Point target = ProjectToLine(mousePoint, tempPt1, tempPt2);

                    double dx = target.X - tempPt1.X;
                    double dy = target.Y - tempPt1.Y;

                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        // Shift keeps only the horizontal part, moving the trend start in time
                        // only, and the parallel start is re-pinned to that time.
                        dy = 0;
                        TrendStartAnchor.UpdateFromPoint(new System.Windows.Point(tempPt3.X + dx, tempPt3.Y), cc, cs);
                        ChartAnchor tmpAnchor = new ChartAnchor
                        {
                            Time = TrendStartAnchor.Time,
                            SlotIndex = TrendStartAnchor.SlotIndex,
                            Price = ParallelStartAnchor.Price
                        };
                        tmpAnchor.CopyDataValues(ParallelStartAnchor);
                    }
                    else
                    {
                        // Without Shift both start anchors move by the same offset, so the channel
                        // width at the left end is preserved.
                        TrendStartAnchor.UpdateFromPoint(new System.Windows.Point(tempPt3.X + dx, tempPt3.Y + dy), cc, cs);
                        ParallelStartAnchor.UpdateFromPoint(new System.Windows.Point(tempPt4.X + dx, tempPt4.Y + dy), cc, cs);
                    }
                }
                // right edge anchor
                else if (RightAnchor.IsEditing)
                {
                    // The offset is measured from the right edge point along the edge axis.
                    System.Windows.Point mousePoint = dataPoint.GetPoint(cc, cp, cs);
                    System.Windows.Point target = ProjectToLine(mousePoint, tempPt1, tempPt2);

                    double dx = target.X - tempPt2.X;
                    double dy = target.Y - tempPt2.Y;

                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        dy = 0;
                        // Shift moves the trend end horizontally only; the parallel start is
                        // re-pinned to the trend start's time at its own price.
                        TrendEndAnchor.UpdateFromPoint(new System.Windows.Point(tempPt3.X + dx, tempPt3.Y), cc, cs);
                        ChartAnchor tmpAnchor = new ChartAnchor
                        {
                            Time = TrendStartAnchor.Time,
                            SlotIndex = TrendStartAnchor.SlotIndex,
                            Price = ParallelStartAnchor.Price
                        };
                        tmpAnchor.CopyDataValues(ParallelStartAnchor);
                    }
                    else
                    {
                        // Only the trend end moves; the parallel end follows through the shared
                        // trend vector.
                        TrendEndAnchor.UpdateFromPoint(new System.Windows.Point(tempPt3.X + dx, tempPt3.Y + dy), cc, cs);
                    }
                }
                else
                {
                    // the user accidentally started with LeftShift or RightShift down
                    // and while still holding, tries to move the tool like in the Moving state
                    DrawingState = DrawingState.Moving;
                }
            }

            // Moving Tool
            else if (DrawingState == DrawingState.Moving)
            {
                // when moving a channel, use drag-n-drop (shift key pressed)
                // to snap the tool to only a horizontal or vertical line
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    // this whole block is to calculate only Y price value for horizontal lines

                    // choose Trend StartAnchor as the initial anchor that won't move
                    double firstPrice = TrendStartAnchor.Price;
                    // Rounds the dragged price to whole ticks away from the trend start's price,
                    // for example start 50.00, drag 50.13, tick 0.05 gives round(2.6) = 3 ticks,
                    // so 50.15.
                    double steppedPrice = Math.Round((dataPoint.Price - firstPrice) / tickSize) * tickSize + firstPrice;
                    ChartAnchor tmpAnchor = new ChartAnchor
                    {
                        Time = dataPoint.Time,
                        SlotIndex = dataPoint.SlotIndex,
                        Price = steppedPrice
                    };
                    // MoveAnchor applies the change from InitialMouseDownAnchor to the stepped
                    // anchor, so both trend anchors move by the same stepped delta.
                    TrendStartAnchor.MoveAnchor(InitialMouseDownAnchor, tmpAnchor, cc, cp, cs, this);
                    TrendEndAnchor.MoveAnchor(InitialMouseDownAnchor, tmpAnchor, cc, cp, cs, this);

                    tmpAnchor = new ChartAnchor
                    {
                        Time = TrendStartAnchor.Time,
                        SlotIndex = TrendStartAnchor.SlotIndex,
                        Price = ParallelStartAnchor.Price
                    };
                    // The parallel start is moved with an anchor at the trend start's new time and
                    // its own price.
                    ParallelStartAnchor.MoveAnchor(InitialMouseDownAnchor, tmpAnchor, cc, cp, cs, this);
                }

                else
                {
                    // move any anchor by dragging, changing its price and location
                    foreach (ChartAnchor anchor in Anchors)
                        anchor.MoveAnchor(InitialMouseDownAnchor, dataPoint, cc, cp, cs, this);
                }
            }
        }

        /// <summary>
        /// Finishes building, or ends the current edit or move, when the mouse is released.
        /// </summary>
        public override void OnMouseUp(ChartControl cc, ChartPanel cp, ChartScale cs, ChartAnchor dataPoint)
        {
            // Ends an edit or move. During building it only finishes when all anchors are placed
            // and the parallel leg is not being adjusted.
            switch (DrawingState)
            {
                // Store edit anchor when new point is edited or moved.
                case DrawingState.Building:
                    // After the second click isAdjustingParallelLeg is true, so releasing the
                    // mouse does not end the build; the third click in OnMouseDown does.
                    if (!isAdjustingParallelLeg && !TrendStartAnchor.IsEditing && !TrendEndAnchor.IsEditing && !ParallelStartAnchor.IsEditing)
                    {
                        DrawingState = DrawingState.Normal;

                        IsSelected = true;
                        IsToolActive = true;
                    }
                    break;

                case DrawingState.Editing:
                case DrawingState.Moving:
                    // reset drawing state
                    if (activeEditPoint != null)
                        activeEditPoint.IsEditing = false;
                    // The grabbed handle is released so GetCursor and OnMouseMove stop treating it
                    // as active.
                    activeEditPoint = null;

                    // Reset to Normal state
                    DrawingState = DrawingState.Normal;

                    // Refresh chart regardless of mouse position after clicking
                    if (chartControl != null)
                        chartControl.InvalidateVisual();

                    break;
            }
        }
        // endregion

private void SetupMenuControls(ChartControl cc)
{
    // Called from OnRender once a chart control exists; a null control is ignored.
    if (cc == null) return;

    // Clean up old control connections
    if (chartCtrl != null)
    {
        // Detaching from a previous control first prevents double subscriptions when the tool
        // moves to another chart.
        chartCtrl.ContextMenuOpening -= ChartControl_ContextMenuOpening;
        chartCtrl.ContextMenuClosing -= ChartControl_ContextMenuClosing;
    }

    chartCtrl = cc;
    chartCtrl.ContextMenuOpening += ChartControl_ContextMenuOpening;
    chartCtrl.ContextMenuClosing += ChartControl_ContextMenuClosing;

    // Create references - these will be used to remove items on tool deselect/detach
    midlineMenuOption = new MenuItem {
        Header = "Show Midline",
        IsCheckable = true,
        IsChecked = ShowMidline
    };
    // TryFindResource yields null when the style is missing, and the separator then uses its
    // default look.
    menuDivider = new Separator { Style = Application.Current.TryFindResource("MainMenuSeparator") as Style };

    // The click handler is removed again in CleanupMenuControls.
    midlineMenuOption.Click += ToggleMidlineOption;
}

private void CleanupMenuControls()
{
    // Detaches the item's click handler and the menu events, and removes both items if the menu
    // still holds them; nothing happens when setup never ran.
    if (chartCtrl != null && midlineMenuOption != null)
    {
        midlineMenuOption.Click -= ToggleMidlineOption;
        chartCtrl.ContextMenuOpening -= ChartControl_ContextMenuOpening;
        chartCtrl.ContextMenuClosing -= ChartControl_ContextMenuClosing;

        if (chartCtrl.ContextMenu.Items.Contains(midlineMenuOption))
        {
            chartCtrl.ContextMenu.Items.Remove(midlineMenuOption);
        }

        if (chartCtrl.ContextMenu.Items.Contains(menuDivider))
        {
            chartCtrl.ContextMenu.Items.Remove(menuDivider);
        }
    }
}

/// <summary>
/// Items are removed on every close so the chart's menu does not keep them while this tool is not
/// selected.
/// </summary>
private void ChartControl_ContextMenuClosing(object sender, ContextMenuEventArgs e)
{
    // Remove items when menu closes
    if (chartCtrl != null && chartCtrl.ContextMenu != null)
    {
        if (chartCtrl.ContextMenu.Items.Contains(midlineMenuOption))
        {
            chartCtrl.ContextMenu.Items.Remove(midlineMenuOption);
        }

        if (chartCtrl.ContextMenu.Items.Contains(menuDivider))
        {
            chartCtrl.ContextMenu.Items.Remove(menuDivider);
        }
    }
}

/// <summary>
/// Items are added only for a selected tool, so right-clicking elsewhere on the chart shows the
/// normal menu.
/// </summary>
private void ChartControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
{
    if (!IsSelected) return;

    // Always re-add the items when menu is opened
    if (!chartCtrl.ContextMenu.Items.Contains(midlineMenuOption))
    {
        // The item is inserted at position 3 and the separator at 4, which needs the menu to
        // already hold at least three and four items respectively.
        chartCtrl.ContextMenu.Items.Insert(3, midlineMenuOption);
    }

    if (!chartCtrl.ContextMenu.Items.Contains(menuDivider))
    {
        chartCtrl.ContextMenu.Items.Insert(4, menuDivider);
    }
}

/// <summary>
/// Flips the midline flag; the next OnRender applies it to the 50% price level.
/// </summary>
private void ToggleMidlineOption(object sender, RoutedEventArgs e)
{
    ShowMidline = !ShowMidline;
    ForceRefresh();
}

// Implement OnRender to draw tool
public override void OnRender(ChartControl cc, ChartScale cs)
{
    // Store the chart control for later refresh operations
    this.chartControl = cc;

    // Initialize context menu and handlers if not already done
    if (chartCtrl == null)
    {
        // The chart control is first available in OnRender, so the context menu is hooked here
        // once; chartCtrl is non-null afterwards.
        SetupMenuControls(cc);
    }

    // Update the TrendChannel Stroke's RenderTarget if needed
    Stroke.RenderTarget = RenderTarget;
    // Both strokes need the current render target before their device brushes can be used below.
    ParallelStroke.RenderTarget = RenderTarget;

    // Draw Aliased so channel lines mesh perfectly.
    RenderTarget.AntialiasMode = SharpDX.Direct2D1.AntialiasMode.PerPrimitive;

    // Fill Area
    if (!IsInHitTest && FillBrush != null)
    {
        // (re)create the fill brush when missing or after a template was applied
        if (fillDeviceBrush.Brush == null || needsRender)
        {
            // We initialize and once and hold it. We need to recreate if fill brush or opacity has changed from deserialization (!= null)
            Brush brush = FillBrush.Clone();
            // Opacity is applied to a clone so the frozen FillBrush stays unchanged, for example
            // 10 becomes 0.1.
            brush.Opacity = (double)FillOpacity / 100;
            fillDeviceBrush.Brush = brush;
            if (needsRender)
            {
                needsRender = false; // Reset for next refresh
            }
        }
        // Assigning the render target lets the device brush create its device-side brush for this
        // target.
        fillDeviceBrush.RenderTarget = RenderTarget;
    }
    else // fall back to disposing if we wind up in the "if" condition briefly during runtime
    {
        // During hit testing, or with no fill brush, the device brush is cleared, so the fill step
        // below is skipped.
        fillDeviceBrush.RenderTarget = null;
        fillDeviceBrush.Brush = null;
    }

    // Retrieve the pixel coordinates of the ChartAnchors
    ChartPanel chartPanel = cc.ChartPanels[cs.PanelIndex];
    // Pixel positions are recomputed each frame because the chart can scroll or rescale between
    // renders.
    System.Windows.Point startPoint = TrendStartAnchor.GetPoint(cc, chartPanel, cs);
    System.Windows.Point endPoint = TrendEndAnchor.GetPoint(cc, chartPanel, cs);
    System.Windows.Point parallelStartPoint = ParallelStartAnchor.GetPoint(cc, chartPanel, cs);
    // The parallel end is refreshed here as well, so GetCursor and OnMouseDown use the current
    // value even before GetSelectionPoints runs.
    parallelEndPt = parallelStartPoint + (endPoint - startPoint);

    // Specify the points of the lines to be drawn
    SharpDX.Vector2[] trendLinePoints = new SharpDX.Vector2[]
    {
        startPoint.ToVector2(),
        endPoint.ToVector2(),
        parallelStartPoint.ToVector2(),
        parallelEndPt.ToVector2()
    };

    // Pick the rendering brush according to the tool's state
    SharpDX.Direct2D1.Brush dxBrush = IsInHitTest ? cc.SelectionBrush : Stroke.BrushDX;

    // Draw the trend line
    RenderTarget.DrawLine(trendLinePoints[0], trendLinePoints[1], dxBrush, Stroke.Width, Stroke.StrokeStyle);

    // Abort before drawing other channel lines if the tool is being built
    if (DrawingState == DrawingState.Building && isAdjustingParallelLeg == false)
        return;

    // Pick the rendering brush according to the tool's state
    dxBrush = IsInHitTest ? cc.SelectionBrush : ParallelStroke.BrushDX;

    // Draw the parallel line
    RenderTarget.DrawLine(trendLinePoints[2], trendLinePoints[3], dxBrush, ParallelStroke.Width, ParallelStroke.StrokeStyle);

    // region Shapes
    channelAreaPoints = new SharpDX.Vector2[4];
    // Polygon corners go parallel start, parallel end, trend end, trend start; with the figure
    // beginning at the trend start this traces the channel outline and closes it.
    channelAreaPoints[0] = trendLinePoints[2];
    channelAreaPoints[1] = trendLinePoints[3];
    channelAreaPoints[2] = trendLinePoints[1];
    channelAreaPoints[3] = trendLinePoints[0];

    // Dispose the path geometry before re-instantiating it
    if (channelAreaShape != null)
        channelAreaShape.Dispose();
    // Instantiate path geometry
    channelAreaShape = new PathGeometry(Core.Globals.D2DFactory);

    // The sink must be closed before the geometry can be filled.
    SharpDX.Direct2D1.GeometrySink channelGeometrySink = channelAreaShape.Open();
    channelGeometrySink.BeginFigure(new SharpDX.Vector2((float)startPoint.X, (float)startPoint.Y), SharpDX.Direct2D1.FigureBegin.Filled);
    channelGeometrySink.AddLines(channelAreaPoints);
    channelGeometrySink.EndFigure(SharpDX.Direct2D1.FigureEnd.Closed);
    channelGeometrySink.Close();

    // Fill area
    if (fillDeviceBrush != null && fillDeviceBrush.RenderTarget != null && fillDeviceBrush.BrushDX != null)
        RenderTarget.FillGeometry(channelAreaShape, fillDeviceBrush.BrushDX);

    // Midline
    PriceLevel midline = PriceLevels.Find(x => x.Value == 50);

    // The 50% level is looked up by value; when none exists one is created with the trend stroke's
    // brush and added. Its visibility follows ShowMidline on every render, so any level at exactly
    // 50 is toggled too.
    if (midline != null)
    {
        midline.IsVisible = ShowMidline;
    }
    else
    {
        midline = new PriceLevel(50, Stroke.Brush, 1, DashStyleHelper.Solid, 100);
        midline.IsVisible = ShowMidline;
        PriceLevels.Add(midline);
    }

    // Sets the RenderTarget for PriceLevelContainers
    SetAllPriceLevelsRenderTarget();

    // Loop through all visible priceLevels and draw them
    foreach (PriceLevel priceLevel in PriceLevels.Where(tl => tl.Stroke != null && tl.IsVisible))
    {
        // Each level sits Value percent along the trend-start-to-parallel-start vector with the
        // trend line's slope. Example: start (100,200), parallel start (100,260), Value 50 gives
        // offset (0,30), so the line starts at (100,230).
        System.Windows.Vector parallelStartPoint2 = priceLevel.Value / 100 * (parallelStartPoint - startPoint);
        System.Windows.Vector parallelEndPt2 = parallelStartPoint2 + (endPoint - startPoint);
        SharpDX.Vector2[] tempPLs = new SharpDX.Vector2[]
        {
            new SharpDX.Vector2((float)parallelStartPoint2.X + (float)startPoint.X, (float)parallelStartPoint2.Y + (float)startPoint.Y),
            new SharpDX.Vector2((float)parallelEndPt2.X + (float)startPoint.X, (float)parallelEndPt2.Y + (float)startPoint.Y)
        };
        RenderTarget.DrawLine(tempPLs[0], tempPLs[1], priceLevel.Stroke.BrushDX, priceLevel.Stroke.Width, priceLevel.Stroke.StrokeStyle);
    }
}
        // endregion

        private void AlignParallelAnchor(ChartControl cc, bool initialSet)
        {
            // On the first call the parallel start is put onto the trend start, by slot index on
            // non-time-based charts and by time otherwise, at the trend start's price. Every call
            // marks it placed.
            if (initialSet)
            {
                // Align the time of the parallel Anchor to ensure the lines trends in the selected direction
                if (cc.BarSpacingType != BarSpacingType.TimeBased)
                {
                    // On non-time-based spacing the slot index is the reliable position, and the
                    // time is then derived from it.
                    ParallelStartAnchor.SlotIndex = TrendStartAnchor.SlotIndex;
                    ParallelStartAnchor.Time = cc.GetTimeBySlotIndex(ParallelStartAnchor.SlotIndex);
                }
                else
                    ParallelStartAnchor.Time = TrendStartAnchor.Time;

                // Set the initial price of the parallel StartAnchor equal to the trendline StartAnchor
                ParallelStartAnchor.Price = TrendStartAnchor.Price;
                // Assign parallel StartAnchor to the StartAnchor that is passed in by default
                ParallelStartAnchor.StartAnchor = TrendStartAnchor;
            }

            // The parallel anchor is placed; stop editing it
            ParallelStartAnchor.IsEditing = false;
        }
    }
}
