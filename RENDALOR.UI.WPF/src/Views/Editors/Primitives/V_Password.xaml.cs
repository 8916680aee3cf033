/*
 * Declares a WPF view marked as the PropertyEditor for SecureString values; the constructor only
 * loads the controls declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Primitives = System.ComponentModel;
using System.Security;
using RENDALOR.UI.Attributes;

using RENDALOR.UI.WPF.Controls.PropertyGrid;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives
{
	[PropertyEditor( typeof( SecureString ) )]
	public partial class V_Password: PropertyEditor
	{
		public V_Password()
		{
			this.InitializeComponent();
		}
	}
}
