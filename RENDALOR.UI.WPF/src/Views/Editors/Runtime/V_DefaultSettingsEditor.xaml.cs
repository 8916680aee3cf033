/*
 * WPF control tagged by Editor for DefaultSettings, plus two Navigation attributes naming
 * SessionSettingsEditor and ClientSettingsEditor.
 */
namespace RENDALOR.UI.WPF.Views.Editors.Runtime;

using System.Windows.Controls;

using RENDALOR.UI.Attributes;

[Editor(typeof(RENDALOR.Runtime.DefaultSettings))]
[Navigation("SessionSettingsEditor")]
[Navigation("ClientSettingsEditor")]
public partial class V_DefaultSettingsEditor : UserControl
{
    public V_DefaultSettingsEditor()
    {
        InitializeComponent();
    }
}
