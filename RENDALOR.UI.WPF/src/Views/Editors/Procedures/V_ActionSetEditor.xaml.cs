/*
 * Code-behind for a WPF view tagged with ActionSet; its constructor only builds the content
 * defined in XAML.
 */
using RENDALOR.UI.Attributes;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.UI.WPF.Views.Editors.Procedures {
    [Editor(typeof(ActionSet))]
    public partial class V_ActionSetEditor {
        public V_ActionSetEditor() {
            InitializeComponent();
        }
    }
}
