/*
 * Wraps a Grasshopper ribbon layout tab for WPF binding, making one panel view model per tab panel
 * and exposing them through a name-sorted view.
 */
using Grasshopper.GUI.Ribbon;
using RENDALOR.UI.ViewModels;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels
{
    public class VM_GrasshopperTab : VM_Base
    {
        /// <summary>
        /// Filled only in the constructor and kept private, so bindings reach the panels only
        /// through PanelsView.
        /// </summary>
        private ObservableCollection<VM_GrasshopperPanel> Panels { get; } = new ObservableCollection<VM_GrasshopperPanel>();

        public VM_GrasshopperTab(GH_LayoutTab tab)
        {
            this.Tab = tab;
            foreach (GH_LayoutPanel item in this.Tab.Panels) {
                Panels.Add(new VM_GrasshopperPanel(item));
            }

            this.PanelsView = CollectionViewSource.GetDefaultView(this.Panels);
            // The sort key is the property-name string "Name", so renaming that panel property
            // requires changing this string.
            this.PanelsView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
        }
        protected GH_LayoutTab Tab { get; }
        public string Name => Tab.Name;
        public System.ComponentModel.ICollectionView PanelsView { get; }
    }
}
