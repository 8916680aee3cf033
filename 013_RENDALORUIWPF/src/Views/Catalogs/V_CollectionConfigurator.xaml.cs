using System.Windows;
using System.Windows.Controls;
using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Catalogs
{
	/// <summary>
	/// Interaction logic for V_CollectionConfigurator.xaml
	/// </summary>
	[Navigation("CollectionConfigurator")]
	public partial class V_CollectionConfigurator : UserControl
	{
		/// <summary>
		/// The navigation key "CollectionConfigurator" must match the string callers use; the XAML
		/// holds only an empty grid.
		/// </summary>
		public V_CollectionConfigurator()
		{
			this.InitializeComponent();
		}
	}
}
