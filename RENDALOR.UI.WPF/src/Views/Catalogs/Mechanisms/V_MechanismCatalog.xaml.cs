/*
 * Catalog view for mechanisms that picks which extra properties to show from an item's tags. The
 * SelectFilteredProperties override stores one of three static tables in a private field, and
 * FilteredProperties returns that field. Each table row pairs a display label with a binding path
 * under _properties and a converter.
 */
using RENDALOR.UI.Attributes;
using System.Windows.Data;
using System.Collections.Generic;
using RENDALOR.Catalogs.Items.Attributes.Tags;

namespace RENDALOR.UI.WPF.Views.Catalogs.Mechanisms;

[Navigation("MechanismCatalog")]
[Editor(typeof(RENDALOR.Objects.Mechanisms.Mechanism))]
public partial class V_MechanismCatalog : V_CatalogWrapper {
	protected override string ProviderDisplayName { get; } = "Manufacturer";
	protected override string TitleDisplayName { get; } = "Reference";

	/// <summary>
	/// Null until SelectFilteredProperties meets a matching tag. If no tag matches, the table
	/// chosen on the previous call stays.
	/// </summary>
	private (string Label, string Binding, IValueConverter Converter)[] _filteredProperties;
	protected override (string displayName, string path, IValueConverter converter)[] FilteredProperties => _filteredProperties;

	/// <summary>
	/// The order of the checks sets the priority: a tag list holding both Manipulator and
	/// Positioner gets the manipulator table.
	/// </summary>
	protected override void SelectFilteredProperties(IList<Tag> tags) {
		if (tags.Contains(TopicTag.Manipulator)) {
			_filteredProperties = ManipulatorFilteredProperties;
		} else if (tags.Contains(TopicTag.Positioner)) {
			_filteredProperties =  PositionerFilteredProperties;
		} else if (tags.Contains(TopicTag.Tool)) {
			_filteredProperties =  ToolFilteredProperties;
		}
	}

	/// <summary>
	/// The manipulator and positioner tables share their Axes and Payload rows and differ only in
	/// the third, Reach here and Travel for positioners.
	/// </summary>
	private static readonly (string Label, string Binding, IValueConverter Converter)[] ManipulatorFilteredProperties =
	[
		("Axes", $"{_properties}.Axes", _measurementToStringConverter),
		("Payload", $"{_properties}.Payload", _measurementToStringConverter),
		("Reach", $"{_properties}.Reach", _measurementToStringConverter),
	];

	private static readonly (string Label, string Binding, IValueConverter Converter)[] PositionerFilteredProperties =
	[
		("Axes", $"{_properties}.Axes", _measurementToStringConverter),
		("Payload", $"{_properties}.Payload", _measurementToStringConverter),
		("Travel", $"{_properties}.Travel", _measurementToStringConverter),
	];

	private static readonly (string Label, string Binding, IValueConverter Converter)[] ToolFilteredProperties =
	[
		("Mass", $"{_properties}.Mass", _measurementToStringConverter),
	];

	public V_MechanismCatalog() => InitializeComponent();
}
