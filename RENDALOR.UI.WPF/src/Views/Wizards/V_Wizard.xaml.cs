/*
 * WPF user control tagged with the Navigation attribute "Wizard"; InitializeComponent loads its
 * XAML-defined content.
 */
namespace RENDALOR.UI.WPF.Views.Wizards
{
    using RENDALOR.UI.Attributes;
    using System.Windows.Controls;

    [Navigation("Wizard")]
    public partial class V_Wizard : UserControl
    {
        public V_Wizard()
        {
            InitializeComponent();
        }
    }
}
