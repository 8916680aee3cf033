/*
 * Lets XAML assign a whole InputBindingCollection to an element through an attached property. Each
 * time the value changes, the element's own InputBindings are replaced by the new collection.
 * Reading the property returns the element's live InputBindings while no collection has been
 * assigned.
 */
using System.Windows;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.Controls
{
    public static class Attach
    {
        /// <summary>
        /// InputBindings Attached Dependency Property
        /// </summary>

        public static readonly DependencyProperty InputBindingsProperty =
            DependencyProperty.RegisterAttached("InputBindings", typeof(InputBindingCollection), typeof(Attach),
                new FrameworkPropertyMetadata((object)null,
                    (sender, e) =>
                    {
                        // Targets that are not UIElements have no InputBindings, so the change is
                        // ignored.
                        if (!(sender is UIElement element)) return;

                        // Clearing first replaces the element's bindings rather than merging, so
                        // bindings declared directly on the element are dropped too.
                        element.InputBindings.Clear();
                        // A cleared value has no collection to copy.
                        if (e.NewValue is InputBindingCollection bindings)
                            element.InputBindings.AddRange(bindings);
                    }));

        /// <summary>
        /// An unset attached value is null, so callers then get the element's own collection
        /// instead of null.
        /// </summary>
        public static InputBindingCollection GetInputBindings(UIElement element) =>
            (InputBindingCollection)element.GetValue(InputBindingsProperty) ?? element.InputBindings;

        public static void SetInputBindings(UIElement element, InputBindingCollection inputBindings) =>
            element.SetValue(InputBindingsProperty, inputBindings);
    }
}
