/*
 * Extended text editor whose parse command stores the entered string unchanged as the edited
 * object, then clears keyboard focus from the input.
 */
using System.Windows;
using System.Collections.Concurrent;
using System.Windows.Input;
using System.Windows.Controls;
using RENDALOR.Catalogs;
using RENDALOR.UI.Shells;
using Prism.Commands;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    public class VM_StringEditor : VM_EditorBase
    {
        public VM_StringEditor()
        {
            ParseCommand = new DelegateCommand<string>(s => { EditedObject = s; Keyboard.ClearFocus(); });
        }
    }
}
