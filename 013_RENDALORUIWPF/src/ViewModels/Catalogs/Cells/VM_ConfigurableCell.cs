#region Using Directives


using RENDALOR.Tools.SystemMonitor;
using RENDALOR.Factories.Hardware;
using RENDALOR.UI.WPF.Misc;
using RENDALOR.UI.WPF.ViewModels.Hardware.Vendors.Baumer;
using RENDALOR.UI.WPF.ViewModels.Hardware.Vendors.ELMO;
using RENDALOR.UI.WPF.ViewModels.Hardware.Vendors.Microsoft;
using RENDALOR.UI.WPF.ViewModels.Hardware.Vendors.Pepperl_Fuchs;
using RENDALOR.Core;
using RENDALOR.Primitives;
using RENDALOR.Runtime;
using RENDALOR.Tools.Solver;
using RENDALOR.UI.WPF.ViewModels.Tools.Solver;
using RENDALOR.UI.WPF.ViewModels.Hardware.Vendors.Techman;
using Unity.Resolution;

#endregion

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Cells
{
    /// <summary>
    /// Cell entry that can be configured, tied to the catalog by the key "CellCatalog".
    /// </summary>
    public class VM_ConfigurableCell
        : VM_ConfigurableCatalogItem
    {
        /// <summary>
        /// The key string must match the name the catalog item base expects.
        /// </summary>
        public VM_ConfigurableCell()
            : base("CellCatalog") { }
    }
}
