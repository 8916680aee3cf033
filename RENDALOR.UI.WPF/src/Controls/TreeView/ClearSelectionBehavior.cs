/*
 * Deselects the TreeView's current item and focuses the tree when a mouse button goes down on the
 * tree outside any TreeViewItem. PreviewMouseDown lets this run before the tree's own mouse
 * handling.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.Controls.TreeView
{
    public class ClearSelectionBehavior : StyleBehavior<System.Windows.Controls.TreeView, ClearSelectionBehavior>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
            AssociatedObject.PreviewMouseDown += OnPreviewMouseDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            if (AssociatedObject != null) 
                AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject.SelectedItem != null)
            {
                var visualSource = e.OriginalSource as DependencyObject;
                if (visualSource != null)
                {
                    var treeViewItem = visualSource.FindVisualAncestor<TreeViewItem>();

                    // No TreeViewItem above the clicked element means the click hit the tree
                    // itself rather than a node.
                    if (treeViewItem == null)
                    {
                        TreeViewItem tvi = AssociatedObject.SelectedItem as TreeViewItem;

                        // SelectedItem is either a container or a data item. For a data item,
                        // TryGetContainer looks up its container, and nothing is deselected if
                        // none is found.
                        if (tvi != null || AssociatedObject.TryGetContainer(AssociatedObject.SelectedItem, out tvi))
                            tvi.IsSelected = false;

                        AssociatedObject.Focus();
                    }
                }
            }
        }
    }
}
