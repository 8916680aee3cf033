/*
 * Code-behind for a user control registered under navigation key "TabsDebugging"; the constructor
 * only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.ViewModels.Debugging;
using Unity;

namespace RENDALOR.UI.WPF.Views.Debugging
{
	/// <summary>
	/// Interaction logic for V_TabControl.xaml
	/// </summary>
	[Navigation("TabsDebugging")]
	public partial class V_TabControl : UserControl
	{
		public V_TabControl()
		{
			// XAML-declared elements and bindings exist only after this call.
			this.InitializeComponent();
		}
	}
}
