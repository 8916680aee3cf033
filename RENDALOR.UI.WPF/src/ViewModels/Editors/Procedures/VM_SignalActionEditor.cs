/*
 * Binds the generic action editor to SignalAction and SignalActionSettings.
 */
using RENDALOR.Procedures.Actions;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Procedures
{
    public class VM_SignalActionEditor : VM_ActionEditor<SignalAction, SignalActionSettings>
    {

    }
}
