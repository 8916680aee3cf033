/*
 * Represents one ribbon panel in the browser, with one subpanel for each GH_Exposure value.
 * Subpanels are shown through a view sorted by their Order.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using Grasshopper.GUI.Ribbon;
using Grasshopper.Kernel;
using RENDALOR.UI.ViewModels;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels
{
    public class VM_GrasshopperPanel : VM_Base
    {
        #region SubPanels

        private ObservableCollection<VM_GrasshopperSubPanel> SubPanels { get; }
            = new ObservableCollection<VM_GrasshopperSubPanel>();

        #endregion
        
        #region (De)Constructors

        public VM_GrasshopperPanel(GH_LayoutPanel panel)
        {
            Panel = panel;
            
            // A subpanel is created for every enum value, including hidden. Hidden's Order is -1,
            // so it sorts first, and its IsVisible is false.
            foreach (GH_Exposure e in Enum.GetValues(typeof(GH_Exposure)))
                SubPanels.Add(new VM_GrasshopperSubPanel(e, this));

            SubPanelsView = CollectionViewSource.GetDefaultView(SubPanels);
            // Sorting reads Order on each subpanel, so an exposure value not mapped there throws
            // at this point.
            SubPanelsView.SortDescriptions.Add(new SortDescription(nameof(VM_GrasshopperSubPanel.Order), ListSortDirection.Ascending));
        }
        
        #endregion

        #region Properties

        protected internal GH_LayoutPanel Panel { get; }
        public string Name                      => Panel.Name;
        public ICollectionView SubPanelsView    { get; }

        #endregion
    }
}
