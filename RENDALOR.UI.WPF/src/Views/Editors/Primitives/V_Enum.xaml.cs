/*
 * Property editor tagged for System.Enum; its constructor only loads the XAML layout.
 */
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Controls.PropertyGrid;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives {
	[PropertyEditor (typeof (System.Enum))]
	public partial class V_Enum : PropertyEditor {
		public V_Enum () {
			InitializeComponent ();
		}
	}
}
