/*
 * Binds the generic action editor to WaitSyncAction and WaitSyncSettings.
 */
using RENDALOR.Procedures.Actions;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Procedures
{
    public class VM_WaitSyncActionEditor : VM_ActionEditor<WaitSyncAction, WaitSyncSettings>
    {

    }
}
