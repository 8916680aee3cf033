/*
 * View model for editing a migration operation; it adds no members yet.
 */
using RENDALOR.UI.WPF.ViewModels.Editors;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration.ViewModels
{
    public class VM_MigrationOperationEditor : VM_EditorBase
    {
        public VM_MigrationOperationEditor() { }
    }
}
