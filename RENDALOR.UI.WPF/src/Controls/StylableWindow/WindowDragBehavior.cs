/*
 * Attached behavior that turns any UI element into a drag handle for a window. Setting the
 * property hooks the element's left-button press, and a single click then moves the window stored
 * in the property. Only Shell windows are moved, and a maximized shell is restored first so it can
 * be dragged.
 */
using System.Windows;
using System.Windows.Input;
using RENDALOR.UI.WPF.Shells;

namespace RENDALOR.UI.WPF.Controls.StylableWindow
{
    public static class WindowDragBehavior
    {
        public static readonly DependencyProperty LeftMouseButtonDrag =
            DependencyProperty.RegisterAttached("LeftMouseButtonDrag", typeof(Window), typeof(WindowDragBehavior), new UIPropertyMetadata(null, OnLeftMouseButtonDragChanged));

        public static Window GetLeftMouseButtonDrag(DependencyObject obj)
        {
            return (Window)obj.GetValue(LeftMouseButtonDrag);
        }

        public static void SetLeftMouseButtonDrag(DependencyObject obj, Window window)
        {
            obj.SetValue(LeftMouseButtonDrag, window);
        }

        private static void OnLeftMouseButtonDragChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is UIElement element)
            {
                // Unsubscribing before subscribing keeps one handler per element even when the
                // property value changes repeatedly.
                element.MouseLeftButtonDown -= OnDrag;
                element.MouseLeftButtonDown += OnDrag;
            }
        }

        private static void OnDrag(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks and higher click counts are ignored here.
            if (e.ClickCount == 1)
            {
                var element = sender as UIElement;
                if (element == null)
                    return;

                if (element.GetValue(LeftMouseButtonDrag) is Shell window)
                {
                    if (window.IsMaximized)
                        window.Restore(false, false);

                    // DragMove only works while the left button is still held, which holds inside
                    // this press handler.
                    window.DragMove();
                }
            }
        }
    }
}
