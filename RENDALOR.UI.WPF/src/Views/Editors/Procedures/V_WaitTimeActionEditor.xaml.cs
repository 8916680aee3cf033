/*
 * WPF control tagged by Editor for WaitTimeAction; its constructor only builds the elements
 * declared in XAML.
 */
namespace RENDALOR.UI.WPF.Views.Editors.Procedures;

using System.Windows.Controls;

using RENDALOR.UI.Attributes;

[Editor(typeof(RENDALOR.Procedures.Actions.WaitTimeAction))]
public partial class V_WaitTimeActionEditor : UserControl
{
    public V_WaitTimeActionEditor()
    {
        InitializeComponent();
    }
}
