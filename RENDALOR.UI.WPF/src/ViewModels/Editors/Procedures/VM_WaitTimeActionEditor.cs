/*
 * Binds the generic action editor to WaitTimeAction and WaitTimeSettings.
 */
using RENDALOR.Procedures.Actions;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Procedures
{
    public class VM_WaitTimeActionEditor : VM_ActionEditor<WaitTimeAction, WaitTimeSettings>
    {

    }
}
