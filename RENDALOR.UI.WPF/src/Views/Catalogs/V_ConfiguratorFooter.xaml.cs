/*
 * Footer user control code-behind with no Navigation attribute; it only loads its XAML.
 */
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Catalogs
{
    /// <summary>
    /// Interaction logic for V_ConfiguratorFooter.xaml
    /// </summary>
    public partial class V_ConfiguratorFooter : UserControl
    {
        public V_ConfiguratorFooter()
        {
            this.InitializeComponent();
        }
    }
}
