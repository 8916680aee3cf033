/*
 * Provides a read-only attached IsMouseDirectlyOverItem flag and a recursive container lookup for
 * TreeViews. For the flag, class handlers on every TreeViewItem's MouseEnter and MouseLeave first
 * clear the previously marked item. They then raise a bubbling UpdateOverItem event from the
 * element under the mouse, and the nearest TreeViewItem ancestor becomes the one marked item in
 * the static _currentItem field. Find walks the item containers recursively and realizes them as
 * it goes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RENDALOR.UI.WPF.Helpers;

namespace RENDALOR.UI.WPF.Controls.TreeView
{
    public static class TreeViewHelpers
    {
        /// <summary>
        /// Static, so it marks at most one item across all trees; null means the mouse is over no
        /// TreeViewItem.
        /// </summary>
        private static TreeViewItem _currentItem = null;
        private static readonly DependencyPropertyKey IsMouseDirectlyOverItemKey = DependencyProperty.RegisterAttachedReadOnly(
            "IsMouseDirectlyOverItem",
            typeof(bool),
            typeof(TreeViewHelpers),
            new FrameworkPropertyMetadata(null, CalculateIsMouseDirectlyOverItem)
        );

        public static readonly DependencyProperty IsMouseDirectlyOverItemProperty = IsMouseDirectlyOverItemKey.DependencyProperty;

        public static bool GetIsMouseDirectlyOverItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseDirectlyOverItemProperty);
        }

        /// <summary>
        /// Returns true only for the item held in _currentItem, so invalidating an item
        /// re-evaluates its flag against that field.
        /// </summary>
        private static object CalculateIsMouseDirectlyOverItem(DependencyObject item, object value)
        {   
            if (item == _currentItem)
                return true;
                
            return false;
        }

        static TreeViewHelpers()
        {
            // handledEventsToo is true, so transitions still arrive after something inside the
            // item has handled the mouse event.
            EventManager.RegisterClassHandler(typeof(TreeViewItem), UIElement.MouseEnterEvent, new MouseEventHandler(OnMouseTransition), true);
            EventManager.RegisterClassHandler(typeof(TreeViewItem), UIElement.MouseLeaveEvent, new MouseEventHandler(OnMouseTransition), true);

            UpdateOverItemEvent = EventManager.RegisterRoutedEvent("UpdateOverItem", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TreeViewHelpers));
            EventManager.RegisterClassHandler(typeof(TreeViewItem), UpdateOverItemEvent, new RoutedEventHandler(OnUpdateOverItem));
        }

        private static readonly RoutedEvent UpdateOverItemEvent;

        private static void OnUpdateOverItem(object sender, RoutedEventArgs args)
        {
            // The event bubbles from the element under the mouse and is marked handled here, so
            // only the innermost TreeViewItem claims it and its ancestors never see it.
            _currentItem = sender as TreeViewItem;
            _currentItem.InvalidateProperty(IsMouseDirectlyOverItemProperty);
            args.Handled = true;
        }

        private static void OnMouseTransition(object sender, MouseEventArgs args)
        {
            lock (IsMouseDirectlyOverItemProperty)
            {
                // The field is cleared before the old item is invalidated, so that item's flag
                // re-evaluates to false.
                if (_currentItem != null)
                {
                    TreeViewItem element = _currentItem;
                    _currentItem = null;
                    element.InvalidateProperty(IsMouseDirectlyOverItemProperty);
                }

                // The element under the mouse may be a child such as text inside an item, and the
                // event bubbles up from it. If no TreeViewItem is among its ancestors,
                // _currentItem stays null.
                IInputElement mouseOverElement = Mouse.DirectlyOver;
                if (mouseOverElement != null)
                {
                    RoutedEventArgs updateArgs = new RoutedEventArgs(UpdateOverItemEvent);
                    mouseOverElement.RaiseEvent(updateArgs);
                }
            }  
        }
        
        /// <summary>
        /// Finds the container of the item through <see cref="Find"/>; false when it has none.
        /// </summary>
        public static bool TryGetContainer(this ItemsControl container, object item, out TreeViewItem treeViewItem)
        {
            // Because Find expands containers, a successful lookup leaves the found item's
            // ancestors expanded.
            treeViewItem = container.Find(item);
            return treeViewItem != null;
        }

        // This method finds the item container for the given item by looking recursively at each
        // ItemContainerGenerator, expanding the containers on the way so that their children are generated.
        public static TreeViewItem Find(this ItemsControl container, object item)
        {
            if (container == null)
                return null;

            // When the root TreeView itself matches, the result is null because the cast to
            // TreeViewItem fails.
            if (object.Equals(container.DataContext, item))
            {
                return container as TreeViewItem;
            }

            // expand the current container
            TreeViewItem containerItem = container as TreeViewItem;
            if (containerItem != null && !containerItem.IsExpanded)
                container.SetValue(TreeViewItem.IsExpandedProperty, true);

            // try to generate the ItemsPresenter and the ItemsPanel
            container.ApplyTemplate();

            ItemsPresenter itemsPresenter = (ItemsPresenter)container.Template.FindName("ItemsHost", container);

            if(itemsPresenter != null)
            {
                itemsPresenter.ApplyTemplate();
            }
            else if(VisualTreeHelpers.TryFindVisualChild(container, out itemsPresenter))
            {
                // build the visual tree of the container
                container.UpdateLayout();
                VisualTreeHelpers.TryFindVisualChild(container, out itemsPresenter);
            }

            if (itemsPresenter == null)
                return null;

            Panel itemsHostPanel = (System.Windows.Controls.Panel)System.Windows.Media.VisualTreeHelper.GetChild(itemsPresenter, 0);

            // now try to ge the items property of the items panel to ensure it has been fully initialized
            _ = itemsHostPanel.Children;

            // find the TreeViewItem that contains the item we are looking for
            int count = container.Items.Count;
            for (int i = 0; i < count; i++)
            {
                TreeViewItem tvi;
                ExtendedVirtualizingStackPanel virtualizingPanel = itemsHostPanel as ExtendedVirtualizingStackPanel;

                // A virtualizing panel may not have generated the container at index i yet, so it
                // is brought into view before the generator is asked for it.
                if (virtualizingPanel != null)
                {
                    virtualizingPanel.BringIntoView(i);
                    tvi = (TreeViewItem) container.ItemContainerGenerator.ContainerFromIndex(i);
                }
                else
                {
                    // Without that panel, the container is read first and may be null if it was
                    // never generated; such items are skipped.
                    tvi = (TreeViewItem) container.ItemContainerGenerator.ContainerFromIndex(i);
                    if (tvi != null)
                        tvi.BringIntoView();
                }

                if (tvi != null)
                {
                    bool isExpanded = tvi.IsExpanded;
                    TreeViewItem found = tvi.Find(item);
                    if (found != null)
                        return found;

                    // The recursive call expands tvi, so a subtree that did not hold the item is
                    // put back to its earlier state. Example: a search for a grandchild under the
                    // second child B expands the first child A and collapses it again, while B
                    // stays expanded when the match returns.
                    tvi.IsExpanded = isExpanded;
                }
            }

            return null;
        }
    }
}
