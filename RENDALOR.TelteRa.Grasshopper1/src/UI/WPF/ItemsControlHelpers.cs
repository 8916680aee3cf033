using System.Windows;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Controls
{
    public static class ItemsControlHelpers
    {
        /// <summary>
        /// Scrolls the list so the item shows, with room around it: the item is brought into view
        /// with a margin of half the list's height above and below.
        /// </summary>
        public static void ScrollToCenterOfView(this ItemsControl itemsControl, object item)
        {
            if (item == null)
                return;

            (itemsControl as ListBox)?.ScrollIntoView(item);

            if (itemsControl.ItemContainerGenerator.ContainerFromItem(item) is FrameworkElement container)
            {
                double margin = itemsControl.ActualHeight / 2;
                container.BringIntoView(new Rect(0, -margin, container.ActualWidth, container.ActualHeight + 2 * margin));
            }
        }
    }
}
