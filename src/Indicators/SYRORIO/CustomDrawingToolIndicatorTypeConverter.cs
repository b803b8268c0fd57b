/*
 * Builds the list of rows a property grid shows for an indicator. It starts from the properties
 * that the IndicatorBase converter reports, drops hidden ones and a fixed set of standard ones,
 * and arranges the rest into three blocks in order: the "0. Mandatory read" group, then all other
 * properties sorted by group and order, then one entry per drawing tool. The drawing-tool entries
 * replace the SelectedTypes property. They are built only when the component is a CyvaLio, by
 * creating each listed tool type to read its display name and whether it appears on chart menus.
 */
namespace NinjaTrader.NinjaScript.Indicators.SYRORIO
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using NinjaTrader.NinjaScript.DrawingTools;

    public class CustomDrawingToolIndicatorTypeConverter : TypeConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object component, Attribute[] attrs)
        {
            // The base list comes from the converter registered for IndicatorBase, not from this
            // converter, so calling back into this GetProperties cannot recurse.
            var columnTypeDescriptor = TypeDescriptor.GetConverter(typeof(IndicatorBase));
            var props = columnTypeDescriptor.GetProperties(context, component, attrs);

            // When the base converter reports nothing, null is passed on rather than an empty
            // collection.
            if (props == null)
                return null;

            var groupList = new List<PropertyDescriptor>(); // User manual
            var otherList = new List<PropertyDescriptor>(); // All other parameters
            var toolList  = new List<PropertyDescriptor>(); // Toolbox instruments

            foreach (PropertyDescriptor property in props)
            {
                // Properties that match this check are left out of all three lists, so they never
                // reach the grid.
                if (!property.IsBrowsable
                    || property.Name == "IsAutoScale"
                    || property.Name == "DisplayInDataBox"
                    || property.Name == "MaximumBarsLookBack"
                    || property.Name == "Calculate"
                    || property.Name == "Panel"
                    || property.Name == "IsVisible"
                    || property.Name == "PaintPriceMarkers"
                    || property.Name == "Displacement"
                    || property.Name == "ScaleJustification"
                    || property.Name == "Name")
                    continue;

                // SelectedTypes itself is never added. In its place each usable tool type gets its
                // own descriptor.
                if (property.Name == "SelectedTypes")
                {
                    // The counter advances only for tools that are actually added. For tools A
                    // (kept), B (skipped) and C (kept), the indices are 1 and 2.
                    int i          = 1;
                    // If the component is not an CyvaLio, no tools are listed.
                    var barSeriesProvider = component as CyvaLio;
                    var availableTools = barSeriesProvider?.GetDrawingToolTypes() ?? Enumerable.Empty<Type>();

                    foreach (Type toolType in availableTools)
                    {
                        try
                        {
                            // The tool is created from its own assembly by full name. A null
                            // result, or a type that is not a DrawingTool, is skipped, and
                            // constructor exceptions are swallowed by the catch below.
                            DrawingTool drawingTool = toolType.Assembly.CreateInstance(toolType.FullName) as DrawingTool;
                            if (drawingTool == null)
                                continue;

                            if (!drawingTool.DisplayOnChartsMenus)
                                continue;

                            // Tools in the SYRORIO drawing-tools namespace are excluded even when
                            // they show on chart menus.
                            if (toolType.FullName.StartsWith("NinjaTrader.NinjaScript.DrawingTools.SYRORIO."))
                                continue;

                            toolList.Add(new CustomDrawingToolPropertyDescriptor(toolType, drawingTool.DisplayName, i));
                            i++;
                        }
                        catch (Exception) // Ignore drawing tools that can not be initialized
                        {
                        }
                    }

                    // This sort runs after numbering, so an entry's index reflects enumeration
                    // order, not its position after the culture-sensitive name sort.
                    toolList.Sort((a, b) => a.DisplayName.CompareTo(b.DisplayName));
                }
                else
                {
                    DisplayAttribute displayAttribute = property.Attributes[typeof(DisplayAttribute)] as DisplayAttribute;

                    // Only an exact match on this group name puts a property in the first block.
                    if (displayAttribute != null && displayAttribute.GroupName == "0. Mandatory read") // user manual
                        groupList.Add(property);
                    else
                        otherList.Add(property);
                }
            }

            // When the left item has no DisplayAttribute, the null-conditional chain yields null
            // and the ?? turns the comparison into 0.
            groupList.Sort((a, b) => (a.Attributes[typeof(DisplayAttribute)] as DisplayAttribute)?.Order.CompareTo((b.Attributes[typeof(DisplayAttribute)] as DisplayAttribute)?.Order) ?? 0);
            // Missing attributes count as an empty group name and order 0, and empty sorts first.
            // Group "Alerts" order 5 comes before "Colors" order 2, because the group is compared
            // before the order.
            otherList.Sort((a, b) =>
            {
                DisplayAttribute aAttr = a.Attributes[typeof(DisplayAttribute)] as DisplayAttribute;
                DisplayAttribute bAttr = b.Attributes[typeof(DisplayAttribute)] as DisplayAttribute;
                
                string aGroup = aAttr?.GroupName ?? string.Empty;
                string bGroup = bAttr?.GroupName ?? string.Empty;

                int groupCompare = aGroup.CompareTo(bGroup);
                return groupCompare != 0 ? groupCompare : (aAttr?.Order ?? 0).CompareTo(bAttr?.Order ?? 0);
            });
            
            
            // The concatenation order fixes what the grid shows: the mandatory-read group first
            // and the tool entries last.
            var ctdProps = new List<PropertyDescriptor>();
            ctdProps.AddRange(groupList);
            ctdProps.AddRange(otherList);
            ctdProps.AddRange(toolList);
            return new PropertyDescriptorCollection(ctdProps.ToArray());
        }
    }
}
