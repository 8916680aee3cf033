/*
 * WPF control tagged by Editor for Procedure; its constructor only loads the paired XAML.
 */
namespace RENDALOR.UI.WPF.Views.Editors.Procedures;

using System.Windows.Controls;

using RENDALOR.UI.Attributes;

[Editor(typeof(RENDALOR.Procedures.Procedure))]
public partial class V_ProcedureEditor : UserControl
{
    public V_ProcedureEditor()
    {
        InitializeComponent();
    }
}
