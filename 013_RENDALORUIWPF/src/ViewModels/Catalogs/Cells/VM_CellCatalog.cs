#region Using Directives

using System.Windows;

using RENDALOR.Factories.Entities;
using RENDALOR.Tools.SystemMonitor;
using RENDALOR.Factories.Hardware;
using RENDALOR.UI.WPF.Misc;
using RENDALOR.UI.WPF.ViewModels.Hardware.Vendors.Baumer;
using RENDALOR.UI.WPF.ViewModels.Hardware.Vendors.ELMO;
using RENDALOR.UI.WPF.ViewModels.Hardware.Vendors.Microsoft;
using RENDALOR.UI.WPF.ViewModels.Hardware.Vendors.Pepperl_Fuchs;
using RENDALOR.Primitives;
using RENDALOR.Runtime;

using GongSolutions.Wpf.DragDrop;

#endregion

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Cells
{
    /// <summary>
    /// Catalog view model over the client's cell catalog.
    /// </summary>
    public class VM_CellCatalog
        : VM_Catalog
    {
        #region Constructor

        /// <summary>
        /// Client.Instance must be initialized before this is constructed.
        /// </summary>
        public VM_CellCatalog() : base(Client.Instance.Catalogs.Cells) { }

        #endregion
    }
}
