using System;
using System.Windows;

namespace RENDALOR.UI.WPF.Shells
{
  /// <inheritdoc />
  /// <summary>
  /// Interaction logic for S_Default.xaml
  /// </summary>
  public partial class S_Default : Shell
  {
    /// <inheritdoc />
    public S_Default() 
    {
      // Subscribing before InitializeComponent means the handler is in place before any
      // markup-driven load can occur.
      Loaded += OnLoaded;
      InitializeComponent();

    } // of the constructor


    private void OnLoaded( object sender, RoutedEventArgs e )
    {
      // resize the window to the content size
      Loaded -= OnLoaded;

      if (sender is Window window)
      {
        // Only a manually sized window needs the repaint; auto-sized windows already fit their
        // content.
        if (window.SizeToContent == SizeToContent.Manual)
          window.ContentRendered += Window_OnContentRendered;
      }

    } // of the method OnLoaded

    private void Window_OnContentRendered( object sender, EventArgs e )
    {
      if ( sender is Window window)
      {
        if (window.SizeToContent == SizeToContent.Manual)
        {
          // Unsubscribes so the repaint happens once, after the first render only.
          window.ContentRendered -= Window_OnContentRendered;
          window.InvalidateVisual();
        }
      }

    } // end of the event Window_OnContentRendered

  } // end of the class S_Default

} // end of the namespace RENDALOR.UI.WPF.Shells
