// Stand-in for Xceed's Xceed.Wpf.Toolkit.PropertyGrid.Attributes (PropertyOrder, CategoryOrder, ExpandableObject).
using System;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    public enum UsageContextEnum
    {
        Alphabetical,
        Categorized,
        Both
    }

    /// <summary>
    /// Position of a property in the grid, in the given sort modes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order)
            : this(order, UsageContextEnum.Both)
        {
        }

        public PropertyOrderAttribute(int order, UsageContextEnum usageContext)
        {
            Order = order;
            UsageContext = usageContext;
        }

        public int Order { get; set; }

        public UsageContextEnum UsageContext { get; set; }

        public override object TypeId => this;
    }

    /// <summary>
    /// Position of a category in the grid; a class may carry one per category.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CategoryOrderAttribute : Attribute
    {
        public CategoryOrderAttribute()
        {
        }

        public CategoryOrderAttribute(string categoryName, int order)
        {
            Category = categoryName;
            Order = order;
        }

        public int Order { get; set; }

        public virtual string Category { get; set; }

        public string CategoryValue => Category;

        // Each instance is its own type id, so that TypeDescriptor keeps all of a class's category orders.
        public override object TypeId => this;
    }

    /// <summary>
    /// Lets the grid expand the property's value to edit its own properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false)]
    public class ExpandableObjectAttribute : Attribute
    {
    }
}
