
/*
 * A property editor marked extensible whose parsing returns null for any input.
 */
namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    public class VM_Object : VM_PropertyEditorBase
    {
        public override bool IsExtensible => true;

        public override object Parse(string input) => null;
    }
}
