// Stand-in for Xceed's property grid items (Xceed.Wpf.Toolkit.PropertyGrid: PropertyItemBase, CustomPropertyItem, PropertyItem).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// A row of the grid: name, category, order and the editing element.
    /// </summary>
    public abstract class PropertyItemBase : Control
    {
        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register("DisplayName", typeof(string), typeof(PropertyItemBase));

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(PropertyItemBase));

        public static readonly DependencyProperty EditorProperty =
            DependencyProperty.Register("Editor", typeof(FrameworkElement), typeof(PropertyItemBase));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(PropertyItemBase));

        public string DisplayName
        {
            get => (string)GetValue(DisplayNameProperty);
            set => SetValue(DisplayNameProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public FrameworkElement Editor
        {
            get => (FrameworkElement)GetValue(EditorProperty);
            set => SetValue(EditorProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>
        /// The grid, or the property item whose value this item belongs to.
        /// </summary>
        public FrameworkElement ParentElement { get; internal set; }

        /// <summary>
        /// Items of the value's own properties when the item is expandable.
        /// </summary>
        public ObservableCollection<PropertyItem> Properties { get; } = new ObservableCollection<PropertyItem>();

        public bool IsExpandable { get; internal set; }
    }

    public class CustomPropertyItem : PropertyItemBase
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(CustomPropertyItem),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((CustomPropertyItem)d).OnValueChanged(e.OldValue, e.NewValue)));

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string Category { get; set; }

        public int PropertyOrder { get; set; }

        protected virtual void OnValueChanged(object oldValue, object newValue)
        {
        }
    }

    /// <summary>
    /// Item of a property of an object: its value is read from and written to the object through the
    /// property descriptor, and each change is raised as PropertyValueChanged to the grid.
    /// </summary>
    public class PropertyItem : CustomPropertyItem
    {
        private bool _isLoading;

        internal PropertyItem(PropertyDescriptor propertyDescriptor, object instance, FrameworkElement parentElement)
        {
            PropertyDescriptor = propertyDescriptor;
            Instance = instance;
            ParentElement = parentElement;
            DisplayName = propertyDescriptor.DisplayName;
            Description = propertyDescriptor.Description;
            Category = propertyDescriptor.Category;
            IsReadOnly = propertyDescriptor.IsReadOnly;
            PropertyOrder = propertyDescriptor.Attributes.OfType<PropertyOrderAttribute>().Select(a => a.Order).DefaultIfEmpty(int.MaxValue).First();
            IsExpandable = propertyDescriptor.Attributes.OfType<ExpandableObjectAttribute>().Any();
            Reload();
        }

        public PropertyDescriptor PropertyDescriptor { get; }

        public string PropertyName => PropertyDescriptor.Name;

        public Type PropertyType => PropertyDescriptor.PropertyType;

        public object Instance { get; }

        /// <summary>
        /// Reads the value again from the object, without writing it back.
        /// </summary>
        internal void Reload()
        {
            _isLoading = true;
            try
            {
                Value = PropertyDescriptor.GetValue(Instance);
            }
            finally
            {
                _isLoading = false;
            }

            Properties.Clear();
            if (IsExpandable && Value != null)
                foreach (var item in PropertyGrid.CreateItems(Value, this))
                    Properties.Add(item);
        }

        protected override void OnValueChanged(object oldValue, object newValue)
        {
            if (_isLoading)
                return;

            if (!IsReadOnly && !Equals(PropertyDescriptor.GetValue(Instance), newValue))
                PropertyDescriptor.SetValue(Instance, newValue);

            // Raised on the owning grid, so that it arrives whether or not the item is shown.
            var parent = ParentElement;
            while (parent is PropertyItemBase parentItem)
                parent = parentItem.ParentElement;
            (parent ?? this).RaiseEvent(new PropertyValueChangedEventArgs(PropertyGrid.PropertyValueChangedEvent, this, oldValue, newValue));
        }
    }
}
