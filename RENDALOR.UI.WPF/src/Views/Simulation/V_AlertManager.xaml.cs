using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Simulation
{
    /// <summary>
    /// Interaction logic for V_AlertManager.xaml
    /// </summary>
    public partial class V_AlertManager : UserControl
    {
        /// <summary>
        /// Only loads the markup; the toolbar and overlay are named elements of the XAML with no
        /// code-behind wiring.
        /// </summary>
        public V_AlertManager()
        {
            InitializeComponent();
        }
    }
}
