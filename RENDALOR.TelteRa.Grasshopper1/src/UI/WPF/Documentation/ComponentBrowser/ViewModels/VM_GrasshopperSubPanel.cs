/*
 * Groups the components of one panel that share one exposure level. It fills an observable list
 * from the parent panel's items and exposes it through a name-sorted view. It also supplies the
 * visibility and the sort position that the parent panel uses when ordering its subpanels. The
 * parent must already have its Panel set when this constructor runs.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Ribbon;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Compatibility;
using RENDALOR.UI.ViewModels;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels
{
    public class VM_GrasshopperSubPanel : VM_Base
    {
        #region Components

        private ObservableCollection<VM_GrasshopperComponent> Components { get; }
            = new ObservableCollection<VM_GrasshopperComponent>();

        #endregion

        #region (De)Constructors

        public VM_GrasshopperSubPanel(GH_Exposure exposure, VM_GrasshopperPanel parentPanel)
        {
            Exposure = exposure;
            ParentPanel = parentPanel;

            // Only items whose exposure equals this subpanel's value exactly are included. Each
            // item id is turned into an object proxy through the component server before it is
            // wrapped.
            foreach (var item in ParentPanel.Panel.Items.Where(i => i.Exposure == Exposure))
                Components.Add(new VM_GrasshopperComponent(Instances.ComponentServer.EmitObjectProxy(item.Id)));

            ComponentsView = CollectionViewSource.GetDefaultView(Components);
            // Components are sorted by the Name property declared on the base view model.
            ComponentsView.SortDescriptions.Add(new SortDescription(nameof(VM_GrasshopperComponentBase.Name), ListSortDirection.Ascending));
        }

        #endregion
        
        #region Properties

        protected VM_GrasshopperPanel ParentPanel { get; }
        protected GH_Exposure Exposure            { get; }

        public bool IsVisible => Exposure != GH_Exposure.hidden;

        /// <summary>
        /// Maps the exposure levels from primary through obscure to 0–7, and maps hidden to -1. Any
        /// other value throws ArgumentOutOfRangeException when this property is read.
        /// </summary>
        public int Order
        {
            get
            {
                switch (Exposure)
                {
                    case GH_Exposure.primary        : return 0;
                    case GH_Exposure.secondary      : return 1;
                    case GH_Exposure.tertiary       : return 2;
                    case GH_Exposure.quarternary    : return 3;
                    case GH_Exposure.quinary        : return 4;
                    case GH_Exposure.senary         : return 5;
                    case GH_Exposure.septenary      : return 6;
                    case GH_Exposure.obscure        : return 7;
                    case GH_Exposure.hidden         : return -1;
                    default                         : throw new ArgumentOutOfRangeException();
                }
            }
        }
        
        public ICollectionView ComponentsView   { get; }
        #endregion
    }
}
