/*
 * Clears a ListBox's selection when the user presses a mouse button inside it but outside any
 * item, by hooking PreviewMouseDown on attach and unhooking on detach or Dispose.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.Controls
{
    public class ClearSelectionBehavior : StyleBehavior<ListBox, ClearSelectionBehavior>, IDisposable
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Removing the handler before adding it keeps it from being subscribed twice if attach
            // runs again.
            AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
            AssociatedObject.PreviewMouseDown += OnPreviewMouseDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (AssociatedObject != null) AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject.SelectedItem == null) return;

            var ob = e.OriginalSource as System.Windows.DependencyObject;
            if (ob == null) return;

            // A press inside a ListBoxItem, such as clicking an item, is left to normal selection
            // handling.
            if (ob.FindVisualAncestor<ListBoxItem>() != null) return;

            // Single mode clears SelectedItem; other modes empty the whole SelectedItems list.
            if (AssociatedObject.SelectionMode == SelectionMode.Single)
                AssociatedObject.SelectedItem = null;
            else AssociatedObject.SelectedItems.Clear();

        }

        public void Dispose()
        {
            if (AssociatedObject != null) AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
        }
    }
}
