/*
 * Code-behind for a PropertyEditor view tagged for IRotation and for Quaternion from
 * RENDALOR.Numerics; it only loads its XAML.
 */
using RENDALOR.Numerics;
using RENDALOR.Spatial;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Controls.PropertyGrid;

namespace RENDALOR.UI.WPF.Views.Editors.Spatial
{
    /// <summary>
    /// Interaction logic for V_Rotation.xaml
    /// </summary>
    [PropertyEditor(typeof(IRotation), typeof(Quaternion))]
    public partial class V_Rotation : PropertyEditor
    {
        public V_Rotation()
        {
            // Without this call the XAML-declared content would never be created.
            InitializeComponent();
        }
    }
}
