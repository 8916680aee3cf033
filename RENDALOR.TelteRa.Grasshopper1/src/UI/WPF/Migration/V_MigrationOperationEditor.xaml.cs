/*
 * Code-behind for a WPF user control tagged as the editor for VM_MigrationOperation; constructing
 * it only loads its XAML-defined layout.
 */
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration.ViewModels;
using RENDALOR.UI.Attributes;
using System.Windows.Controls;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration
{
    [EditorAttribute(typeof(VM_MigrationOperation))]
    public partial class V_MigrationOperationEditor : UserControl
    {
        public V_MigrationOperationEditor()
        {
            this.InitializeComponent();
        }
    }
}
