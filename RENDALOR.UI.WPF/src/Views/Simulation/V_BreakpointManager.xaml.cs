/*
 * WPF user control whose content comes wholly from its XAML markup.
 */
namespace RENDALOR.UI.WPF.Views.Simulation
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for V_BreakpointManager.xaml
    /// </summary>
    public partial class V_BreakpointManager : UserControl
    {
        public V_BreakpointManager()
        {
            // Loads the XAML-defined content into this control.
            InitializeComponent();
        }
    }
}
