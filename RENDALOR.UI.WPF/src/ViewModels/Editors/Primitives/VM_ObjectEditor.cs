/*
 * An editor view model whose edited object is serialized as a data member but hidden from property
 * browsing.
 */
using System.Runtime.Serialization;
using System.ComponentModel;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    [DataContractAttribute]
    public class VM_ObjectEditor : VM_EditorBase
    {
        [Browsable(false)]
        [DataMemberAttribute]
        public override object EditedObject { get => base.EditedObject; }
    }
}
