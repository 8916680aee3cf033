/*
 * Lists the current user's licenses by wrapping each non-null license in a VM_License, once, at
 * construction; with no user or a null license list the collection stays empty. The region manager
 * is stored with change notification, which is raised only when a different instance is assigned.
 */
using RENDALOR.UI.Composition;
using RENDALOR.UI.ViewModels;
using RENDALOR.Web.User;
using System.Collections.ObjectModel;
using System.Linq;

namespace RENDALOR.UI.WPF.ViewModels.Licensing
{
    public class VM_LicenseExpirationStatus : VM_Base, IRegionManagerAware
    {
        public ObservableCollection<VM_License> Licenses { get; } = new ObservableCollection<VM_License>();

        public VM_LicenseExpirationStatus()
        {
            if (RENDALOR.Web.User.User.Current?.Licenses == null)
                return;

            // Filled only here, so licenses that change later are not reflected in this
            // collection.
            Licenses.AddRange(RENDALOR.Web.User.User.Current.Licenses
                .Where(l => l != null)
                .Select(l => new VM_License(l)));
        }

        public IExtendedRegionManager RegionManager
        {
            get => regionManager;
            set
            {
                if (Equals(regionManager, value)) return;
                regionManager = value;
                OnPropertyChanged(nameof(RegionManager));
            }
        }
        private IExtendedRegionManager regionManager;
    }
}
