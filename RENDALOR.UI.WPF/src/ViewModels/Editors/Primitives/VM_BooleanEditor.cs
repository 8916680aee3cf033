/*
 * Editor view model that adds nothing to VM_EditorBase.
 */
namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    public class VM_BooleanEditor : VM_EditorBase
    {

    }
}
