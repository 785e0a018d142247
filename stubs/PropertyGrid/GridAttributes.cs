// Stand-in for the host tool's property-grid attributes (torneTec.Visualization.PropertyGrid and
// torneTec.Visualization): declarations that carry their values for the host's grid.
using System;

namespace torneTec.Visualization
{
    [AttributeUsage(AttributeTargets.All)]
    public class HelpIDAttribute : Attribute
    {
        public HelpIDAttribute(int helpID) { HelpID = helpID; }

        public int HelpID { get; }
    }
}

namespace torneTec.Visualization.PropertyGrid
{
    public enum DisplayFormat
    {
        Decimal,
        Hex
    }

    [AttributeUsage(AttributeTargets.All)]
    public class SortOrderAttribute : Attribute
    {
        public SortOrderAttribute(int sortOrder) { SortOrder = sortOrder; }

        public int SortOrder { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class UnitAttribute : Attribute
    {
        public UnitAttribute(string unit) { Unit = unit; }

        public string Unit { get; }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class DependencyInvokeBindingAttribute : Attribute
    {
        public DependencyInvokeBindingAttribute(string masterProperty, object value)
        {
            MasterProperty = masterProperty;
            Value = value;
        }

        public string MasterProperty { get; }

        public object Value { get; }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class DependencyBindingAttribute : DependencyInvokeBindingAttribute
    {
        public DependencyBindingAttribute(string masterProperty, object value) : base(masterProperty, value) { }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class DependencyBindingsAttribute : DependencyInvokeBindingAttribute
    {
        public DependencyBindingsAttribute(string masterProperty, object value) : base(masterProperty, value) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DependencyMasterAttribute : Attribute
    {
        public DependencyMasterAttribute(string dependentProperties) { DependentProperties = dependentProperties; }

        public string DependentProperties { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DisplayFormatAttribute : Attribute
    {
        public DisplayFormatAttribute(DisplayFormat format) { Format = format; }

        public DisplayFormat Format { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OwnerDrawCellAttribute : Attribute
    {
        public OwnerDrawCellAttribute(Type cellType) { CellType = cellType; }

        public Type CellType { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class CollectionAttribute : Attribute
    {
        public CollectionAttribute(Type descriptorType) { DescriptorType = descriptorType; }

        public Type DescriptorType { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ConfigureAttribute : Attribute
    {
        public ConfigureAttribute(bool configure) { Configure = configure; }

        public bool Configure { get; }
    }
}

namespace torneTec.Visualization.PropertyGrid
{
    [Flags]
    public enum SupportedPages
    {
        None = 0,
        WelcomePage = 1,
        TransferFunctionsPage = 2,
        XILWizardPage = 4
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class WizardPagesAttribute : Attribute
    {
        public WizardPagesAttribute(SupportedPages pages) { Pages = pages; }

        public SupportedPages Pages { get; }
    }
}
