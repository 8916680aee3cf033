// Stand-in for OxyPlot.SkiaSharp.Wpf's PlotViewBase and PlotView.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SkiaSharp;

namespace OxyPlot.SkiaSharp.Wpf
{
    /// <summary>
    /// WPF control showing a plot model: the model is drawn by OxyPlot's Skia render context into a bitmap,
    /// mouse input goes to the plot controller, and tracker and zoom rectangle are shown over it.
    /// </summary>
    public abstract class PlotViewBase : Control, IPlotView
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(PlotModel), typeof(PlotViewBase), new PropertyMetadata(null, (d, e) => ((PlotViewBase)d).OnModelChanged((PlotModel)e.OldValue, (PlotModel)e.NewValue)));

        public static readonly DependencyProperty ControllerProperty =
            DependencyProperty.Register("Controller", typeof(IPlotController), typeof(PlotViewBase));

        private IPlotController _defaultController;
        private OxyRect? _zoomRectangle;

        protected PlotViewBase()
        {
            Focusable = true;
            ClipToBounds = true;
            Background = Brushes.Transparent;
            SizeChanged += (sender, e) => InvalidatePlot(false);
        }

        public PlotModel Model
        {
            get => (PlotModel)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }

        public IPlotController Controller
        {
            get => (IPlotController)GetValue(ControllerProperty);
            set => SetValue(ControllerProperty, value);
        }

        public PlotModel ActualModel => Model;

        public IPlotController ActualController => Controller ?? (_defaultController ?? (_defaultController = new PlotController()));

        Model IView.ActualModel => ActualModel;

        IController IView.ActualController => ActualController;

        public OxyRect ClientArea => new OxyRect(0, 0, ActualWidth, ActualHeight);

        private void OnModelChanged(PlotModel oldModel, PlotModel newModel)
        {
            ((IPlotModel)oldModel)?.AttachPlotView(null);
            ((IPlotModel)newModel)?.AttachPlotView(this);
            InvalidatePlot(true);
        }

        public void InvalidatePlot(bool updateData = true)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => InvalidatePlot(updateData)));
                return;
            }

            ((IPlotModel)ActualModel)?.Update(updateData);
            InvalidateVisual();
        }

        public void SetCursorType(CursorType cursorType)
        {
            switch (cursorType)
            {
                case CursorType.Pan:
                    Cursor = Cursors.Hand;
                    break;
                case CursorType.ZoomRectangle:
                    Cursor = Cursors.SizeNWSE;
                    break;
                case CursorType.ZoomHorizontal:
                    Cursor = Cursors.SizeWE;
                    break;
                case CursorType.ZoomVertical:
                    Cursor = Cursors.SizeNS;
                    break;
                default:
                    Cursor = Cursors.Arrow;
                    break;
            }
        }

        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
            ToolTip = trackerHitResult?.ToString();
        }

        public void HideTracker()
        {
            ToolTip = null;
        }

        public void ShowZoomRectangle(OxyRect rectangle)
        {
            _zoomRectangle = rectangle;
            InvalidateVisual();
        }

        public void HideZoomRectangle()
        {
            _zoomRectangle = null;
            InvalidateVisual();
        }

        public void SetClipboardText(string text)
        {
            Clipboard.SetText(text);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            drawingContext.DrawRectangle(Background, null, new Rect(RenderSize));

            var model = ActualModel;
            var width = (int)ActualWidth;
            var height = (int)ActualHeight;
            if (model != null && width > 0 && height > 0)
                drawingContext.DrawImage(RenderModel(model, width, height), new Rect(0, 0, width, height));

            if (_zoomRectangle is OxyRect zoom)
                drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0x40, 0xFF, 0xFF, 0x00)), new Pen(Brushes.Black, 1), new Rect(zoom.Left, zoom.Top, zoom.Width, zoom.Height));
        }

        private static BitmapSource RenderModel(PlotModel model, int width, int height)
        {
            using (var bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul)))
            using (var canvas = new SKCanvas(bitmap))
            using (var context = new SkiaRenderContext { RenderTarget = RenderTarget.Screen, SkCanvas = canvas })
            {
                canvas.Clear(SKColors.Transparent);
                ((IPlotModel)model).Render(context, new OxyRect(0, 0, width, height));
                canvas.Flush();

                var source = BitmapSource.Create(width, height, 96, 96, PixelFormats.Pbgra32, null, bitmap.GetPixels(), bitmap.ByteCount, bitmap.RowBytes);
                source.Freeze();
                return source;
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Handled)
                return;

            Focus();
            CaptureMouse();
            e.Handled = ActualController.HandleMouseDown(this, new OxyMouseDownEventArgs
            {
                ChangedButton = ToOxyMouseButton(e.ChangedButton),
                ClickCount = e.ClickCount,
                Position = Position(e),
                ModifierKeys = ModifierKeys()
            });
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Handled)
                return;

            e.Handled = ActualController.HandleMouseMove(this, new OxyMouseEventArgs { Position = Position(e), ModifierKeys = ModifierKeys() });
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Handled)
                return;

            ReleaseMouseCapture();
            e.Handled = ActualController.HandleMouseUp(this, new OxyMouseEventArgs { Position = Position(e), ModifierKeys = ModifierKeys() });
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Handled)
                return;

            e.Handled = ActualController.HandleMouseWheel(this, new OxyMouseWheelEventArgs { Delta = e.Delta, Position = Position(e), ModifierKeys = ModifierKeys() });
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            if (e.Handled)
                return;

            e.Handled = ActualController.HandleMouseEnter(this, new OxyMouseEventArgs { Position = Position(e), ModifierKeys = ModifierKeys() });
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (e.Handled)
                return;

            e.Handled = ActualController.HandleMouseLeave(this, new OxyMouseEventArgs { Position = Position(e), ModifierKeys = ModifierKeys() });
        }

        private ScreenPoint Position(MouseEventArgs e)
        {
            var point = e.GetPosition(this);
            return new ScreenPoint(point.X, point.Y);
        }

        private static OxyModifierKeys ModifierKeys()
        {
            var keys = OxyModifierKeys.None;
            if ((Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0)
                keys |= OxyModifierKeys.Shift;
            if ((Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) != 0)
                keys |= OxyModifierKeys.Control;
            if ((Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Alt) != 0)
                keys |= OxyModifierKeys.Alt;
            if ((Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Windows) != 0)
                keys |= OxyModifierKeys.Windows;
            return keys;
        }

        private static OxyMouseButton ToOxyMouseButton(MouseButton button)
        {
            switch (button)
            {
                case MouseButton.Left:
                    return OxyMouseButton.Left;
                case MouseButton.Middle:
                    return OxyMouseButton.Middle;
                case MouseButton.Right:
                    return OxyMouseButton.Right;
                case MouseButton.XButton1:
                    return OxyMouseButton.XButton1;
                case MouseButton.XButton2:
                    return OxyMouseButton.XButton2;
                default:
                    return OxyMouseButton.None;
            }
        }
    }

    /// <summary>
    /// The plot view placed in XAML or code.
    /// </summary>
    public class PlotView : PlotViewBase
    {
    }
}
