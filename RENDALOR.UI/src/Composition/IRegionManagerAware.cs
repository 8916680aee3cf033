using Prism.Regions;

namespace RENDALOR.UI.Composition
{
    /// <summary>
    ///     Defines properties on a view whose datacontext rekies on a regionmanager.
    /// </summary>
    public interface IRegionManagerAware
    {
        /// <summary>
        /// Set on views whose data context needs region access.
        /// </summary>
        IExtendedRegionManager RegionManager { get; set; }
    }
}
