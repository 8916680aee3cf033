/*
 * Code-behind for a property editor tagged for bool; its constructor only loads the XAML-defined
 * layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Controls.PropertyGrid;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives {
	[PropertyEditor (typeof (bool))]
	public partial class V_Boolean : PropertyEditor {
		public V_Boolean () {
			InitializeComponent ();
		}
	}
}
