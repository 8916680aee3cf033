/*
 * Code-behind for a WPF view tagged with the ProcedureBuilder type; constructing it only loads its
 * paired XAML markup.
 */
using RENDALOR.UI.Attributes;
using RENDALOR.Procedures.Builders;


namespace RENDALOR.UI.WPF.Views.Editors.Procedures.Builders {
    [Editor(typeof(ProcedureBuilder))]
    public partial class V_ProcedureBuilderEditor {
        public V_ProcedureBuilderEditor() : base() {
            InitializeComponent();
        }
    }
}
