/*
 * Two attached behaviors for tree views. IsBroughtIntoView, set on a TreeViewItem, scrolls that
 * item into view whenever the value becomes true. SelectItemOnRightClick, set on a TreeView, hooks
 * its preview right-button press. It then walks up the visual tree from the clicked element to the
 * enclosing TreeViewItem and focuses that item, which selects it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RENDALOR.UI.WPF.Controls.TreeView
{
    public static class TreeViewItemBehavior
    {
        #region IsBroughtIntoView

        public static readonly DependencyProperty IsBroughtIntoViewProperty =
            DependencyProperty.RegisterAttached("IsBroughtIntoView", typeof(bool), typeof(TreeViewItemBehavior), new UIPropertyMetadata(false, OnIsBroughtIntoViewChanged));

        public static bool GetIsBroughtIntoView(TreeViewItem treeViewItem)
        {
            return (bool)treeViewItem.GetValue(IsBroughtIntoViewProperty);
        }

        public static void SetIsBroughtIntoView(TreeViewItem treeViewItem, bool value)
        {
            treeViewItem.SetValue(IsBroughtIntoViewProperty, value);
        }

        private static void OnIsBroughtIntoViewChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true scrolls. The callback runs only when the value changes, so it
            // must go back to false before another true scrolls again.
            if (depObj is TreeViewItem item)
                if (e.NewValue is bool bvalue)
                    if (bvalue)
                        item.BringIntoView();
        }

        #endregion IsBroughtIntoView

        #region SelectItemOnRightClick

        public static readonly DependencyProperty SelectItemOnRightClickProperty =
            DependencyProperty.RegisterAttached("SelectItemOnRightClick", typeof(bool), typeof(TreeViewItemBehavior), new UIPropertyMetadata(false, OnSelectItemOnRightClickChanged));

        public static bool GetSelectItemOnRightClick(DependencyObject d)
        {
            return (bool)d.GetValue(SelectItemOnRightClickProperty);
        }

        public static void SetSelectItemOnRightClick(DependencyObject d, bool value)
        {
            d.SetValue(SelectItemOnRightClickProperty, value);
        }

        private static void OnSelectItemOnRightClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The unboxing relies on the property being registered as bool. Because the callback
            // fires only on actual changes, the handler is never attached twice through this
            // property.
            var enabled = (bool)e.NewValue;
            var treeView = d as System.Windows.Controls.TreeView;
            if (treeView is not null)
            {
                if (enabled)
                    treeView.PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;
                else
                    treeView.PreviewMouseRightButtonDown -= OnPreviewMouseRightButtonDown;
            }
        }

        private static void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = VisualUpwardSearch(e.OriginalSource as DependencyObject);
            if (item is not null)
            {
                item.Focus();
                // Handling the preview event stops further routing of this press, including the
                // bubbling MouseRightButtonDown.
                e.Handled = true;
            }
        }

        public static TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            // Climbs parent by parent, for example from a TextBlock inside an item up to that
            // item. It returns null when the source is null or no TreeViewItem lies above it.
            while (source != null && !(source is TreeViewItem))
                source = VisualTreeHelper.GetParent(source);

            return source as TreeViewItem;
        }

        #endregion SelectItemOnRightClick
    }
}
