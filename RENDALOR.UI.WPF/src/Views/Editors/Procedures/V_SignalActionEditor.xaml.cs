/*
 * WPF control tagged by Editor for SignalAction; the constructor only builds the XAML-declared
 * elements.
 */
namespace RENDALOR.UI.WPF.Views.Editors.Procedures;

using System.Windows.Controls;

using RENDALOR.UI.Attributes;

[Editor(typeof(RENDALOR.Procedures.Actions.SignalAction))]
public partial class V_SignalActionEditor : UserControl
{
    public V_SignalActionEditor()
    {
        InitializeComponent();
    }
}
