/*
 * Keeps the attached element and its children from reacting to the mouse wheel while still letting
 * the wheel reach ancestors. The tunnelling preview event is marked handled, and a fresh bubbling
 * MouseWheel event is then raised from the element itself.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace RENDALOR.UI.WPF.Controls;

/// <summary>
/// Usage: 
/// <i:Interaction.Behaviors>
///         <fb:IgnoreMouseWheelBehavior/>               
/// </i:Interaction.Behaviors>
/// 
/// </summary>
public sealed class IgnoreMouseWheelBehavior : Behavior<UIElement>
{
    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
    }

    protected override void OnDetaching()
    {
        // Unsubscribe before base.OnDetaching, while AssociatedObject is still set.
        AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
        base.OnDetaching();
    }

    private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // Handling the preview stops it tunnelling to children and suppresses the original
        // MouseWheel event.
        e.Handled = true;
        var bubbledEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
        {
            RoutedEvent = UIElement.MouseWheelEvent
        };
        AssociatedObject.RaiseEvent(bubbledEvent);
    }

}
