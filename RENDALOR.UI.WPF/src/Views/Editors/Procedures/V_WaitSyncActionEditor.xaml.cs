/*
 * WPF control tagged by Editor for WaitSyncAction; the constructor just loads the paired XAML
 * layout.
 */
namespace RENDALOR.UI.WPF.Views.Editors.Procedures;

using System.Windows.Controls;

using RENDALOR.UI.Attributes;

[Editor(typeof(RENDALOR.Procedures.Actions.WaitSyncAction))]
public partial class V_WaitSyncActionEditor : UserControl
{
    public V_WaitSyncActionEditor()
    {
        InitializeComponent();
    }
}
