/*
 * Configurable catalog item for cells, passing "CellCatalog" to its base constructor.
 */
#region Using Directives


using RENDALOR.Runtime;
using Unity.Resolution;

#endregion

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Cells
{
    public class VM_ConfigurableCell
        : VM_ConfigurableCatalogItem
    {
        public VM_ConfigurableCell()
            : base("CellCatalog") { }
    }
}
