/*
 * View model for the cell catalog, built on the Cells catalog of Client.Instance.
 */
#region Using Directives

using System.Windows;

using RENDALOR.Runtime;

using GongSolutions.Wpf.DragDrop;

#endregion

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Cells
{
    public class VM_CellCatalog
        : VM_Catalog
    {
        #region Constructor

        public VM_CellCatalog() : base(Client.Instance.Catalogs.Cells) { }

        #endregion
    }
}
