/*
 * Declares region operations keyed by region name strings: fetch a region, navigate it to a uri,
 * register view types, and scope a manager to a target.
 */
using Prism.Regions;
using System;

namespace RENDALOR.UI.Composition
{
    public interface IExtendedRegionManager
    {
        object GetRegion(string regionName);

        void RequestNavigate(string regionName, string uri);


        void RegisterViewWithRegion(Type viewType, string regionName);


        void RegisterViewWithRegion<T>(string regionName);

        IExtendedRegionManager SetScopedRegionManager(object target);

        void SetTo(object target);
    }
}
