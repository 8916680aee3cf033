/*
 * Binds the generic action editor to WaitSignalAction and WaitSignalSettings.
 */
using RENDALOR.Procedures.Actions;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Procedures
{
    public class VM_WaitSignalActionEditor : VM_ActionEditor<WaitSignalAction, WaitSignalSettings>
    {

    }
}
