using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Motion.Planning
{
	/// <summary>
	/// Interaction logic for V_TimeTrackerTooltipHeader.xaml
	/// </summary>
	public partial class V_TimeTrackerTooltipHeader : UserControl
	{
		public V_TimeTrackerTooltipHeader()
		{
			// Builds the header from its markup; this view has no navigation key, so it is only
			// created where other markup places it.
			InitializeComponent();
		}
	}
}
