/*
 * Generic collection editor over untyped items that reuses the shared base behaviour unchanged.
 */
namespace RENDALOR.UI.WPF.ViewModels.Editors.Collections
{
    public class VM_CollectionEditor : VM_CollectionEditorBase<object>
    {
    }
}
