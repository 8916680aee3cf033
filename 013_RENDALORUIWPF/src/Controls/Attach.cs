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
                new FrameworkPropertyMetadata(new InputBindingCollection(),
                    (sender, e) =>
                    {
                        // Only UI elements have input bindings, so other targets are ignored.
                        if (!(sender is UIElement element)) return;

                        // Replaces the element's bindings rather than merging, so earlier bindings
                        // are lost.
                        element.InputBindings.Clear();
                        // The shared default collection is one instance for every element, so
                        // bindings added to it appear everywhere.
                        element.InputBindings.AddRange((InputBindingCollection)e.NewValue);
                    }));

        public static InputBindingCollection GetInputBindings(UIElement element) =>
            (InputBindingCollection)element.GetValue(InputBindingsProperty);

        public static void SetInputBindings(UIElement element, InputBindingCollection inputBindings) =>
            element.SetValue(InputBindingsProperty, inputBindings);
    }
}
