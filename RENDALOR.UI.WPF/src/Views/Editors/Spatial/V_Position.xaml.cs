/*
 * Code-behind for a PropertyEditor view tagged for IPosition values; its constructor only loads
 * the view's XAML.
 */
using RENDALOR.Spatial;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Controls.PropertyGrid;

namespace RENDALOR.UI.WPF.Views.Editors.Spatial
{
    /// <summary>
    /// Interaction logic for V_Position.xaml
    /// </summary>
    [PropertyEditor(typeof(IPosition))]
    public partial class V_Position : PropertyEditor
    {
        public V_Position()
        {
            InitializeComponent();
        }
    }
}
