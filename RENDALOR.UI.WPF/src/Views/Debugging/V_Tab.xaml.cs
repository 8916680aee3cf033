/*
 * Code-behind for a user control tagged as the editor for VM_Tab; its constructor only loads the
 * XAML.
 */
using System.Windows.Controls;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.ViewModels.Debugging;

namespace RENDALOR.UI.WPF.Views.Debugging
{
	/// <summary>
	/// Interaction logic for V_Tab.xaml
	/// </summary>
	[Editor(typeof(VM_Tab))]
	public partial class V_Tab : UserControl
	{
		public V_Tab()
		{
			this.InitializeComponent();
		}
	}
}
