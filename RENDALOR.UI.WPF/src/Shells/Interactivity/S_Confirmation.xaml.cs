using System.Windows;
using RENDALOR.UI.Interactivity;

namespace RENDALOR.UI.WPF.Shells.Interactivity
{
  /// <inheritdoc />
  /// <summary>
  /// Interaction logic for S_Confirmation.xaml
  /// </summary>
  public partial class S_Confirmation : Shell
  {
    /// <inheritdoc />
    /// <summary>
    /// Initializes a new instance of the <see cref="S_Confirmation" /> class.
    /// </summary>
    public S_Confirmation()
    {
      Loaded += OnLoaded;
      InitializeComponent();

    } // of the constructor


    /// <summary>
    /// The confirmation binding context
    /// </summary>
    public IUserConfirmation Confirmation
    {
      get => DataContext as IUserConfirmation;
      set
      {
        // Skips the DataContext swap and change notification when the same confirmation is
        // assigned again.
        if (Equals(Confirmation, value))
          return;

        DataContext = value;
        OnPropertyChanged( nameof(Confirmation));
      }

    } // end of the property Confirmation

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // resize the window to the content size
      Loaded -= OnLoaded;

      if (sender is Window window)
      {
        // Waits for the first render so the repaint sees the measured content.
        window.ContentRendered += Window_OnContentRendered;
      }

    } // of the event OnLoaded

    private void Window_OnContentRendered(object sender, System.EventArgs e)
    {
      if (sender is Window window)
      {
        // Detaching keeps the repaint to the first render; later renders are left alone.
        window.ContentRendered -= Window_OnContentRendered;
        window.InvalidateVisual();
      }

    } // end of the event Window_OnContentRendered


    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
      // The result is stored on the bound confirmation before closing, so callers read IsConfirmed
      // after the window returns. A null or non-confirmation DataContext throws here.
      Confirmation.IsConfirmed = true;
      Close();
    } // end of the event handler OkButton_Click

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
      Confirmation.IsConfirmed = false;
      Close();
    } // end of the event handler CancelButton_Click

  } // end of the class S_Confirmation

} // end of the namespace RENDALOR.UI.WPF.Shells.Interactivity
