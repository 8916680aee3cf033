/*
 * Code-behind for the license checkout view, tagged with the navigation key "LicenseCheckout". The
 * constructor only loads the view's XAML-defined content.
 */
using RENDALOR.UI.Attributes;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Licensing
{
    /// <summary>
    /// Interaction logic for V_LicenseCheckout.xaml
    /// </summary>
    [Navigation("LicenseCheckout")]
    public partial class V_LicenseCheckout : UserControl
    {
        public V_LicenseCheckout()
        {
            InitializeComponent();
        }
    }
}
