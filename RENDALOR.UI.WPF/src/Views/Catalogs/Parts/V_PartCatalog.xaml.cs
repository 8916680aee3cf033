/*
 * Catalog view for parts under the "PartCatalog" navigation key, showing the provider as
 * "Manufacturer" and the title as "Reference".
 */
using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Catalogs.Parts;

[Navigation("PartCatalog")]
[Editor(typeof(RENDALOR.Objects.Parts.Part))]
public partial class V_PartCatalog  : V_CatalogWrapper {
	protected override string ProviderDisplayName { get; } = "Manufacturer";
	protected override string TitleDisplayName { get; } = "Reference";

	public V_PartCatalog() => InitializeComponent();
}
