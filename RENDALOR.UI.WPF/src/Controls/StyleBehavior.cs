using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace RENDALOR.UI.WPF.Controls
{
    /// <summary>
    /// A behavior that a style can attach: setting the attached IsEnabled property to true adds a new
    /// <typeparamref name="TBehavior"/> to the element's behaviors, false removes it.
    /// </summary>
    public abstract class StyleBehavior<TComponent, TBehavior> : Behavior<TComponent>
        where TComponent : DependencyObject
        where TBehavior : StyleBehavior<TComponent, TBehavior>, new()
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(StyleBehavior<TComponent, TBehavior>),
                new FrameworkPropertyMetadata(false, OnIsEnabledChanged));

        public static bool GetIsEnabled(DependencyObject obj) => (bool)obj.GetValue(IsEnabledProperty);

        public static void SetIsEnabled(DependencyObject obj, bool value) => obj.SetValue(IsEnabledProperty, value);

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behaviors = Interaction.GetBehaviors(d);
            if ((bool)e.NewValue)
            {
                behaviors.Add(new TBehavior());
            }
            else
            {
                for (var i = behaviors.Count - 1; i >= 0; i--)
                    if (behaviors[i] is TBehavior)
                        behaviors.RemoveAt(i);
            }
        }
    }

    public static class VisualAncestorHelpers
    {
        /// <summary>
        /// The element itself or its closest visual ancestor of type <typeparamref name="T"/>; null when none.
        /// </summary>
        public static T FindVisualAncestor<T>(this DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
                element = element is Visual || element is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(element)
                    : LogicalTreeHelper.GetParent(element);
            return (T)element;
        }
    }
}
