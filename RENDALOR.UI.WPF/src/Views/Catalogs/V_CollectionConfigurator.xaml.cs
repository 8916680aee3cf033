using System.Windows;
using System.Windows.Controls;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Controls;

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
		/// holds the "Configurator" region, in which the view model shows the selected item's
		/// configurator.
		/// </summary>
		public V_CollectionConfigurator()
		{
			this.InitializeComponent();
			DataContextChanged += OnDataContextChanged;
		}

		/// <summary>
		/// ShowConfigurators sets the DataContext to the item's Instances once this view is shown; they
		/// take this view's region manager, which navigates their "Configurator" region.
		/// </summary>
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			this.UseParentControlRegionManager();
		}
	}
}
