/*
 * Editor for ActionSet that adds no members to the VM_ActionEditor base.
 */
using RENDALOR.Procedures.Actions;
using RENDALOR.UI.WPF.ViewModels.Editors.Procedures;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Procedures {
    public class VM_ActionSetEditor : VM_ActionEditor<ActionSet> { }
}
