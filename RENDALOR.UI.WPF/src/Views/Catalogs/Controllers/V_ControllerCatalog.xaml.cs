/*
 * Catalog view for controllers, opened under the "ControllerCatalog" navigation key, that shows
 * the provider as "Manufacturer" and the title as "Reference".
 */
using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Catalogs.Controllers;

[Navigation("ControllerCatalog")]
[Editor(typeof(RENDALOR.Control.Controller))]
public partial class V_ControllerCatalog : V_CatalogWrapper {
	protected override string ProviderDisplayName { get; } = "Manufacturer";
	protected override string TitleDisplayName { get; } = "Reference";

	public V_ControllerCatalog() => InitializeComponent();
}
