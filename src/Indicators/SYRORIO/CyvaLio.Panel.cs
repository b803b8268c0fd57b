/*
 * Builds and tears down CyvaLio's additions to the chart window. SetupChartControlPanel first
 * clears any earlier state through CleanupTooltipElements and RemoveChartControlPanel. It then
 * hooks the mouse handlers, creates the two popups and a one-second refresh timer, and, when the
 * menu is enabled and the window is a Chart, fills a WrapPanel with buttons and inserts it into
 * the chart's grid. The mouse handlers share lastMousePos, lastChartScale and the box rectangles
 * that OnRender records. Wheel zoom and right-drag pan act only over the tick box and write a
 * fixed price range. RemoveFromChart undoes the setup on the chart's dispatcher.
 */
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.DrawingTools.SYRORIO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;

namespace NinjaTrader.NinjaScript.Indicators.SYRORIO
{
    /// <summary>The drawing tools menu's button colours, in the order of canvasColors.</summary>
    public static class DefaultColors
    {
        public static readonly Color RulerColor = Colors.CornflowerBlue;
        public static readonly Color LineColor = Colors.MediumPurple;
        public static readonly Color ChannelColor = Colors.SteelBlue;
        public static readonly Color MeasuredMoveColor = Colors.DimGray;
        public static readonly Color KeyLevelColor = Colors.Orange;
        public static readonly Color TrendLineColor = Colors.Teal;
        public static readonly Color ArrowUpColor = Colors.Blue;
        public static readonly Color ArrowDownColor = Colors.Red;
        public static readonly Color ClearAllDrawingsColor = Colors.Gray;
        /// <summary>The colour a tool chosen in the property grid gets.</summary>
        public static readonly Color SelectedToolColor = Colors.SlateGray;
    }

    /// <summary>The type of CyvaLio's highlightedObject field, which no job of CyvaLio sets.</summary>
    public class DrawingToolStats
    {
    }

    /// <summary>
    /// What CyvaLio adds to the chart window: the drawing tools menu, the ATR and data lag popups,
    /// wheel zoom and right-drag pan over the tick box, and the timer that keeps the boxes current.
    /// </summary>
    [TypeConverter("NinjaTrader.NinjaScript.Indicators.SYRORIO.CustomDrawingToolIndicatorTypeConverter")]
    public partial class CyvaLio
    {
        /// <summary>
        /// The grid the menu was added to, kept so RemoveChartControlPanel can take the menu out
        /// again; it is null while no menu is on the chart.
        /// </summary>
        private Grid chartGrid;
        private WrapPanel drawingToolsPanel;
        /// <summary>
        /// Set by a right press over the tick box and cleared when the right button comes up; while
        /// it is set, mouse moves shift the fixed price range.
        /// </summary>
        private bool isPanning;

        /// <summary>The drawing tool types the platform has loaded.</summary>
        public IEnumerable<Type> GetDrawingToolTypes()
        {
            // Scans every loaded assembly for concrete DrawingTool subclasses; the query is
            // deferred, so each enumeration scans again.
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(assembly =>
                {
                    try
                    {
                        return assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        // An assembly whose types cannot all load still yields the ones that did,
                        // with the null slots dropped.
                        return e.Types.Where(type => type != null).ToArray();
                    }
                })
                .Where(type => typeof(DrawingTool).IsAssignableFrom(type) && !type.IsAbstract);
        }

