/*
 * Catalog view for procedures that labels the provider "Developer" and the title "Name", and shows
 * one fixed extra property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Catalogs.Procedures;

[Navigation("ProcedureCatalog")]
[Editor(typeof(RENDALOR.Procedures.Procedure))]
public partial class V_ProcedureCatalog : V_CatalogWrapper {
	protected override string ProviderDisplayName { get; } = "Developer";
	protected override string TitleDisplayName { get; } = "Name";

	/// <summary>
	/// Set once per instance and never replaced, unlike the tag-driven mechanism tables. Its one
	/// row binds the path "Description" and passes _noConverter.
	/// </summary>
	protected override (string displayName, string path, IValueConverter converter)[] FilteredProperties { get; } =
	[
		("Description", "Description", _noConverter)
	];

	public V_ProcedureCatalog() => InitializeComponent();
}
