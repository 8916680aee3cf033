/*
 * WPF user control code-behind whose only logic loads its XAML layout; tagged with the
 * "LicenseExpirationStatus" navigation key.
 */
using RENDALOR.UI.Attributes;

using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Licensing
{
	/// <summary>
	/// Interaction logic for V_LicenseExpirationStatus.xaml
	/// </summary>
	[NavigationAttribute( "LicenseExpirationStatus" )]
	public partial class V_LicenseExpirationStatus : UserControl
	{
		#region "Construction"

		public V_LicenseExpirationStatus()
		{
			// Without this call, the XAML-defined content is never built.
			InitializeComponent();
		}

        #endregion
    }
}
