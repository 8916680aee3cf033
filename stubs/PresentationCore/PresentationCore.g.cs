// Stand-in for WPF's PresentationCore where the runtime's is missing or partial (Mono): the types and members that the project's assemblies
// use, with their signatures; nothing is drawn. Members hold their values or return defaults; the files beside this one
// give the pieces that need behaviour.
namespace MS.Internal.FontFace
{
    public partial struct FontFamilyIdentifier
    {
    }
}
namespace System.Windows
{
    public static partial class Clipboard
    {
        public static void SetText(string p0) { }
        public static void SetText(string p0, global::System.Windows.TextDataFormat p1) { }
    }
    public partial class ContentElement : global::System.Windows.DependencyObject
    {
        public ContentElement() { }
    }
    [System.Flags]
    public enum DragDropEffects : int
    {
        None = 0,
        Copy = 1,
        Move = 2,
        Link = 4,
        Scroll = -2147483648,
        All = -2147483645,
    }
    public static partial class EventManager
    {
        public static void RegisterClassHandler(global::System.Type p0, global::System.Windows.RoutedEvent p1, global::System.Delegate p2) { }
        public static void RegisterClassHandler(global::System.Type p0, global::System.Windows.RoutedEvent p1, global::System.Delegate p2, bool p3) { }
        public static global::System.Windows.RoutedEvent RegisterRoutedEvent(string p0, global::System.Windows.RoutingStrategy p1, global::System.Type p2, global::System.Type p3) { return default; }
    }
    public partial class FreezableCollection<T> : global::System.Windows.Media.Animation.Animatable
    {
        public FreezableCollection() { }
        public FreezableCollection(int p0) { }
        public FreezableCollection(global::System.Collections.Generic.IEnumerable<T> p0) { }
        public void Add(T p0) { }
        public int Count { get; set; }
        public global::System.Windows.FreezableCollection<T>.Enumerator GetEnumerator() { return default; }
        public T this[int p0] { get => default; set { } }
        public void RemoveAt(int p0) { }
        public partial struct Enumerator
        {
            public T Current { get; set; }
            public bool MoveNext() { return default; }
        }
    }
    public partial interface IInputElement
    {
        void AddHandler(global::System.Windows.RoutedEvent p0, global::System.Delegate p1);
        bool CaptureMouse();
        bool CaptureStylus();
        bool Focus();
        bool Focusable { get; set; }
        event global::System.Windows.Input.KeyboardFocusChangedEventHandler GotKeyboardFocus;
        event global::System.Windows.Input.MouseEventHandler GotMouseCapture;
        event global::System.Windows.Input.StylusEventHandler GotStylusCapture;
        bool IsEnabled { get; }
        bool IsKeyboardFocused { get; }
        bool IsKeyboardFocusWithin { get; }
        bool IsMouseCaptured { get; }
        bool IsMouseDirectlyOver { get; }
        bool IsMouseOver { get; }
        bool IsStylusCaptured { get; }
        bool IsStylusDirectlyOver { get; }
        bool IsStylusOver { get; }
        event global::System.Windows.Input.KeyEventHandler KeyDown;
        event global::System.Windows.Input.KeyEventHandler KeyUp;
        event global::System.Windows.Input.KeyboardFocusChangedEventHandler LostKeyboardFocus;
        event global::System.Windows.Input.MouseEventHandler LostMouseCapture;
        event global::System.Windows.Input.StylusEventHandler LostStylusCapture;
        event global::System.Windows.Input.MouseEventHandler MouseEnter;
        event global::System.Windows.Input.MouseEventHandler MouseLeave;
        event global::System.Windows.Input.MouseButtonEventHandler MouseLeftButtonDown;
        event global::System.Windows.Input.MouseButtonEventHandler MouseLeftButtonUp;
        event global::System.Windows.Input.MouseEventHandler MouseMove;
        event global::System.Windows.Input.MouseButtonEventHandler MouseRightButtonDown;
        event global::System.Windows.Input.MouseButtonEventHandler MouseRightButtonUp;
        event global::System.Windows.Input.MouseWheelEventHandler MouseWheel;
        event global::System.Windows.Input.KeyboardFocusChangedEventHandler PreviewGotKeyboardFocus;
        event global::System.Windows.Input.KeyEventHandler PreviewKeyDown;
        event global::System.Windows.Input.KeyEventHandler PreviewKeyUp;
        event global::System.Windows.Input.KeyboardFocusChangedEventHandler PreviewLostKeyboardFocus;
        event global::System.Windows.Input.MouseButtonEventHandler PreviewMouseLeftButtonDown;
        event global::System.Windows.Input.MouseButtonEventHandler PreviewMouseLeftButtonUp;
        event global::System.Windows.Input.MouseEventHandler PreviewMouseMove;
        event global::System.Windows.Input.MouseButtonEventHandler PreviewMouseRightButtonDown;
        event global::System.Windows.Input.MouseButtonEventHandler PreviewMouseRightButtonUp;
        event global::System.Windows.Input.MouseWheelEventHandler PreviewMouseWheel;
        event global::System.Windows.Input.StylusButtonEventHandler PreviewStylusButtonDown;
        event global::System.Windows.Input.StylusButtonEventHandler PreviewStylusButtonUp;
        event global::System.Windows.Input.StylusDownEventHandler PreviewStylusDown;
        event global::System.Windows.Input.StylusEventHandler PreviewStylusInAirMove;
        event global::System.Windows.Input.StylusEventHandler PreviewStylusInRange;
        event global::System.Windows.Input.StylusEventHandler PreviewStylusMove;
        event global::System.Windows.Input.StylusEventHandler PreviewStylusOutOfRange;
        event global::System.Windows.Input.StylusSystemGestureEventHandler PreviewStylusSystemGesture;
        event global::System.Windows.Input.StylusEventHandler PreviewStylusUp;
        event global::System.Windows.Input.TextCompositionEventHandler PreviewTextInput;
        void RaiseEvent(global::System.Windows.RoutedEventArgs p0);
        void ReleaseMouseCapture();
        void ReleaseStylusCapture();
        void RemoveHandler(global::System.Windows.RoutedEvent p0, global::System.Delegate p1);
        event global::System.Windows.Input.StylusButtonEventHandler StylusButtonDown;
        event global::System.Windows.Input.StylusButtonEventHandler StylusButtonUp;
        event global::System.Windows.Input.StylusDownEventHandler StylusDown;
        event global::System.Windows.Input.StylusEventHandler StylusEnter;
        event global::System.Windows.Input.StylusEventHandler StylusInAirMove;
        event global::System.Windows.Input.StylusEventHandler StylusInRange;
        event global::System.Windows.Input.StylusEventHandler StylusLeave;
        event global::System.Windows.Input.StylusEventHandler StylusMove;
        event global::System.Windows.Input.StylusEventHandler StylusOutOfRange;
        event global::System.Windows.Input.StylusSystemGestureEventHandler StylusSystemGesture;
        event global::System.Windows.Input.StylusEventHandler StylusUp;
        event global::System.Windows.Input.TextCompositionEventHandler TextInput;
    }
    public partial class PresentationSource : global::System.Windows.Threading.DispatcherObject
    {
        public PresentationSource() { }
        public global::System.Windows.Media.CompositionTarget CompositionTarget { get; set; }
        public static global::System.Windows.PresentationSource FromVisual(global::System.Windows.Media.Visual p0) { return default; }
    }
    public partial class RoutedEvent
    {
        public RoutedEvent() { }
    }
    public partial class RoutedEventArgs : global::System.EventArgs
    {
        public RoutedEventArgs() { }
        public RoutedEventArgs(global::System.Windows.RoutedEvent p0) { }
        public RoutedEventArgs(global::System.Windows.RoutedEvent p0, object p1) { }
        public bool Handled { get; set; }
        public object OriginalSource { get; set; }
        public global::System.Windows.RoutedEvent RoutedEvent { get; set; }
    }
    public delegate void RoutedEventHandler(object p0, global::System.Windows.RoutedEventArgs p1);
    public enum RoutingStrategy : int
    {
        Tunnel = 0,
        Bubble = 1,
        Direct = 2,
    }
    public enum SizeToContent : int
    {
        Manual = 0,
        Width = 1,
        Height = 2,
        WidthAndHeight = 3,
    }
    public enum TextDataFormat : int
    {
        Text = 0,
        UnicodeText = 1,
        Rtf = 2,
        Html = 3,
        CommaSeparatedValue = 4,
        Xaml = 5,
    }
    public partial class UIElement : global::System.Windows.Media.Visual
    {
        public UIElement() { }
        public void AddHandler(global::System.Windows.RoutedEvent p0, global::System.Delegate p1) { }
        public void AddHandler(global::System.Windows.RoutedEvent p0, global::System.Delegate p1, bool p2) { }
        public static void AddHandler(global::System.Windows.DependencyObject p0, global::System.Windows.RoutedEvent p1, global::System.Delegate p2) { }
        public bool CaptureMouse() { return default; }
        public bool ClipToBounds { get; set; }
        public bool Focus() { return default; }
        public bool Focusable { get; set; }
        public event global::System.Windows.RoutedEventHandler GotFocus;
        public global::System.Windows.Input.InputBindingCollection InputBindings { get; set; } = new global::System.Windows.Input.InputBindingCollection();
        public void InvalidateVisual() { }
        public bool IsFocused { get; set; }
        public bool IsHitTestVisible { get; set; }
        public event global::System.Windows.DependencyPropertyChangedEventHandler IsVisibleChanged;
        public static readonly global::System.Windows.RoutedEvent MouseEnterEvent = global::System.Windows.EventManager.RegisterRoutedEvent("MouseEnter", global::System.Windows.RoutingStrategy.Bubble, typeof(global::System.Windows.Input.MouseEventHandler), typeof(UIElement));
        public static readonly global::System.Windows.RoutedEvent MouseLeaveEvent = global::System.Windows.EventManager.RegisterRoutedEvent("MouseLeave", global::System.Windows.RoutingStrategy.Bubble, typeof(global::System.Windows.Input.MouseEventHandler), typeof(UIElement));
        public event global::System.Windows.Input.MouseButtonEventHandler MouseLeftButtonDown;
        public static readonly global::System.Windows.RoutedEvent MouseWheelEvent = global::System.Windows.EventManager.RegisterRoutedEvent("MouseWheel", global::System.Windows.RoutingStrategy.Bubble, typeof(global::System.Windows.Input.MouseWheelEventHandler), typeof(UIElement));
        public void OnMouseDown(global::System.Windows.Input.MouseButtonEventArgs p0) { }
        public void OnMouseEnter(global::System.Windows.Input.MouseEventArgs p0) { }
        public void OnMouseLeave(global::System.Windows.Input.MouseEventArgs p0) { }
        public void OnMouseMove(global::System.Windows.Input.MouseEventArgs p0) { }
        public void OnMouseUp(global::System.Windows.Input.MouseButtonEventArgs p0) { }
        public void OnMouseWheel(global::System.Windows.Input.MouseWheelEventArgs p0) { }
        public void OnRender(global::System.Windows.Media.DrawingContext p0) { }
        public event global::System.Windows.Input.MouseButtonEventHandler PreviewMouseDown;
        public event global::System.Windows.Input.MouseButtonEventHandler PreviewMouseRightButtonDown;
        public event global::System.Windows.Input.MouseWheelEventHandler PreviewMouseWheel;
        public void RaiseEvent(global::System.Windows.RoutedEventArgs p0) { }
        public void RaiseEvent(global::System.Windows.RoutedEventArgs p0, bool p1) { }
        public void ReleaseMouseCapture() { }
        public void RemoveHandler(global::System.Windows.RoutedEvent p0, global::System.Delegate p1) { }
        public static void RemoveHandler(global::System.Windows.DependencyObject p0, global::System.Windows.RoutedEvent p1, global::System.Delegate p2) { }
        public global::System.Windows.Size RenderSize { get; set; }
        public void UpdateLayout() { }
        public global::System.Windows.Visibility Visibility { get; set; }
    }
    public partial class UIPropertyMetadata : global::System.Windows.PropertyMetadata
    {
        public UIPropertyMetadata() { }
        public UIPropertyMetadata(object p0) { }
        public UIPropertyMetadata(global::System.Windows.PropertyChangedCallback p0) { }
        public UIPropertyMetadata(object p0, global::System.Windows.PropertyChangedCallback p1) { }
        public UIPropertyMetadata(object p0, global::System.Windows.PropertyChangedCallback p1, global::System.Windows.CoerceValueCallback p2) { }
        public UIPropertyMetadata(object p0, global::System.Windows.PropertyChangedCallback p1, global::System.Windows.CoerceValueCallback p2, bool p3) { }
    }
    public enum Visibility : byte
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2,
    }
}
namespace System.Windows.Input
{
    public partial class CommandManager
    {
        public CommandManager() { }
        public static void InvalidateRequerySuggested() { }
        public static event global::System.EventHandler RequerySuggested;
    }
    public partial class Cursor
    {
        public Cursor() { }
    }
    public static partial class Cursors
    {
        public static global::System.Windows.Input.Cursor Arrow { get; set; }
        public static global::System.Windows.Input.Cursor Hand { get; set; }
        public static global::System.Windows.Input.Cursor ScrollWE { get; set; }
        public static global::System.Windows.Input.Cursor SizeAll { get; set; }
        public static global::System.Windows.Input.Cursor SizeNS { get; set; }
        public static global::System.Windows.Input.Cursor SizeNWSE { get; set; }
        public static global::System.Windows.Input.Cursor SizeWE { get; set; }
    }
    public partial class InputBinding : global::System.Windows.Freezable
    {
        public InputBinding() { }
        public global::System.Windows.Input.ICommand Command { get; set; }
    }
    public partial class InputBindingCollection
    {
        public InputBindingCollection() { }
        public InputBindingCollection(global::System.Collections.IList p0) { }
        public InputBindingCollection(global::System.Windows.DependencyObject p0) { }
        public int Add(global::System.Windows.Input.InputBinding p0) { return default; }
        public void AddRange(global::System.Collections.ICollection p0) { }
        public void Clear() { }
        public void Remove(global::System.Windows.Input.InputBinding p0) { }
    }
    public partial class InputDevice : global::System.Windows.Threading.DispatcherObject
    {
        public InputDevice() { }
    }
    public partial class InputEventArgs : global::System.Windows.RoutedEventArgs
    {
        public InputEventArgs() { }
        public int Timestamp { get; set; }
    }
    public partial class InputGesture
    {
        public InputGesture() { }
    }
    public partial class KeyBinding : global::System.Windows.Input.InputBinding
    {
        public KeyBinding() { }
        public KeyBinding(global::System.Windows.Input.ICommand p0, global::System.Windows.Input.KeyGesture p1) { }
        public KeyBinding(global::System.Windows.Input.ICommand p0, global::System.Windows.Input.Key p1, global::System.Windows.Input.ModifierKeys p2) { }
    }
    public static partial class Keyboard
    {
        public static void ClearFocus() { }
        public static global::System.Windows.Input.ModifierKeys Modifiers { get; set; }
    }
    public partial class KeyboardEventArgs : global::System.Windows.Input.InputEventArgs
    {
        public KeyboardEventArgs() { }
    }
    public partial class KeyboardFocusChangedEventArgs : global::System.Windows.Input.KeyboardEventArgs
    {
        public KeyboardFocusChangedEventArgs() { }
    }
    public delegate void KeyboardFocusChangedEventHandler(object p0, global::System.Windows.Input.KeyboardFocusChangedEventArgs p1);
    public partial class KeyEventArgs : global::System.Windows.Input.KeyboardEventArgs
    {
        public KeyEventArgs() { }
    }
    public delegate void KeyEventHandler(object p0, global::System.Windows.Input.KeyEventArgs p1);
    public partial class KeyGesture : global::System.Windows.Input.InputGesture
    {
        public KeyGesture() { }
    }
    public static partial class Mouse
    {
        public static global::System.Windows.IInputElement DirectlyOver { get; set; }
    }
    public enum MouseButton : int
    {
        Left = 0,
        Middle = 1,
        Right = 2,
        XButton1 = 3,
        XButton2 = 4,
    }
    public partial class MouseButtonEventArgs : global::System.Windows.Input.MouseEventArgs
    {
        public MouseButtonEventArgs() { }
        public global::System.Windows.Input.MouseButton ChangedButton { get; set; }
        public int ClickCount { get; set; }
    }
    public delegate void MouseButtonEventHandler(object p0, global::System.Windows.Input.MouseButtonEventArgs p1);
    public partial class MouseDevice : global::System.Windows.Input.InputDevice
    {
        public MouseDevice() { }
    }
    public partial class MouseEventArgs : global::System.Windows.Input.InputEventArgs
    {
        public MouseEventArgs() { }
        public global::System.Windows.Point GetPosition(global::System.Windows.IInputElement p0) { return default; }
        public global::System.Windows.Input.MouseDevice MouseDevice { get; set; }
    }
    public delegate void MouseEventHandler(object p0, global::System.Windows.Input.MouseEventArgs p1);
    public partial class MouseWheelEventArgs : global::System.Windows.Input.MouseEventArgs
    {
        public MouseWheelEventArgs() { }
        public MouseWheelEventArgs(global::System.Windows.Input.MouseDevice p0, int p1, int p2) { }
        public int Delta { get; set; }
    }
    public delegate void MouseWheelEventHandler(object p0, global::System.Windows.Input.MouseWheelEventArgs p1);
    public partial class StylusButtonEventArgs : global::System.Windows.Input.StylusEventArgs
    {
        public StylusButtonEventArgs() { }
    }
    public delegate void StylusButtonEventHandler(object p0, global::System.Windows.Input.StylusButtonEventArgs p1);
    public partial class StylusDownEventArgs : global::System.Windows.Input.StylusEventArgs
    {
        public StylusDownEventArgs() { }
    }
    public delegate void StylusDownEventHandler(object p0, global::System.Windows.Input.StylusDownEventArgs p1);
    public partial class StylusEventArgs : global::System.Windows.Input.InputEventArgs
    {
        public StylusEventArgs() { }
    }
    public delegate void StylusEventHandler(object p0, global::System.Windows.Input.StylusEventArgs p1);
    public partial class StylusSystemGestureEventArgs : global::System.Windows.Input.StylusEventArgs
    {
        public StylusSystemGestureEventArgs() { }
    }
    public delegate void StylusSystemGestureEventHandler(object p0, global::System.Windows.Input.StylusSystemGestureEventArgs p1);
    public partial class TextCompositionEventArgs : global::System.Windows.Input.InputEventArgs
    {
        public TextCompositionEventArgs() { }
    }
    public delegate void TextCompositionEventHandler(object p0, global::System.Windows.Input.TextCompositionEventArgs p1);
}
namespace System.Windows.Interop
{
    public partial class HwndSource : global::System.Windows.PresentationSource
    {
        public HwndSource(int p0, int p1, int p2, int p3, int p4, string p5, global::System.IntPtr p6) { }
        public HwndSource(int p0, int p1, int p2, int p3, int p4, int p5, int p6, string p7, global::System.IntPtr p8, bool p9) { }
        public HwndSource(int p0, int p1, int p2, int p3, int p4, int p5, int p6, string p7, global::System.IntPtr p8) { }
        public HwndSource(global::System.Windows.Interop.HwndSourceParameters p0) { }
    }
    public partial struct HwndSourceParameters
    {
    }
    public partial class HwndTarget : global::System.Windows.Media.CompositionTarget
    {
        public HwndTarget() { }
    }
}
namespace System.Windows.Media
{
    public partial class Brush : global::System.Windows.Media.Animation.Animatable
    {
        public Brush() { }
    }
    public partial class Brushes
    {
        public Brushes() { }
        public static global::System.Windows.Media.SolidColorBrush Black { get; set; }
        public static global::System.Windows.Media.SolidColorBrush Transparent { get; set; }
    }
    public partial struct Color
    {
        public global::System.Byte A { get; set; }
        public global::System.Byte B { get; set; }
        public static global::System.Windows.Media.Color FromArgb(global::System.Byte p0, global::System.Byte p1, global::System.Byte p2, global::System.Byte p3) { return default; }
        public global::System.Byte G { get; set; }
        public global::System.Byte R { get; set; }
    }
    public partial class ColorContext
    {
        public ColorContext() { }
    }
    public partial class ColorConverter : global::System.ComponentModel.TypeConverter
    {
        public ColorConverter() { }
        public static object ConvertFromString(string p0) { return default; }
    }
    public partial class CompositionTarget : global::System.Windows.Threading.DispatcherObject
    {
        public CompositionTarget() { }
    }
    public partial class DashStyle : global::System.Windows.Media.Animation.Animatable
    {
        public DashStyle() { }
    }
    public partial class DrawingContext : global::System.Windows.Threading.DispatcherObject
    {
        public DrawingContext() { }
        public void DrawImage(global::System.Windows.Media.ImageSource p0, global::System.Windows.Rect p1) { }
        public void DrawImage(global::System.Windows.Media.ImageSource p0, global::System.Windows.Rect p1, global::System.Windows.Media.Animation.AnimationClock p2) { }
        public void DrawLine(global::System.Windows.Media.Pen p0, global::System.Windows.Point p1, global::System.Windows.Point p2) { }
        public void DrawLine(global::System.Windows.Media.Pen p0, global::System.Windows.Point p1, global::System.Windows.Media.Animation.AnimationClock p2, global::System.Windows.Point p3, global::System.Windows.Media.Animation.AnimationClock p4) { }
        public void DrawRectangle(global::System.Windows.Media.Brush p0, global::System.Windows.Media.Pen p1, global::System.Windows.Rect p2) { }
        public void DrawRectangle(global::System.Windows.Media.Brush p0, global::System.Windows.Media.Pen p1, global::System.Windows.Rect p2, global::System.Windows.Media.Animation.AnimationClock p3) { }
    }
    public partial class FontFamily
    {
        public FontFamily(string p0) { }
        public FontFamily(global::System.Uri p0, string p1) { }
        public FontFamily(global::MS.Internal.FontFace.FontFamilyIdentifier p0) { }
        public FontFamily() { }
        public string Source { get; set; }
    }
    public partial class ImageMetadata : global::System.Windows.Freezable
    {
        public ImageMetadata() { }
    }
    public partial class ImageSource : global::System.Windows.Media.Animation.Animatable
    {
        public ImageSource() { }
    }
    public partial class Pen : global::System.Windows.Media.Animation.Animatable
    {
        public Pen() { }
        public Pen(global::System.Windows.Media.Brush p0, double p1) { }
        public Pen(global::System.Windows.Media.Brush p0, double p1, global::System.Windows.Media.PenLineCap p2, global::System.Windows.Media.PenLineCap p3, global::System.Windows.Media.PenLineCap p4, global::System.Windows.Media.PenLineJoin p5, double p6, global::System.Windows.Media.DashStyle p7) { }
    }
    public enum PenLineCap : int
    {
        Flat = 0,
        Square = 1,
        Round = 2,
        Triangle = 3,
    }
    public enum PenLineJoin : int
    {
        Miter = 0,
        Bevel = 1,
        Round = 2,
    }
    public partial struct PixelFormat
    {
    }
    public static partial class PixelFormats
    {
        public static global::System.Windows.Media.PixelFormat Pbgra32 { get; set; }
    }
    public partial class SolidColorBrush : global::System.Windows.Media.Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(global::System.Windows.Media.Color p0) { }
    }
    public enum Stretch : int
    {
        None = 0,
        Fill = 1,
        Uniform = 2,
        UniformToFill = 3,
    }
    public partial class Visual : global::System.Windows.DependencyObject
    {
        public Visual() { }
        public global::System.Windows.Point PointToScreen(global::System.Windows.Point p0) { return default; }
    }
    public static partial class VisualTreeHelper
    {
        public static global::System.Windows.DependencyObject GetChild(global::System.Windows.DependencyObject p0, int p1) { return default; }
        public static int GetChildrenCount(global::System.Windows.DependencyObject p0) { return default; }
        public static global::System.Windows.DependencyObject GetParent(global::System.Windows.DependencyObject p0) { return default; }
    }
}
namespace System.Windows.Media.Animation
{
    public partial class Animatable : global::System.Windows.Freezable
    {
        public Animatable() { }
    }
    public partial class AnimationClock : global::System.Windows.Media.Animation.Clock
    {
        public AnimationClock() { }
    }
    public partial class Clock : global::System.Windows.Threading.DispatcherObject
    {
        public Clock() { }
    }
}
namespace System.Windows.Media.Imaging
{
    public enum BitmapCacheOption : int
    {
        Default = 0,
        OnDemand = 0,
        OnLoad = 1,
        None = 2,
    }
    [System.Flags]
    public enum BitmapCreateOptions : int
    {
        None = 0,
        PreservePixelFormat = 1,
        DelayCreation = 2,
        IgnoreColorProfile = 4,
        IgnoreImageCache = 8,
    }
    public partial class BitmapEncoder : global::System.Windows.Threading.DispatcherObject
    {
        public BitmapEncoder() { }
        public global::System.Collections.Generic.IList<global::System.Windows.Media.Imaging.BitmapFrame> Frames { get; set; }
        public void Save(global::System.IO.Stream p0) { }
    }
    public partial class BitmapFrame : global::System.Windows.Media.Imaging.BitmapSource
    {
        public BitmapFrame() { }
        public static global::System.Windows.Media.Imaging.BitmapFrame Create(global::System.Uri p0) { return default; }
        public static global::System.Windows.Media.Imaging.BitmapFrame Create(global::System.Uri p0, global::System.Net.Cache.RequestCachePolicy p1) { return default; }
        public static global::System.Windows.Media.Imaging.BitmapFrame Create(global::System.Uri p0, global::System.Windows.Media.Imaging.BitmapCreateOptions p1, global::System.Windows.Media.Imaging.BitmapCacheOption p2) { return default; }
        public static global::System.Windows.Media.Imaging.BitmapFrame Create(global::System.Uri p0, global::System.Windows.Media.Imaging.BitmapCreateOptions p1, global::System.Windows.Media.Imaging.BitmapCacheOption p2, global::System.Net.Cache.RequestCachePolicy p3) { return default; }
        public static global::System.Windows.Media.Imaging.BitmapFrame Create(global::System.IO.Stream p0) { return default; }
        public static global::System.Windows.Media.Imaging.BitmapFrame Create(global::System.IO.Stream p0, global::System.Windows.Media.Imaging.BitmapCreateOptions p1, global::System.Windows.Media.Imaging.BitmapCacheOption p2) { return default; }
        public static global::System.Windows.Media.Imaging.BitmapFrame Create(global::System.Windows.Media.Imaging.BitmapSource p0) { return default; }
        public static global::System.Windows.Media.Imaging.BitmapFrame Create(global::System.Windows.Media.Imaging.BitmapSource p0, global::System.Windows.Media.Imaging.BitmapSource p1) { return default; }
        public static global::System.Windows.Media.Imaging.BitmapFrame Create(global::System.Windows.Media.Imaging.BitmapSource p0, global::System.Windows.Media.Imaging.BitmapSource p1, global::System.Windows.Media.Imaging.BitmapMetadata p2, global::System.Collections.ObjectModel.ReadOnlyCollection<global::System.Windows.Media.ColorContext> p3) { return default; }
    }
    public partial class BitmapImage : global::System.Windows.Media.Imaging.BitmapSource
    {
        public BitmapImage() { }
        public BitmapImage(global::System.Uri p0) { }
        public BitmapImage(global::System.Uri p0, global::System.Net.Cache.RequestCachePolicy p1) { }
        public void BeginInit() { }
        public global::System.Windows.Media.Imaging.BitmapCacheOption CacheOption { get; set; }
        public void EndInit() { }
        public global::System.IO.Stream StreamSource { get; set; }
        public global::System.Uri UriSource { get; set; }
    }
    public partial class BitmapMetadata : global::System.Windows.Media.ImageMetadata
    {
        public BitmapMetadata() { }
    }
    public partial class BitmapPalette : global::System.Windows.Threading.DispatcherObject
    {
        public BitmapPalette() { }
    }
    public partial class BitmapSource : global::System.Windows.Media.ImageSource
    {
        public BitmapSource() { }
        public static global::System.Windows.Media.Imaging.BitmapSource Create(int p0, int p1, double p2, double p3, global::System.Windows.Media.PixelFormat p4, global::System.Windows.Media.Imaging.BitmapPalette p5, global::System.Array p6, int p7) { return default; }
        public static global::System.Windows.Media.Imaging.BitmapSource Create(int p0, int p1, double p2, double p3, global::System.Windows.Media.PixelFormat p4, global::System.Windows.Media.Imaging.BitmapPalette p5, global::System.IntPtr p6, int p7, int p8) { return default; }
    }
    public partial class PngBitmapEncoder : global::System.Windows.Media.Imaging.BitmapEncoder
    {
        public PngBitmapEncoder() { }
    }
}
namespace System.Windows.Media.Media3D
{
    public partial class Visual3D : global::System.Windows.DependencyObject
    {
        public Visual3D() { }
    }
}
