/*
 * WPF user control code-behind that only loads its XAML layout, tagged with the
 * "PlotChannelSelector" navigation key.
 */
using System.Windows.Controls;

using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Motion.Planning
{
	/// <summary>
	/// Interaction logic for V_PlotChannelSelector.xaml
	/// </summary>
	[NavigationAttribute("PlotChannelSelector")]
	public partial class V_PlotChannelSelector : UserControl
	{
		public V_PlotChannelSelector()
		{
			// Builds the XAML-declared content; nothing else runs here.
			InitializeComponent();
		}
	}
}
