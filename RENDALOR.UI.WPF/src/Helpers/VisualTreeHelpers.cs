using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace RENDALOR.UI.WPF.Helpers
{
    /// <summary>
    /// Searches of the visual tree below an element.
    /// </summary>
    public static class VisualTreeHelpers
    {
        /// <summary>
        /// Finds the first visual descendant of type <typeparamref name="T"/>, depth first.
        /// </summary>
        public static bool TryFindVisualChild<T>(DependencyObject parent, out T child) where T : DependencyObject
        {
            child = FindVisualChildren<T>(parent).FirstOrDefault();
            return child != null;
        }

        /// <summary>
        /// The visual descendants of type <typeparamref name="T"/>, depth first.
        /// </summary>
        private static IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) yield break;
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T match) yield return match;
                foreach (var descendant in FindVisualChildren<T>(child))
                    yield return descendant;
            }
        }
    }
}
