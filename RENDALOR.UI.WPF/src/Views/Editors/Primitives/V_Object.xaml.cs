/*
 * Declares a WPF view marked as the PropertyEditor for object, the broadest type the attribute can
 * name, with its layout in XAML.
 */
using System.Runtime.CompilerServices;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Controls.PropertyGrid;
using Unity.Resolution;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives
{
	[PropertyEditor( typeof( object ) )]
	public partial class V_Object: PropertyEditor
	{
		public V_Object()
		{
			this.InitializeComponent();
		}
	}
}
