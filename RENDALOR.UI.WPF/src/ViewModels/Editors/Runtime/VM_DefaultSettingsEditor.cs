/*
 * A parameterless editor view model that adds nothing of its own, so all its behaviour comes from
 * VM_EditorBase.
 */
using Prism.Commands;
using RENDALOR.UI;
using RENDALOR.UI.ViewModels;
using RENDALOR.Units;
using static RENDALOR.Units.Helpers;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Runtime
{

    public class VM_DefaultSettingsEditor : VM_EditorBase
    {
        #region Construction

        public VM_DefaultSettingsEditor() { }

        #endregion
    }
}
