/*
 * Code-behind for a WPF view tagged with MotionAction; InitializeComponent builds its visual tree
 * from the paired XAML.
 */
using RENDALOR.UI.Attributes;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.UI.WPF.Views.Editors.Procedures {
    [Editor(typeof(MotionAction))]
    public partial class V_MotionActionEditor {
        public V_MotionActionEditor() {
            InitializeComponent();
        }
    }
}
