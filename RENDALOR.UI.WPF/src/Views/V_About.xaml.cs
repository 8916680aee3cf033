/*
 * WPF user control tagged with the Navigation attribute "About", showing only its XAML-defined
 * content.
 */
namespace RENDALOR.UI.WPF.Views
{
    using RENDALOR.UI.Attributes;
    using System.Windows.Controls;

    [Navigation("About")]
    public partial class V_About : UserControl
    {
        public V_About()
        {
            InitializeComponent();
        }
    }
}
