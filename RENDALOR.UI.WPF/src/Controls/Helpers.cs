/*
 * Gives a user control's region-manager-aware view model the region manager attached to the
 * control, but leaves an already assigned manager untouched.
 */
using RENDALOR.UI.Composition;
using RENDALOR.UI.WPF.RegionManagers;
using Prism.Regions;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Controls
{
    public static class Helpers
    {

        public static void UseParentControlRegionManager(this UserControl control)
        {
            if(control.DataContext is IRegionManagerAware rma)
                if(rma.RegionManager is null)
                    rma.RegionManager = ExtendedRegionManager.GetRegionManager(control);
        }
    }
}
