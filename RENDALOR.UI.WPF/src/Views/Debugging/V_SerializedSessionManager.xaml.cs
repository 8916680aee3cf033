/*
 * Code-behind for a user control registered under navigation key "SerializedSessionManager"; it
 * only loads its XAML.
 */
using System.Windows.Controls;
using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Debugging
{
	/// <summary>
	/// Interaction logic for V_SerializedSessionManager.xaml
	/// </summary>
	[Navigation("SerializedSessionManager")]
	public partial class V_SerializedSessionManager : UserControl
	{
		public V_SerializedSessionManager()
		{
			// Builds the XAML-declared element tree; without this the control shows nothing.
			this.InitializeComponent();
		}
	}
}
