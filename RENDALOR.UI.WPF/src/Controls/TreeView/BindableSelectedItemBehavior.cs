/*
 * Keeps a bindable SelectedItem in step with a TreeView's selection in both directions. The tree's
 * SelectedItemChanged event copies the new selection into the property. A change to the property
 * from a binding selects the matching container, which is located through TreeViewHelpers.Find
 * when the value is a data item rather than a TreeViewItem.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace RENDALOR.UI.WPF.Controls.TreeView
{
    public class BindableSelectedItemBehavior : Behavior<System.Windows.Controls.TreeView>
    {
        public object SelectedItem
        {
            get { return this.GetValue(SelectedItemProperty); }
            set { this.SetValue(SelectedItemProperty, value); }
        }

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(BindableSelectedItemBehavior), new UIPropertyMetadata(null, OnSelectedItemChanged));

        /// <summary>
        /// A TreeViewItem value is selected directly. Any other value is treated as a data item
        /// whose container is searched with Find, and that search can expand nodes on the way.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var behavior = sender as BindableSelectedItemBehavior;

            TreeViewItem item = e.NewValue as TreeViewItem;
            if (item != null)
                item.SetValue(TreeViewItem.IsSelectedProperty, true);
            else
            {
                TreeViewItem treeViewItem = TreeViewHelpers.Find(behavior.AssociatedObject, e.NewValue);

                if (treeViewItem != null)
                    treeViewItem.SetValue(TreeViewItem.IsSelectedProperty, true);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Removing the handler first keeps a repeated attach from subscribing twice.
            this.AssociatedObject.SelectedItemChanged -= this.OnTreeViewSelectedItemChanged;
            AssociatedObject.SelectedItemChanged += this.OnTreeViewSelectedItemChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (this.AssociatedObject != null)
                this.AssociatedObject.SelectedItemChanged -= this.OnTreeViewSelectedItemChanged;
        }

        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            this.SelectedItem = e.NewValue;
        }
    }
}
