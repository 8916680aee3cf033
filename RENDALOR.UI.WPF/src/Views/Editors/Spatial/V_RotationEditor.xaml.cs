/*
 * WPF control whose single Editor attribute lists both IRotation and Quaternion, plus a Navigation
 * attribute named RotationEditor.
 */
namespace RENDALOR.UI.WPF.Views.Editors.Spatial;

using System.Windows.Controls;

using RENDALOR.UI.Attributes;

[Editor(     typeof(RENDALOR.Spatial.IRotation),
            typeof(RENDALOR.Numerics.Quaternion) )]
[Navigation("RotationEditor")]
public partial class V_RotationEditor : UserControl
{
    public V_RotationEditor()
    {
        InitializeComponent();
    }
}
