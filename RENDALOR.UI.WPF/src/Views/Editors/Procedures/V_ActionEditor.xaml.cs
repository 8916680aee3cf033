/*
 * WPF code-behind for two user controls, each tagged by an Editor attribute naming the action type
 * it edits.
 */
namespace RENDALOR.UI.WPF.Views.Editors.Procedures;

using System.Windows.Controls;

using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.ViewModels.Editors.Procedures;

[Editor(typeof(RENDALOR.Procedures.Actions.Action))]
public partial class V_ActionEditor : UserControl
{
    public V_ActionEditor()
    {
        InitializeComponent();
    }
}

[Editor(typeof(CustomAction))]
public partial class V_CustomActionEditor : UserControl
{
    public V_CustomActionEditor()
    {
        // InitializeComponent builds the elements declared in the paired XAML, so it runs first.
        InitializeComponent();
    }
}