        /// <summary>Runs on the chart's dispatcher after every render target change, so it starts afresh.</summary>
        private void SetupChartControlPanel()
        {
            // Clearing first keeps handlers, timers, popups and the menu from an earlier call from
            // being doubled.
            CleanupTooltipElements();
            RemoveChartControlPanel();

            ChartControl.MouseMove += OnChartMouseMove;
            ChartControl.PreviewMouseWheel += OnChartMouseWheel;
            ChartControl.PreviewMouseRightButtonDown += OnChartRightButtonDown;
            ChartControl.PreviewMouseRightButtonUp += OnChartRightButtonUp;

            atrPopupTextBlock = new TextBlock();
            atrPopup = CreatePopup(atrPopupTextBlock);
            dataLagPopupTextBlock = new TextBlock();
            dataLagPopup = CreatePopup(dataLagPopupTextBlock);

            // The boxes count time down and the data lag grows between ticks.
            updateUITimer = new System.Timers.Timer(1000);
            // Elapsed fires off the UI thread, so the work is handed to the indicator through
            // TriggerCustomEvent. Tick charts only repaint; other bar types recompute the
            // countdown text and then repaint.
            updateUITimer.Elapsed += (sender, e) => TriggerCustomEvent(state =>
            {
                if (BarsPeriod.Id == PeriodType.Tick)
                    ForceRefresh();
                else
                    HandleBarPeriodData(true);
            }, null);
            updateUITimer.Start();

            // The timer and popups are created even without the menu; only the menu needs a Chart
            // window.
            Chart chartWindow = Window.GetWindow(ChartControl.Parent) as Chart;
            if (!ShowDrawingToolsMenu || chartWindow == null)
                return;

            drawingToolsPanel = new WrapPanel { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(4, 30, 0, 0) };
            // The tools, shown and canvasColors arrays line up by index, so the i-th built-in tool
            // gets the i-th colour, and adding a tool means extending all three.
            Type[] tools = { typeof(ZENVERELRuler), typeof(ZENVERELRange), typeof(ZENVERELChannel), typeof(ZENVERELMeasuredMove), typeof(ZENVERELKeyLevel), typeof(ZENVERELTrendLine), typeof(MidaTec), typeof(ZENVERELArrowDown) };
            bool[] shown = { ShowZENVERELRuler, ShowZENVERELRange, ShowZENVERELChannel, ShowZENVERELMeasuredMove, ShowZENVERELKeyLevel, ShowZENVERELTrendLine, ShowMidaTec, ShowZENVERELArrowDown };
            for (int i = 0; i < tools.Length; i++)
                if (shown[i])
                    AddToolButton(tools[i], canvasColors[i]);

            // The chosen tools with a colour, in the order DataLoaded read their colours.
            if (SelectedTypes != null)
            {
                // The loaded types are listed once, so each chosen name is matched against a
                // single scan.
                List<Type> toolTypes = GetDrawingToolTypes().ToList();
                IEnumerable<string> chosen = SelectedTypes.Elements("Type").Where(type => type.Element("Color") != null).Select(type => (string)type.Attribute("FullName"));
                // Zip pairs the n-th chosen name with the n-th colour and stops at the shorter
                // sequence. A name with no loaded type is skipped but still uses up its colour.
                foreach (var choice in chosen.Zip(SelectedTypeColors, (fullName, color) => new { Type = toolTypes.FirstOrDefault(type => type.FullName == fullName), Color = color }))
                    if (choice.Type != null)
                        AddToolButton(choice.Type, choice.Color);
            }

            // Clear takes the last canvas colour and removes drawings by tag from a copied list,
            // so the removals do not alter the sequence being walked.
            AddButton("Clear", "Remove all drawings", canvasColors[canvasColors.Length - 1], () =>
            {
                foreach (var drawObject in DrawObjects.ToList())
                    RemoveDrawObject(drawObject.Tag);
                ChartControl.InvalidateVisual();
            });

            tooltipTextBlock = new TextBlock { Visibility = Visibility.Collapsed, Margin = new Thickness(4, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Foreground = Brushes.White, Background = Brushes.Black };
            drawingToolsPanel.Children.Add(tooltipTextBlock);
            tooltipTimer = new System.Timers.Timer(500) { AutoReset = false };
            // The timer fires off the UI thread, so the text is shown through the chart's
            // dispatcher; the null check covers a cleanup that ran in between.
            tooltipTimer.Elapsed += (sender, e) => ChartControl.Dispatcher.InvokeAsync(() =>
            {
                if (tooltipTextBlock != null)
                    tooltipTextBlock.Visibility = Visibility.Visible;
            });

            // The menu goes into the same grid row as the chart's tab control, with top-left
            // alignment and its margin placing it over the chart.
            chartGrid = chartWindow.MainTabControl.Parent as Grid;
            Grid.SetRow(drawingToolsPanel, Grid.GetRow(chartWindow.MainTabControl));
            chartGrid.Children.Add(drawingToolsPanel);
        }

        private void AddToolButton(Type toolType, Color color)
        {
            // An instance is made only to read the icon and display name, which needs a public
            // parameterless constructor; the click starts drawing by the type's full name.
            DrawingTool drawingTool = (DrawingTool)Activator.CreateInstance(toolType);
            AddButton(drawingTool.Icon, drawingTool.DisplayName, color, () => ChartControl.TryStartDrawing(toolType.FullName));
        }

        /// <summary>A button of the menu; resting on it shows its text beside the menu after half a second.</summary>
        private void AddButton(object content, string text, Color color, Action click)
        {
            Button button = new Button { Content = content, Background = new SolidColorBrush(color), Margin = new Thickness(1), Padding = new Thickness(3) };
            button.Click += (sender, e) => click();
            // Between a render target change and the new menu the tooltip elements are gone.
            button.MouseEnter += (sender, e) =>
            {
                if (tooltipTimer == null)
                    return;
                tooltipTextBlock.Text = text;
                tooltipTimer.Stop();
                tooltipTimer.Start();
            };
            button.MouseLeave += (sender, e) =>
            {
                if (tooltipTimer == null)
                    return;
                tooltipTimer.Stop();
                tooltipTextBlock.Visibility = Visibility.Collapsed;
            };
            drawingToolsPanel.Children.Add(button);
        }

        private Popup CreatePopup(TextBlock textBlock)
        {
            return new Popup
            {
                Child = new Border { Background = Brushes.Black, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Padding = new Thickness(4), Child = textBlock },
                PlacementTarget = ChartControl,
                Placement = PlacementMode.Mouse,
                AllowsTransparency = true
            };
        }

        /// <summary>Closes the popups and stops the timers; the next SetupChartControlPanel makes new ones.</summary>
        private void CleanupTooltipElements()
        {
            // The timers are disposed and the fields nulled; the button handlers test tooltipTimer
            // for null to tell that these elements are gone.
            foreach (System.Timers.Timer timer in new[] { tooltipTimer, updateUITimer })
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                }
            tooltipTimer = null;
            updateUITimer = null;

            foreach (Popup popup in new[] { atrPopup, dataLagPopup })
                if (popup != null)
                    popup.IsOpen = false;
            atrPopup = null;
            dataLagPopup = null;
            atrPopupTextBlock = null;
            dataLagPopupTextBlock = null;
            tooltipTextBlock = null;
            // Reset so that the next move onto the ATR box fills its popup text again.
            isMouseOverATRBox = false;
        }

