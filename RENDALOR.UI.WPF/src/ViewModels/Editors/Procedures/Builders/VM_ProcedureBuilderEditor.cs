/*
 * Editor view model that adds nothing to VM_EditorBase.
 */
namespace RENDALOR.UI.WPF.ViewModels.Editors.Procedures.Builders
{
    public class VM_ProcedureBuilderEditor : VM_EditorBase
    {

    }
}
