/*
 * Plain text property editor: Parse returns the input unchanged, and no extended editor is
 * offered.
 */
using System.Windows.Controls;
using Prism.Commands;
using RENDALOR.UI.Shells;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    public class VM_String : VM_PropertyEditorBase
    {
        public override bool IsExtensible => false;
        public override object Parse(string input)
        {
            return input;
        }
    }
}
