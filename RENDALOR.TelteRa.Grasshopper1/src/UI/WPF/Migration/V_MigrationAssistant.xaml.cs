/*
 * A WPF user control whose visible content comes entirely from its paired XAML markup.
 */
using System.Windows.Controls;
using RENDALOR.UI.Attributes;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration {

    [Navigation("MigrationAssistant")]
    public partial class V_MigrationAssistant : UserControl {
        public V_MigrationAssistant() {
            // Loads the XAML-defined content; without this call the control would render empty.
            InitializeComponent();
        }
    }

}
