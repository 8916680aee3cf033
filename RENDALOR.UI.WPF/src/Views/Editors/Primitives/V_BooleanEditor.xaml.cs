/*
 * UserControl editor tagged for bool whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;
using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives {
	[Editor (typeof (bool))]
	public partial class V_BooleanEditor : UserControl {
		public V_BooleanEditor () {
			InitializeComponent ();
		}
	}
}
