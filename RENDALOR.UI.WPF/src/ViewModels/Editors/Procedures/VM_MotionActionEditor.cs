/*
 * Editor for MotionAction paired with MotionSettings, whose override simply defers to the base.
 */
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Procedures {
    public class VM_MotionActionEditor : VM_ActionEditor<MotionAction, MotionSettings> {
        protected override void OnEditedObjectSet() => base.OnEditedObjectSet();
    }
}
