using System.Windows;
using RENDALOR.Web.User;

namespace RENDALOR.UI.WPF.Shells.Authentication
{
  /// <inheritdoc />
  /// <summary>
  /// Interaction logic for S_Authentication.xaml
  /// </summary>
  public partial class S_Authentication : Shell
  {
    /// <inheritdoc />
    /// <summary>
    /// Initializes a new instance of the <see cref="S_Authentication" /> class.
    /// </summary>
    public S_Authentication()
    {
      InitializeComponent();
      // Clearing the box at construction starts the window with no password.
      PBox.Password = "";

    } // of the constructor


    private void Password_OnPasswordChanged( object sender, RoutedEventArgs e )
    {
      // Hands over the SecurePassword instead of a plain string; nothing is passed when the
      // DataContext is not an IVM_SecureLogin.
      if (DataContext is IVM_SecureLogin vm)
        vm.SecurePassword = PBox.SecurePassword;

    } // end of the event Password_OnPasswordChanged

  } // end of the class S_Authentication

} // end of the namespace RENDALOR.UI.WPF.Shells.Authentication
