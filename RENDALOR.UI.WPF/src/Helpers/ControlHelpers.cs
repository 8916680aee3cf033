/*
 * Lets XAML bind a command to a control's double-click through two attached properties, one for
 * the command and one for its parameter. Setting the command property runs a change callback that
 * subscribes or unsubscribes a shared static handler on the control's MouseDoubleClick event. At
 * click time the handler reads both properties back from the control, so a new parameter or a new
 * command takes effect without resubscribing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.Helpers;

public static class ControlHelpers
{
    #region Dependency Properties

    public static readonly DependencyProperty DoubleClickCommandProperty =
        DependencyProperty.RegisterAttached("DoubleClickCommand", typeof(ICommand), typeof(ControlHelpers),
            new UIPropertyMetadata(null, OnDoubleClickCommandPropertyChanged));

    public static readonly DependencyProperty DoubleClickCommandParameterProperty =
        DependencyProperty.RegisterAttached("DoubleClickCommandParameter", typeof(object), typeof(ControlHelpers),
            new UIPropertyMetadata());

    #endregion

    #region CLR Accessors

    public static ICommand GetDoubleClickCommand(DependencyObject obj)
    {
        return (ICommand)obj.GetValue(DoubleClickCommandProperty);
    }

    public static void SetDoubleClickCommand(DependencyObject obj, ICommand value)
    {
        obj.SetValue(DoubleClickCommandProperty, value);
    }

    public static object GetDoubleClickCommandParameter(DependencyObject obj)
    {
        return obj.GetValue(DoubleClickCommandParameterProperty);
    }

    public static void SetDoubleClickCommandParameter(DependencyObject obj, object value)
    {
        obj.SetValue(DoubleClickCommandParameterProperty, value);
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Targets that are not a Control are ignored. The subscription changes only when the value
    /// moves between null and non-null. Swapping one command for another changes nothing here,
    /// because the handler looks up the current command on each click.
    /// </summary>
    private static void OnDoubleClickCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (!(d is System.Windows.Controls.Control c))
        {
            return;
        }

        var hadCommand = e.OldValue != null;
        var hasCommand = e.NewValue != null;
        if (hadCommand != hasCommand)
        {
            if (hadCommand)
            {
                c.MouseDoubleClick -= OnDoubleClick;
            }

            if (hasCommand)
            {
                // Removing before adding leaves exactly one subscription, even if the handler was
                // already attached.
                c.MouseDoubleClick -= OnDoubleClick;
                c.MouseDoubleClick += OnDoubleClick;
            }
        }
    }

    private static void OnDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (!(sender is System.Windows.Controls.Control c))
        {
            return;
        }

        var command = GetDoubleClickCommand(c);
        var parameter = GetDoubleClickCommandParameter(c);

        if (command == null)
        {
            return;
        }

        // If CanExecute is false, the event is left unhandled and keeps routing, as it does when
        // no command is set.
        if (!command.CanExecute(parameter))
        {
            return;
        }

        command.Execute(parameter);
        // The event is marked handled only after the command has actually run.
        e.Handled = true;
    }

    #endregion
}
