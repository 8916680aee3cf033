// Stand-in for WPF's PresentationFramework where the runtime's is missing or partial (Mono): the types and members that the project's assemblies
// use, with their signatures; nothing is drawn. Members hold their values or return defaults; the files beside this one
// give the pieces that need behaviour.
namespace Microsoft.Win32
{
    public partial class CommonDialog
    {
        public CommonDialog() { }
        public global::System.Nullable<bool> ShowDialog() { return default; }
        public global::System.Nullable<bool> ShowDialog(global::System.Windows.Window p0) { return default; }
    }
    public partial class FileDialog : global::Microsoft.Win32.CommonDialog
    {
        public FileDialog() { }
        public string DefaultExt { get; set; }
        public string FileName { get; set; }
        public string[] FileNames { get; set; }
        public string Filter { get; set; }
        public string InitialDirectory { get; set; }
        public string Title { get; set; }
    }
    public partial class OpenFileDialog : global::Microsoft.Win32.FileDialog
    {
        public OpenFileDialog() { }
        public bool Multiselect { get; set; }
    }
    public partial class SaveFileDialog : global::Microsoft.Win32.FileDialog
    {
        public SaveFileDialog() { }
    }
}
namespace System.ComponentModel
{
    public static partial class DesignerProperties
    {
        public static bool GetIsInDesignMode(global::System.Windows.DependencyObject p0) { return default; }
    }
}
namespace System.Windows
{
    public partial class Application : global::System.Windows.Threading.DispatcherObject
    {
        public static global::System.Windows.Application Current { get; set; }
        public event global::System.Windows.Threading.DispatcherUnhandledExceptionEventHandler DispatcherUnhandledException;
        public static global::System.Windows.Resources.StreamResourceInfo GetResourceStream(global::System.Uri p0) { return default; }
        public global::System.Windows.ResourceDictionary Resources { get; set; } = new global::System.Windows.ResourceDictionary();
        public object TryFindResource(object p0) { return default; }
    }
    public partial class DataTemplate : global::System.Windows.FrameworkTemplate
    {
        public DataTemplate() { }
    }
    public partial class DataTemplateKey : global::System.Windows.TemplateKey
    {
        public DataTemplateKey() { }
        public DataTemplateKey(object p0) { }
    }
    public partial class FrameworkContentElement : global::System.Windows.ContentElement
    {
        public FrameworkContentElement() { }
    }
    public partial class FrameworkElement : global::System.Windows.UIElement
    {
        public FrameworkElement() { }
        public double ActualHeight { get; set; }
        public double ActualWidth { get; set; }
        public bool ApplyTemplate() { return default; }
        public void BringIntoView() { }
        public void BringIntoView(global::System.Windows.Rect p0) { }
        public global::System.Windows.Input.Cursor Cursor { get; set; }
        public object DataContext { get; set; }
        public event global::System.Windows.DependencyPropertyChangedEventHandler DataContextChanged;
        public object FindResource(object p0) { return default; }
        public global::System.Windows.DependencyObject GetTemplateChild(string p0) { return default; }
        public double Height { get; set; }
        public event global::System.Windows.RoutedEventHandler Loaded;
        public static readonly global::System.Windows.DependencyProperty MarginProperty = global::System.Windows.StandIn.Register("Margin", typeof(global::System.Windows.Thickness), typeof(FrameworkElement), false);
        public double MaxHeight { get; set; }
        public double MaxWidth { get; set; }
        public string Name { get; set; }
        public void OnApplyTemplate() { }
        public global::System.Windows.ResourceDictionary Resources { get; set; } = new global::System.Windows.ResourceDictionary();
        public global::System.Windows.Data.BindingExpressionBase SetBinding(global::System.Windows.DependencyProperty p0, global::System.Windows.Data.BindingBase p1) { return default; }
        public global::System.Windows.Data.BindingExpression SetBinding(global::System.Windows.DependencyProperty p0, string p1) { return default; }
        public event global::System.Windows.SizeChangedEventHandler SizeChanged;
        public object ToolTip { get; set; }
        public static readonly global::System.Windows.DependencyProperty ToolTipProperty = global::System.Windows.StandIn.Register("ToolTip", typeof(object), typeof(FrameworkElement), false);
        public object TryFindResource(object p0) { return default; }
        public double Width { get; set; }
        public static readonly global::System.Windows.DependencyProperty WidthProperty = global::System.Windows.StandIn.Register("Width", typeof(double), typeof(FrameworkElement), false);
    }
    public partial class FrameworkElementFactory
    {
        public FrameworkElementFactory() { }
        public FrameworkElementFactory(global::System.Type p0) { }
        public FrameworkElementFactory(string p0) { }
        public FrameworkElementFactory(global::System.Type p0, string p1) { }
        public void AppendChild(global::System.Windows.FrameworkElementFactory p0) { }
        public void SetBinding(global::System.Windows.DependencyProperty p0, global::System.Windows.Data.BindingBase p1) { }
        public void SetValue(global::System.Windows.DependencyProperty p0, object p1) { }
    }
    public partial class FrameworkPropertyMetadata : global::System.Windows.UIPropertyMetadata
    {
        public FrameworkPropertyMetadata() { }
        public FrameworkPropertyMetadata(object p0) { }
        public FrameworkPropertyMetadata(global::System.Windows.PropertyChangedCallback p0) { }
        public FrameworkPropertyMetadata(global::System.Windows.PropertyChangedCallback p0, global::System.Windows.CoerceValueCallback p1) { }
        public FrameworkPropertyMetadata(object p0, global::System.Windows.PropertyChangedCallback p1) { }
        public FrameworkPropertyMetadata(object p0, global::System.Windows.PropertyChangedCallback p1, global::System.Windows.CoerceValueCallback p2) { }
        public FrameworkPropertyMetadata(object p0, global::System.Windows.FrameworkPropertyMetadataOptions p1) { }
        public FrameworkPropertyMetadata(object p0, global::System.Windows.FrameworkPropertyMetadataOptions p1, global::System.Windows.PropertyChangedCallback p2) { }
        public FrameworkPropertyMetadata(object p0, global::System.Windows.FrameworkPropertyMetadataOptions p1, global::System.Windows.PropertyChangedCallback p2, global::System.Windows.CoerceValueCallback p3) { }
        public FrameworkPropertyMetadata(object p0, global::System.Windows.FrameworkPropertyMetadataOptions p1, global::System.Windows.PropertyChangedCallback p2, global::System.Windows.CoerceValueCallback p3, bool p4) { }
        public FrameworkPropertyMetadata(object p0, global::System.Windows.FrameworkPropertyMetadataOptions p1, global::System.Windows.PropertyChangedCallback p2, global::System.Windows.CoerceValueCallback p3, bool p4, global::System.Windows.Data.UpdateSourceTrigger p5) { }
    }
    [System.Flags]
    public enum FrameworkPropertyMetadataOptions : int
    {
        None = 0,
        AffectsMeasure = 1,
        AffectsArrange = 2,
        AffectsParentMeasure = 4,
        AffectsParentArrange = 8,
        AffectsRender = 16,
        Inherits = 32,
        OverridesInheritanceBehavior = 64,
        NotDataBindable = 128,
        BindsTwoWayByDefault = 256,
        Journal = 1024,
        SubPropertiesDoNotAffectRender = 2048,
    }
    public partial class FrameworkTemplate : global::System.Windows.Threading.DispatcherObject
    {
        public FrameworkTemplate() { }
        public object FindName(string p0, global::System.Windows.FrameworkElement p1) { return default; }
        public global::System.Windows.DependencyObject LoadContent() { return default; }
        public global::System.Windows.DependencyObject LoadContent(global::System.Windows.DependencyObject p0, global::System.Collections.Generic.List<global::System.Windows.DependencyObject> p1) { return default; }
        public global::System.Windows.FrameworkElementFactory VisualTree { get; set; }
    }
    public partial struct GridLength
    {
        public static global::System.Windows.GridLength Auto { get; set; }
    }
    public static partial class LogicalTreeHelper
    {
        public static global::System.Windows.DependencyObject GetParent(global::System.Windows.DependencyObject p0) { return default; }
    }
    public partial class RequestBringIntoViewEventArgs : global::System.Windows.RoutedEventArgs
    {
        public RequestBringIntoViewEventArgs() { }
    }
    public partial class ResourceKey : global::System.Windows.Markup.MarkupExtension
    {
        public ResourceKey() { }
        public override object ProvideValue(global::System.IServiceProvider p0) => default;
    }
    public partial class ResourceReferenceKeyNotFoundException : global::System.InvalidOperationException
    {
        public ResourceReferenceKeyNotFoundException() { }
    }
    public partial class RoutedPropertyChangedEventArgs<T> : global::System.Windows.RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs() { }
        public T NewValue { get; set; }
    }
    public delegate void RoutedPropertyChangedEventHandler<T>(object p0, global::System.Windows.RoutedPropertyChangedEventArgs<T> p1);
    public partial class Setter : global::System.Windows.SetterBase
    {
        public Setter() { }
        public Setter(global::System.Windows.DependencyProperty p0, object p1) { }
        public Setter(global::System.Windows.DependencyProperty p0, object p1, string p2) { }
    }
    public partial class SetterBase
    {
        public SetterBase() { }
    }
    public partial class SetterBaseCollection : global::System.Collections.ObjectModel.Collection<global::System.Windows.SetterBase>
    {
        public SetterBaseCollection() { }
    }
    public partial class SizeChangedEventArgs : global::System.Windows.RoutedEventArgs
    {
        public SizeChangedEventArgs() { }
    }
    public delegate void SizeChangedEventHandler(object p0, global::System.Windows.SizeChangedEventArgs p1);
    public partial class Style : global::System.Windows.Threading.DispatcherObject
    {
        public Style() { }
        public Style(global::System.Type p0) { }
        public Style(global::System.Type p0, global::System.Windows.Style p1) { }
        public global::System.Windows.SetterBaseCollection Setters { get; set; } = new global::System.Windows.SetterBaseCollection();
    }
    public static partial class SystemColors
    {
        public static global::System.Windows.Media.SolidColorBrush HighlightBrush { get; set; }
    }
    public partial class TemplateKey : global::System.Windows.ResourceKey
    {
        public TemplateKey() { }
    }
    public partial class TemplatePartAttribute : global::System.Attribute
    {
        public TemplatePartAttribute() { }
        public string Name { get; set; }
        public global::System.Type Type { get; set; }
    }
    public partial struct Thickness
    {
        public Thickness(double p0) { }
        public Thickness(double p0, double p1, double p2, double p3) { }
    }
    public partial class Window : global::System.Windows.Controls.ContentControl
    {
        public Window() { }
        public Window(bool p0) { }
        public void Close() { }
        public event global::System.EventHandler Closed;
        public event global::System.EventHandler ContentRendered;
        public void DragMove() { }
        public void Hide() { }
        public double Left { get; set; }
        public event global::System.EventHandler LocationChanged;
        public void OnClosed(global::System.EventArgs p0) { }
        public global::System.Windows.Window Owner { get; set; }
        public void Show() { }
        public global::System.Nullable<bool> ShowDialog() { return default; }
        public global::System.Windows.SizeToContent SizeToContent { get; set; }
        public string Title { get; set; }
        public double Top { get; set; }
        public bool Topmost { get; set; }
        public global::System.Windows.WindowStartupLocation WindowStartupLocation { get; set; }
        public global::System.Windows.WindowState WindowState { get; set; }
    }
    public enum WindowStartupLocation : int
    {
        Manual = 0,
        CenterScreen = 1,
        CenterOwner = 2,
    }
    public enum WindowState : int
    {
        Normal = 0,
        Minimized = 1,
        Maximized = 2,
    }
}
namespace System.Windows.Controls
{
    public partial class Border : global::System.Windows.Controls.Decorator
    {
        public Border() { }
    }
    public partial class Button : global::System.Windows.Controls.Primitives.ButtonBase
    {
        public Button() { }
    }
    public partial class ColumnDefinition : global::System.Windows.Controls.DefinitionBase
    {
        public ColumnDefinition() { }
        public global::System.Windows.GridLength Width { get; set; }
    }
    public partial class ColumnDefinitionCollection
    {
        public ColumnDefinitionCollection() { }
        public global::System.Windows.Controls.ColumnDefinition this[int p0] { get => default; set { } }
    }
    public partial class ContentControl : global::System.Windows.Controls.Control
    {
        public ContentControl() { }
        public object Content { get; set; }
        public void OnContentChanged(object p0, object p1) { }
    }
    public partial class ContentPresenter : global::System.Windows.FrameworkElement
    {
        public ContentPresenter() { }
        public static readonly global::System.Windows.DependencyProperty ContentProperty = global::System.Windows.StandIn.Register("Content", typeof(object), typeof(ContentPresenter), false);
    }
    public partial class ContextMenu : global::System.Windows.Controls.Primitives.MenuBase
    {
        public ContextMenu() { }
    }
    public partial class Control : global::System.Windows.FrameworkElement
    {
        public Control() { }
        public global::System.Windows.Media.Brush Background { get; set; }
        public event global::System.Windows.Input.MouseButtonEventHandler MouseDoubleClick;
        public global::System.Windows.Controls.ControlTemplate Template { get; set; }
        public static readonly global::System.Windows.DependencyProperty TemplateProperty = global::System.Windows.StandIn.Register("Template", typeof(global::System.Windows.Controls.ControlTemplate), typeof(Control), false);
    }
    public partial class ControlTemplate : global::System.Windows.FrameworkTemplate
    {
        public ControlTemplate() { }
        public ControlTemplate(global::System.Type p0) { }
    }
    public partial class DataGrid : global::System.Windows.Controls.Primitives.MultiSelector
    {
        public DataGrid() { }
        public global::System.Collections.ObjectModel.ObservableCollection<global::System.Windows.Controls.DataGridColumn> Columns { get; set; } = new global::System.Collections.ObjectModel.ObservableCollection<global::System.Windows.Controls.DataGridColumn>();
    }
    public partial class DataGridBoundColumn : global::System.Windows.Controls.DataGridColumn
    {
        public DataGridBoundColumn() { }
        public global::System.Windows.Data.BindingBase Binding { get; set; }
    }
    public partial class DataGridColumn : global::System.Windows.DependencyObject
    {
        public DataGridColumn() { }
        public object Header { get; set; }
        public global::System.Windows.Controls.DataGridLength Width { get; set; }
    }
    public partial struct DataGridLength
    {
        public DataGridLength(double p0) { }
        public DataGridLength(double p0, global::System.Windows.Controls.DataGridLengthUnitType p1) { }
        public DataGridLength(double p0, global::System.Windows.Controls.DataGridLengthUnitType p1, double p2, double p3) { }
    }
    public enum DataGridLengthUnitType : int
    {
        Auto = 0,
        Pixel = 1,
        SizeToCells = 2,
        SizeToHeader = 3,
        Star = 4,
    }
    public partial class DataGridTextColumn : global::System.Windows.Controls.DataGridBoundColumn
    {
        public DataGridTextColumn() { }
    }
    public partial class DataTemplateSelector
    {
        public DataTemplateSelector() { }
        public global::System.Windows.DataTemplate SelectTemplate(object p0, global::System.Windows.DependencyObject p1) { return default; }
    }
    public partial class Decorator : global::System.Windows.FrameworkElement
    {
        public Decorator() { }
    }
    public partial class DefinitionBase : global::System.Windows.FrameworkContentElement
    {
        public DefinitionBase() { }
    }
    public partial class DockPanel : global::System.Windows.Controls.Panel
    {
        public DockPanel() { }
    }
    public partial class Expander : global::System.Windows.Controls.HeaderedContentControl
    {
        public Expander() { }
        public event global::System.Windows.RoutedEventHandler Collapsed;
        public event global::System.Windows.RoutedEventHandler Expanded;
    }
    public partial class Grid : global::System.Windows.Controls.Panel
    {
        public Grid() { }
        public global::System.Windows.Controls.ColumnDefinitionCollection ColumnDefinitions { get; set; }
        public global::System.Windows.Controls.RowDefinitionCollection RowDefinitions { get; set; }
    }
    public partial class HeaderedContentControl : global::System.Windows.Controls.ContentControl
    {
        public HeaderedContentControl() { }
    }
    public partial class HeaderedItemsControl : global::System.Windows.Controls.ItemsControl
    {
        public HeaderedItemsControl() { }
    }
    public partial class Image : global::System.Windows.FrameworkElement
    {
        public Image() { }
    }
    public partial class ItemCollection : global::System.Windows.Data.CollectionView
    {
        public ItemCollection() { }
    }
    public partial class ItemContainerGenerator
    {
        public ItemContainerGenerator() { }
        public global::System.Windows.DependencyObject ContainerFromIndex(int p0) { return default; }
        public global::System.Windows.DependencyObject ContainerFromItem(object p0) { return default; }
    }
    public partial class ItemsControl : global::System.Windows.Controls.Control
    {
        public ItemsControl() { }
        public bool HasItems { get; set; }
        public global::System.Windows.Controls.ItemContainerGenerator ItemContainerGenerator { get; set; }
        public global::System.Windows.Controls.ItemCollection Items { get; set; }
        public global::System.Collections.IEnumerable ItemsSource { get; set; }
        public static readonly global::System.Windows.DependencyProperty ItemsSourceProperty = global::System.Windows.StandIn.Register("ItemsSource", typeof(global::System.Collections.IEnumerable), typeof(ItemsControl), false);
    }
    public partial class ItemsPresenter : global::System.Windows.FrameworkElement
    {
        public ItemsPresenter() { }
    }
    public partial class ListBox : global::System.Windows.Controls.Primitives.Selector
    {
        public ListBox() { }
        public void ScrollIntoView(object p0) { }
        public global::System.Collections.IList SelectedItems { get; set; }
        public global::System.Windows.Controls.SelectionMode SelectionMode { get; set; }
    }
    public partial class ListBoxItem : global::System.Windows.Controls.ContentControl
    {
        public ListBoxItem() { }
    }
    public partial class MenuItem : global::System.Windows.Controls.HeaderedItemsControl
    {
        public MenuItem() { }
    }
    public partial class Panel : global::System.Windows.FrameworkElement
    {
        public Panel() { }
        public global::System.Windows.Controls.UIElementCollection Children { get; set; }
    }
    public partial class PasswordBox : global::System.Windows.Controls.Control
    {
        public PasswordBox() { }
        public void Clear() { }
        public string Password { get; set; }
        public global::System.Security.SecureString SecurePassword { get; set; }
    }
    public partial class RowDefinition : global::System.Windows.Controls.DefinitionBase
    {
        public RowDefinition() { }
        public global::System.Windows.GridLength Height { get; set; }
        public double MinHeight { get; set; }
    }
    public partial class RowDefinitionCollection
    {
        public RowDefinitionCollection() { }
        public global::System.Windows.Controls.RowDefinition this[int p0] { get => default; set { } }
    }
    public enum ScrollBarVisibility : int
    {
        Disabled = 0,
        Auto = 1,
        Hidden = 2,
        Visible = 3,
    }
    public partial class ScrollViewer : global::System.Windows.Controls.ContentControl
    {
        public ScrollViewer() { }
        public void ScrollToVerticalOffset(double p0) { }
        public double VerticalOffset { get; set; }
        public static readonly global::System.Windows.DependencyProperty VerticalScrollBarVisibilityProperty = global::System.Windows.StandIn.Register("VerticalScrollBarVisibility", typeof(global::System.Windows.Controls.ScrollBarVisibility), typeof(ScrollViewer), false);
    }
    public partial class SelectionChangedEventArgs : global::System.Windows.RoutedEventArgs
    {
        public SelectionChangedEventArgs() { }
        public global::System.Collections.IList AddedItems { get; set; }
        public global::System.Collections.IList RemovedItems { get; set; }
    }
    public delegate void SelectionChangedEventHandler(object p0, global::System.Windows.Controls.SelectionChangedEventArgs p1);
    public enum SelectionMode : int
    {
        Single = 0,
        Multiple = 1,
        Extended = 2,
    }
    public partial class Slider : global::System.Windows.Controls.Primitives.RangeBase
    {
        public Slider() { }
    }
    public partial class StackPanel : global::System.Windows.Controls.Panel
    {
        public StackPanel() { }
    }
    public partial class TabControl : global::System.Windows.Controls.Primitives.Selector
    {
        public TabControl() { }
    }
    public partial class TextBlock : global::System.Windows.FrameworkElement
    {
        public TextBlock() { }
        public TextBlock(global::System.Windows.Documents.Inline p0) { }
        public string Text { get; set; }
        public static readonly global::System.Windows.DependencyProperty TextProperty = global::System.Windows.StandIn.Register("Text", typeof(string), typeof(TextBlock), false);
    }
    public partial class TextBox : global::System.Windows.Controls.Primitives.TextBoxBase
    {
        public TextBox() { }
        public string Text { get; set; }
        public static readonly global::System.Windows.DependencyProperty TextProperty = global::System.Windows.StandIn.Register("Text", typeof(string), typeof(TextBox), false);
    }
    public partial class ToolTip : global::System.Windows.Controls.ContentControl
    {
        public ToolTip() { }
    }
    public partial class TreeView : global::System.Windows.Controls.ItemsControl
    {
        public TreeView() { }
        public object SelectedItem { get; set; }
        public event global::System.Windows.RoutedPropertyChangedEventHandler<object> SelectedItemChanged;
    }
    public partial class TreeViewItem : global::System.Windows.Controls.HeaderedItemsControl
    {
        public TreeViewItem() { }
        public bool IsExpanded { get; set; }
        public static readonly global::System.Windows.DependencyProperty IsExpandedProperty = global::System.Windows.StandIn.Register("IsExpanded", typeof(bool), typeof(TreeViewItem), false);
        public bool IsSelected { get; set; }
        public static readonly global::System.Windows.DependencyProperty IsSelectedProperty = global::System.Windows.StandIn.Register("IsSelected", typeof(bool), typeof(TreeViewItem), false);
    }
    public partial class UIElementCollection
    {
        public UIElementCollection() { }
    }
    public partial class UserControl : global::System.Windows.Controls.ContentControl
    {
        public UserControl() { }
    }
    public partial class ValidationResult
    {
        public ValidationResult(bool p0, object p1) { }
        public static global::System.Windows.Controls.ValidationResult ValidResult { get; set; }
    }
    public partial class ValidationRule
    {
        public ValidationRule() { }
        public ValidationRule(global::System.Windows.Controls.ValidationStep p0, bool p1) { }
    }
    public enum ValidationStep : int
    {
        RawProposedValue = 0,
        ConvertedProposedValue = 1,
        UpdatedValue = 2,
        CommittedValue = 3,
    }
    public partial class Viewbox : global::System.Windows.Controls.Decorator
    {
        public Viewbox() { }
        public global::System.Windows.Media.Stretch Stretch { get; set; }
    }
    public partial class VirtualizingPanel : global::System.Windows.Controls.Panel
    {
        public VirtualizingPanel() { }
        public void BringIndexIntoView(int p0) { }
    }
    public partial class VirtualizingStackPanel : global::System.Windows.Controls.VirtualizingPanel
    {
        public VirtualizingStackPanel() { }
    }
}
namespace System.Windows.Controls.Primitives
{
    public partial class ButtonBase : global::System.Windows.Controls.ContentControl
    {
        public ButtonBase() { }
    }
    public partial class MenuBase : global::System.Windows.Controls.ItemsControl
    {
        public MenuBase() { }
    }
    public partial class MultiSelector : global::System.Windows.Controls.Primitives.Selector
    {
        public MultiSelector() { }
    }
    public partial class RangeBase : global::System.Windows.Controls.Control
    {
        public RangeBase() { }
    }
    public partial class Selector : global::System.Windows.Controls.ItemsControl
    {
        public Selector() { }
        public int SelectedIndex { get; set; }
        public object SelectedItem { get; set; }
        public event global::System.Windows.Controls.SelectionChangedEventHandler SelectionChanged;
    }
    public partial class TextBoxBase : global::System.Windows.Controls.Control
    {
        public TextBoxBase() { }
        public bool IsReadOnly { get; set; }
    }
    public partial class ToggleButton : global::System.Windows.Controls.Primitives.ButtonBase
    {
        public ToggleButton() { }
        public event global::System.Windows.RoutedEventHandler Checked;
        public global::System.Nullable<bool> IsChecked { get; set; }
        public event global::System.Windows.RoutedEventHandler Unchecked;
    }
}
namespace System.Windows.Data
{
    public partial class Binding : global::System.Windows.Data.BindingBase
    {
        public Binding() { }
        public Binding(string p0) { }
        public global::System.Windows.Data.IValueConverter Converter { get; set; }
        public global::System.Windows.Data.BindingMode Mode { get; set; }
        public global::System.Windows.Data.RelativeSource RelativeSource { get; set; }
        public object Source { get; set; }
    }
    public partial class BindingBase : global::System.Windows.Markup.MarkupExtension
    {
        public BindingBase() { }
        public override object ProvideValue(global::System.IServiceProvider p0) => default;
    }
    public partial class BindingExpression : global::System.Windows.Data.BindingExpressionBase
    {
        public BindingExpression() { }
    }
    public partial class BindingExpressionBase : global::System.Windows.Expression
    {
        public BindingExpressionBase() { }
    }
    public enum BindingMode : int
    {
        TwoWay = 0,
        OneWay = 1,
        OneTime = 2,
        OneWayToSource = 3,
        Default = 4,
    }
    public static partial class BindingOperations
    {
        public static void EnableCollectionSynchronization(global::System.Collections.IEnumerable p0, object p1, global::System.Windows.Data.CollectionSynchronizationCallback p2) { }
        public static void EnableCollectionSynchronization(global::System.Collections.IEnumerable p0, object p1) { }
    }
    public delegate void CollectionSynchronizationCallback(global::System.Collections.IEnumerable p0, object p1, global::System.Action p2, bool p3);
    public partial class CollectionView : global::System.Windows.Threading.DispatcherObject
    {
        public CollectionView() { }
        public bool CanSort { get; set; }
        public int Count { get; set; }
        public int CurrentPosition { get; set; }
        public global::System.Predicate<object> Filter { get; set; }
        public object GetItemAt(int p0) { return default; }
        public int IndexOf(object p0) { return default; }
        public bool MoveCurrentTo(object p0) { return default; }
        public bool MoveCurrentToFirst() { return default; }
        public bool MoveCurrentToLast() { return default; }
        public bool MoveCurrentToPosition(int p0) { return default; }
        public void Refresh() { }
        public global::System.ComponentModel.SortDescriptionCollection SortDescriptions { get; set; } = new global::System.ComponentModel.SortDescriptionCollection();
    }
    public partial class CollectionViewSource : global::System.Windows.DependencyObject
    {
        public CollectionViewSource() { }
        public static global::System.ComponentModel.ICollectionView GetDefaultView(object p0) { return default; }
        public bool IsLiveFilteringRequested { get; set; }
        public global::System.Collections.ObjectModel.ObservableCollection<string> LiveFilteringProperties { get; set; } = new global::System.Collections.ObjectModel.ObservableCollection<string>();
        public object Source { get; set; }
        public global::System.ComponentModel.ICollectionView View { get; set; }
    }
    public partial interface IValueConverter
    {
        object Convert(object p0, global::System.Type p1, object p2, global::System.Globalization.CultureInfo p3);
        object ConvertBack(object p0, global::System.Type p1, object p2, global::System.Globalization.CultureInfo p3);
    }
    public partial class ListCollectionView : global::System.Windows.Data.CollectionView
    {
        public ListCollectionView() { }
        public void RemoveAt(int p0) { }
    }
    public partial class PropertyGroupDescription : global::System.ComponentModel.GroupDescription
    {
        public PropertyGroupDescription() { }
        public PropertyGroupDescription(string p0) { }
        public PropertyGroupDescription(string p0, global::System.Windows.Data.IValueConverter p1) { }
        public PropertyGroupDescription(string p0, global::System.Windows.Data.IValueConverter p1, global::System.StringComparison p2) { }
    }
    public partial class RelativeSource : global::System.Windows.Markup.MarkupExtension
    {
        public RelativeSource() { }
        public override object ProvideValue(global::System.IServiceProvider p0) => default;
        public static global::System.Windows.Data.RelativeSource TemplatedParent { get; set; }
    }
    public enum UpdateSourceTrigger : int
    {
        Default = 0,
        PropertyChanged = 1,
        LostFocus = 2,
        Explicit = 3,
    }
}
namespace System.Windows.Documents
{
    public partial class Adorner : global::System.Windows.FrameworkElement
    {
        public Adorner() { }
        public Adorner(global::System.Windows.UIElement p0) { }
        public global::System.Windows.UIElement AdornedElement { get; set; }
    }
    public partial class Inline : global::System.Windows.Documents.TextElement
    {
        public Inline() { }
    }
    public partial class TextElement : global::System.Windows.FrameworkContentElement
    {
        public TextElement() { }
    }
}
namespace System.Windows.Interop
{
    public partial class WindowInteropHelper
    {
        public WindowInteropHelper() { }
        public WindowInteropHelper(global::System.Windows.Window p0) { }
        public global::System.IntPtr EnsureHandle() { return default; }
        public global::System.IntPtr Handle { get; set; }
        public global::System.IntPtr Owner { get; set; }
    }
}
namespace System.Windows.Markup
{
    public partial class ParserContext
    {
        public ParserContext() { }
        public ParserContext(global::System.Xml.XmlParserContext p0) { }
        public ParserContext(global::System.Xml.XmlReader p0) { }
        public ParserContext(global::System.Windows.Markup.ParserContext p0) { }
        public global::System.Windows.Markup.XmlnsDictionary XmlnsDictionary { get; set; } = new global::System.Windows.Markup.XmlnsDictionary();
    }
    public enum XamlParseMode : int
    {
        Uninitialized = 0,
        Synchronous = 1,
        Asynchronous = 2,
    }
    public partial class XamlReader
    {
        public XamlReader() { }
        public static object Load(global::System.IO.Stream p0) { return default; }
        public static object Load(global::System.Xml.XmlReader p0) { return default; }
        public static object Load(global::System.IO.Stream p0, global::System.Windows.Markup.ParserContext p1) { return default; }
        public static object Load(global::System.IO.Stream p0, global::System.Windows.Markup.ParserContext p1, bool p2) { return default; }
        public static object Load(global::System.Xml.XmlReader p0, bool p1) { return default; }
        public static object Load(global::System.Xml.XmlReader p0, global::System.Windows.Markup.ParserContext p1, global::System.Windows.Markup.XamlParseMode p2) { return default; }
        public static object Load(global::System.Xml.XmlReader p0, global::System.Windows.Markup.ParserContext p1, global::System.Windows.Markup.XamlParseMode p2, bool p3) { return default; }
        public static object Load(global::System.Xaml.XamlReader p0, global::System.Windows.Markup.ParserContext p1) { return default; }
        public static object Load(global::System.Xaml.XamlReader p0) { return default; }
        public static object Parse(string p0) { return default; }
        public static object Parse(string p0, global::System.Windows.Markup.ParserContext p1) { return default; }
    }
    public partial class XmlnsDictionary
    {
        public XmlnsDictionary() { }
        public void Add(object p0, object p1) { }
        public void Add(string p0, string p1) { }
    }
}
namespace System.Windows.Resources
{
    public partial class StreamResourceInfo
    {
        public StreamResourceInfo() { }
        public global::System.IO.Stream Stream { get; set; }
    }
}