        /// <summary>Takes the menu and the mouse handlers off the chart.</summary>
        private void RemoveChartControlPanel()
        {
            // Removing a handler that is not attached does nothing, so this also works before the
            // first setup.
            ChartControl.MouseMove -= OnChartMouseMove;
            ChartControl.PreviewMouseWheel -= OnChartMouseWheel;
            ChartControl.PreviewMouseRightButtonDown -= OnChartRightButtonDown;
            ChartControl.PreviewMouseRightButtonUp -= OnChartRightButtonUp;
            if (chartGrid != null)
                chartGrid.Children.Remove(drawingToolsPanel);
            chartGrid = null;
            drawingToolsPanel = null;
        }

        private void RemoveFromChart()
        {
            if (ChartControl == null)
                return;
            // The WPF objects belong to the chart's dispatcher thread, so teardown is queued there
            // instead of running on the caller's thread.
            ChartControl.Dispatcher.InvokeAsync(() =>
            {
                CleanupTooltipElements();
                RemoveChartControlPanel();
            });
        }

        /// <summary>OnRender keeps the boxes in device pixels, so the mouse is taken into them too.</summary>
        private Point GetDevicePosition(MouseEventArgs e)
        {
            Point position = e.GetPosition(ChartControl);
            // Converts WPF units to device pixels through the presentation source; for example, at
            // 150% display scaling an X of 100 becomes 150.
            return new Point(position.X.ConvertToHorizontalPixels(ChartControl.PresentationSource), position.Y.ConvertToVerticalPixels(ChartControl.PresentationSource));
        }

