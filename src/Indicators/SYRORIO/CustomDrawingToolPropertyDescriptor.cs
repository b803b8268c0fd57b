/*
 * Exposes one drawing tool type as a bool property of CyvaLio with no field of its own. GetValue
 * and SetValue both look up the tool's Type element in SelectedTypes through FindTypeElement,
 * matching on the tool's full name, so that XML is the only state.
 */
namespace NinjaTrader.NinjaScript.Indicators.SYRORIO
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// One optional drawing tool in CyvaLio's property grid: checked when the tool has a Type
    /// element in SelectedTypes. Checking it adds the element with a Color child, which DataLoaded
    /// reads into SelectedTypeColors and the drawing tools menu turns into a button.
    /// </summary>
    public class CustomDrawingToolPropertyDescriptor : PropertyDescriptor
    {
        private readonly Type toolType;
        private readonly string displayName;

        /// <summary>
        /// The property is named after the tool's full name, the same name SetValue writes as the
        /// FullName attribute; order places it among the other optional tools in the group.
        /// </summary>
        public CustomDrawingToolPropertyDescriptor(Type toolType, string displayName, int order)
            : base(toolType.FullName, new Attribute[] { new DisplayAttribute { Name = displayName, GroupName = "Optional Drawing Tools", Order = order } })
        {
            this.toolType = toolType;
            this.displayName = displayName;
        }

        public override string DisplayName { get { return displayName; } }
        public override Type ComponentType { get { return typeof(CyvaLio); } }
        public override bool IsReadOnly { get { return false; } }
        public override Type PropertyType { get { return typeof(bool); } }

        public override object GetValue(object component)
        {
            return FindTypeElement((CyvaLio)component) != null;
        }

        public override void SetValue(object component, object value)
        {
            CyvaLio indicator = (CyvaLio)component;
            XElement typeElement = FindTypeElement(indicator);
            // Checking a tool that is already listed, or unchecking one that is absent, changes
            // nothing, so no duplicate Type elements are added.
            if ((bool)value && typeElement == null)
            {
                if (indicator.SelectedTypes == null)
                    indicator.SelectedTypes = new XElement("SelectedTypes");
                indicator.SelectedTypes.Add(new XElement("Type", new XAttribute("FullName", toolType.FullName), new XElement("Color", DefaultColors.SelectedToolColor.ToString())));
            }
            else if (!(bool)value && typeElement != null)
                typeElement.Remove();
            // Listeners are told of every set, including one that changed nothing.
            OnValueChanged(component, EventArgs.Empty);
        }

        public override bool CanResetValue(object component) { return false; }
        public override void ResetValue(object component) { }
        /// <summary>
        /// No reset is offered, and the value is never reported as differing from a default.
        /// </summary>
        public override bool ShouldSerializeValue(object component) { return false; }

        private XElement FindTypeElement(CyvaLio indicator)
        {
            // Only the first matching Type element counts; with no SelectedTypes, every tool reads
            // as unchecked.
            return indicator.SelectedTypes == null ? null : indicator.SelectedTypes.Elements("Type").FirstOrDefault(type => (string)type.Attribute("FullName") == toolType.FullName);
        }
    }
}
