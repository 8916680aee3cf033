using System.Windows;
using RENDALOR.UI.Interactivity;

namespace RENDALOR.UI.WPF.Shells.Interactivity
{
  /// <inheritdoc />
  /// <summary>
  /// Interaction logic for S_Notification.xaml
  /// </summary>
  public partial class S_Notification : Shell
  {
    /// <inheritdoc />
    /// <summary>
    /// Initializes a new instance of the <see cref="S_Notification" /> class.
    /// </summary>
    public S_Notification()
    {
      Loaded += OnLoaded;
      InitializeComponent();

    } // of the constructor

    public IUserNotification Notification
    {
      get => DataContext as IUserNotification;
      set
      {
        // Avoids a redundant DataContext reset and PropertyChanged when the notification is
        // unchanged.
        if (Equals(Notification, value))
          return;

        // The property is only a typed view of DataContext; a DataContext of another type reads
        // back as null.
        DataContext = value;
        OnPropertyChanged( nameof(Notification) );
      }

    } // end of the property Notification

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
      Close();
    } // end of the event handler OkButton_Click


    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      Loaded -= OnLoaded;

      if (sender is Window window)
      {
        // The repaint is deferred to the first ContentRendered, after layout has run.
        window.ContentRendered += Window_OnContentRendered;
      }

    } // of the event OnLoaded

    private void Window_OnContentRendered(object sender, System.EventArgs e)
    {
      if ( sender is Window window)
      {
        // Removed before repainting so only the first render triggers it.
        window.ContentRendered -= Window_OnContentRendered;
        window.InvalidateVisual();
      }

    } // end of the event Window_OnContentRendered

  } // end of the class S_Notification

} // end of the namespace RENDALOR.UI.WPF.Shells.Interactivity
