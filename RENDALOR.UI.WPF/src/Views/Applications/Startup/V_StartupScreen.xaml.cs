/*
 * Code-behind for a startup user control whose constructor only loads its XAML; it has no
 * navigation attribute.
 */
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Applications.Startup
{
    /// <summary>
    /// Logique d'interaction pour V_StartupScreen.xaml
    /// </summary>
    public partial class V_StartupScreen : UserControl
    {
        public V_StartupScreen()
        {
            InitializeComponent();
        }
    }
}
