/*
 * WPF control tagged by Editor for WaitSignalAction; construction only runs InitializeComponent to
 * load its XAML.
 */
namespace RENDALOR.UI.WPF.Views.Editors.Procedures;

using System.Windows.Controls;

using RENDALOR.UI.Attributes;

[Editor(typeof(RENDALOR.Procedures.Actions.WaitSignalAction))]
public partial class V_WaitSignalActionEditor : UserControl
{
    public V_WaitSignalActionEditor()
    {
        InitializeComponent();
    }
}
