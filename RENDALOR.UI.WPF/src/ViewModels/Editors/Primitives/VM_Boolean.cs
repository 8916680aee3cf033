/*
 * Property editor that turns text into a bool with Boolean.Parse and cannot be extended.
 */
using System;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    public class VM_Boolean : VM_PropertyEditorBase
    {
        public override bool IsExtensible => false;

        public override object Parse(string input)
        {
            return Boolean.Parse(input);
        }
    }
}
