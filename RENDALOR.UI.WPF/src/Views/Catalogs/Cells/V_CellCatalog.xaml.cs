/*
 * Code-behind for a cell catalog view built on V_CatalogWrapper, marked as the editor for Cell and
 * as navigable under "CellCatalog".
 */
using System.Windows;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Catalogs.Cells
{
    [RENDALOR.UI.Attributes.Editor(typeof(RENDALOR.Objects.Cells.Cell))]
    [RENDALOR.UI.Attributes.Navigation("CellCatalog")]
    public partial class V_CellCatalog : V_CatalogWrapper
    {
        /// <summary>
        /// These overrides give the base wrapper its provider and title display names for cells:
        /// "Manufacturer" and "Reference".
        /// </summary>
        protected override string ProviderDisplayName { get; } = "Manufacturer";
        protected override string TitleDisplayName { get; } = "Reference";

        public V_CellCatalog()
        {
            InitializeComponent();
        }
    }
}
