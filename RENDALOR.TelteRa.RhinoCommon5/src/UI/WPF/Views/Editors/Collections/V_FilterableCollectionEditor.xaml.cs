using System.Windows;
using System.Windows.Controls;

namespace RENDALOR.TelteRa.RhinoCommon5.UI.WPF.Views.Editors.Collections;

/// <summary>
/// Lógica de interacción para V_FilterableCollectionEditor.xaml
/// </summary>
public partial class V_FilterableCollectionEditor : UserControl
{
    public V_FilterableCollectionEditor()
    {
        // InitializeComponent loads the markup and connects its named elements; those fields stay
        // null until this call runs.
        InitializeComponent();
    }
}
