// Stand-in for Xceed's Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid control.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public delegate void PropertyValueChangedEventHandler(object sender, PropertyValueChangedEventArgs e);

    public class PropertyValueChangedEventArgs : RoutedEventArgs
    {
        public PropertyValueChangedEventArgs(RoutedEvent routedEvent, object source, object oldValue, object newValue)
            : base(routedEvent, source)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }

    /// <summary>
    /// Lists the browsable properties of the selected object, ordered by category order and property order,
    /// each with an editor taken from the editor definitions, the property's EditorAttribute, or a text box.
    /// </summary>
    public class PropertyGrid : Control
    {
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register("SelectedObject", typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).Update()));

        public static readonly DependencyProperty EditorDefinitionsProperty =
            DependencyProperty.Register("EditorDefinitions", typeof(EditorDefinitionCollection), typeof(PropertyGrid), new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).Update()));

        public static readonly RoutedEvent PropertyValueChangedEvent =
            EventManager.RegisterRoutedEvent("PropertyValueChanged", RoutingStrategy.Bubble, typeof(PropertyValueChangedEventHandler), typeof(PropertyGrid));

        private ScrollViewer _scrollViewer;

        public PropertyGrid()
        {
            Template = CreateDefaultTemplate();
            Resources.Add(typeof(PropertyItem), CreateItemStyle());
        }

        public event PropertyValueChangedEventHandler PropertyValueChanged
        {
            add => AddHandler(PropertyValueChangedEvent, value);
            remove => RemoveHandler(PropertyValueChangedEvent, value);
        }

        public object SelectedObject
        {
            get => GetValue(SelectedObjectProperty);
            set => SetValue(SelectedObjectProperty, value);
        }

        public EditorDefinitionCollection EditorDefinitions
        {
            get => (EditorDefinitionCollection)GetValue(EditorDefinitionsProperty);
            set => SetValue(EditorDefinitionsProperty, value);
        }

        public ObservableCollection<PropertyItem> Properties { get; } = new ObservableCollection<PropertyItem>();

        /// <summary>
        /// Builds the property items of the selected object again.
        /// </summary>
        public void Update()
        {
            Properties.Clear();
            if (SelectedObject == null)
                return;

            foreach (var item in CreateItems(SelectedObject, this))
                Properties.Add(item);
        }

        public double GetScrollPosition()
        {
            return _scrollViewer?.VerticalOffset ?? 0;
        }

        public void ScrollToPosition(double position)
        {
            _scrollViewer?.ScrollToVerticalOffset(position);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _scrollViewer = GetTemplateChild("PART_ScrollViewer") as ScrollViewer;
        }

        internal static IEnumerable<PropertyItem> CreateItems(object instance, FrameworkElement parent)
        {
            var grid = parent as PropertyGrid;
            for (var element = parent; grid == null && element is PropertyItemBase item; element = item.ParentElement)
                grid = item.ParentElement as PropertyGrid;

            var items = TypeDescriptor.GetProperties(instance)
                                      .Cast<PropertyDescriptor>()
                                      .Where(d => d.IsBrowsable)
                                      .Select(d => new PropertyItem(d, instance, parent))
                                      .ToList();

            var categoryOrders = TypeDescriptor.GetAttributes(instance).OfType<CategoryOrderAttribute>().ToList();
            int CategoryOrder(PropertyItem item) =>
                categoryOrders.Where(a => a.CategoryValue == item.Category).Select(a => a.Order).DefaultIfEmpty(int.MaxValue).First();

            var ordered = items.OrderBy(CategoryOrder).ThenBy(i => i.Category).ThenBy(i => i.PropertyOrder).ThenBy(i => i.DisplayName).ToList();
            foreach (var item in ordered)
                item.Editor = CreateEditor(item, grid?.EditorDefinitions);
            return ordered;
        }

        private static FrameworkElement CreateEditor(PropertyItem item, EditorDefinitionCollection definitions)
        {
            var definition = definitions?[item.PropertyName] ?? definitions?[item.PropertyType];
            if (definition != null)
                return definition.GenerateEditingElement(item);

            var editorAttribute = item.PropertyDescriptor.Attributes.OfType<EditorAttribute>().FirstOrDefault();
            var editorType = editorAttribute == null ? null : Type.GetType(editorAttribute.EditorTypeName);
            if (editorType != null && typeof(ITypeEditor).IsAssignableFrom(editorType))
                return ((ITypeEditor)Activator.CreateInstance(editorType)).ResolveEditor(item);

            if (item.IsExpandable)
                return new TextBlock { Text = item.Value?.ToString() };

            var textBox = new TextBox { IsReadOnly = item.IsReadOnly };
            textBox.SetBinding(TextBox.TextProperty, new Binding(nameof(CustomPropertyItem.Value)) { Source = item, Mode = item.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay });
            return textBox;
        }

        private static Style CreateItemStyle()
        {
            // Row of an item: its name, its editor, then the items of its value when expandable.
            var itemTemplate = new ControlTemplate(typeof(PropertyItemBase));
            var row = new FrameworkElementFactory(typeof(StackPanel));
            var header = new FrameworkElementFactory(typeof(DockPanel));
            var name = new FrameworkElementFactory(typeof(TextBlock));
            name.SetValue(FrameworkElement.WidthProperty, 150.0);
            name.SetBinding(TextBlock.TextProperty, new Binding(nameof(PropertyItemBase.DisplayName)) { RelativeSource = RelativeSource.TemplatedParent });
            name.SetBinding(FrameworkElement.ToolTipProperty, new Binding(nameof(PropertyItemBase.Description)) { RelativeSource = RelativeSource.TemplatedParent });
            var editor = new FrameworkElementFactory(typeof(ContentPresenter));
            editor.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(PropertyItemBase.Editor)) { RelativeSource = RelativeSource.TemplatedParent });
            header.AppendChild(name);
            header.AppendChild(editor);
            var children = new FrameworkElementFactory(typeof(ItemsControl));
            children.SetValue(FrameworkElement.MarginProperty, new Thickness(15, 0, 0, 0));
            children.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(PropertyItemBase.Properties)) { RelativeSource = RelativeSource.TemplatedParent });
            row.AppendChild(header);
            row.AppendChild(children);
            itemTemplate.VisualTree = row;

            var itemStyle = new Style(typeof(PropertyItem));
            itemStyle.Setters.Add(new Setter(TemplateProperty, itemTemplate));
            return itemStyle;
        }

        private static ControlTemplate CreateDefaultTemplate()
        {
            var template = new ControlTemplate(typeof(PropertyGrid));
            var scrollViewer = new FrameworkElementFactory(typeof(ScrollViewer), "PART_ScrollViewer");
            scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            var list = new FrameworkElementFactory(typeof(ItemsControl));
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(Properties)) { RelativeSource = RelativeSource.TemplatedParent });
            scrollViewer.AppendChild(list);
            template.VisualTree = scrollViewer;
            return template;
        }
    }
}