        private void OnChartMouseMove(object sender, MouseEventArgs e)
        {
            Point position = GetDevicePosition(e);
            if (isPanning && lastChartScale != null)
            {
                // Dragging down moves the prices down with the mouse.
                double priceShift = (position.Y - lastMousePos.Y) * (lastChartScale.MaxValue - lastChartScale.MinValue) / lastChartScale.Height;
                // lastMousePos is updated on every move, so each shift covers only the step since
                // the last event. Example: a 6000–6010 range over 500 px with the mouse 50 px
                // lower shifts by 50 × 10 / 500 = 1, giving 6001–6011.
                SetFixedScale(lastChartScale.MinValue + priceShift, lastChartScale.MaxValue + priceShift);
            }
            lastMousePos = position;
            // The tick box rectangle comes from the last OnRender; wheel zoom and right-drag
            // panning act only while this flag is set.
            isMouseOverBarCounter = tickBoxRect.Contains(position);

            bool overAtrBox = atrBoxRect.Contains(position);
            // The ATR text is filled only as the pointer enters the box, so it stays as it was at
            // entry while the pointer hovers.
            if (overAtrBox && !isMouseOverATRBox && atrPopup != null)
            {
                double atr = ATR.GetValueAt(CurrentBar);
                atrPopupTextBlock.Text = string.Format("ATR({0}): {1:F2} = {2:F0} ticks = {3}", ATRPeriod, atr, atr / TickSize, Core.Globals.FormatCurrency(atr * Instrument.MasterInstrument.PointValue));
                atrPopupTextBlock.Foreground = TickCounterFontColor;
            }
            isMouseOverATRBox = overAtrBox;
            if (atrPopup != null)
                atrPopup.IsOpen = overAtrBox;

            bool overDataLag = dataLagRect.Contains(position);
            // The text is refreshed only while the popup is closed, so the lag shown stays fixed
            // until the pointer leaves and comes back.
            if (overDataLag && dataLagPopup != null && !dataLagPopup.IsOpen)
            {
                dataLagPopupTextBlock.Text = string.Format("Last data {0:T}, {1:F0} s behind (warning past {2} s, alert past {3} s)", lastDataTime, DataLagSeconds(), DataLagWarningThreshold, DataLagAlertThreshold);
                dataLagPopupTextBlock.Foreground = DataLagBrush();
            }
            if (dataLagPopup != null)
                dataLagPopup.IsOpen = overDataLag;
        }

        private void OnChartMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!EnableMouseWheelZoom || !isMouseOverBarCounter || lastChartScale == null)
                return;
            // Each notch up narrows the price range by a tenth around its middle, down widens it.
            double middle = (lastChartScale.MaxValue + lastChartScale.MinValue) / 2;
            // Any positive Delta counts as one step, whatever its size. Example: for 6000–6010, a
            // notch up gives a half range of 5 × 0.9 = 4.5, so 6000.5–6009.5; a notch down gives
            // about 5.56 on either side of 6005.
            double halfRange = (lastChartScale.MaxValue - lastChartScale.MinValue) / 2 * (e.Delta > 0 ? 0.9 : 1 / 0.9);
            SetFixedScale(middle - halfRange, middle + halfRange);
            // Handling the preview event keeps the chart's own wheel handling from running as
            // well.
            e.Handled = true;
        }

        private void OnChartRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!EnableRightClickPanning || !isMouseOverBarCounter)
                return;
            isPanning = true;
            lastMousePos = GetDevicePosition(e);
            // Capturing the mouse keeps move and button-up events coming to the chart even if the
            // pointer leaves it mid-drag.
            ChartControl.CaptureMouse();
            e.Handled = true;
        }

        private void OnChartRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!isPanning)
                return;
            isPanning = false;
            ChartControl.ReleaseMouseCapture();
            // Handled, so the chart's context menu does not open at the end of a pan.
            e.Handled = true;
        }

        private void SetFixedScale(double min, double max)
        {
            // The min and max take effect only on a Fixed axis, and nothing here switches
            // automatic scaling back on.
            lastChartScale.Properties.YAxisRangeType = YAxisRangeType.Fixed;
            lastChartScale.Properties.FixedScaleMin = min;
            lastChartScale.Properties.FixedScaleMax = max;
            ChartControl.InvalidateVisual();
        }
    }
}
