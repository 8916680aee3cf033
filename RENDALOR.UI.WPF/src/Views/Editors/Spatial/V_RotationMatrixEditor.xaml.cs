/*
 * Plain WPF control with no Editor attribute; its constructor only loads the XAML.
 */
namespace RENDALOR.UI.WPF.Views.Editors.Spatial;

using System.Windows.Controls;

public partial class V_RotationMatrixEditor : UserControl
{
    public V_RotationMatrixEditor()
    {
        InitializeComponent();
    }
}
