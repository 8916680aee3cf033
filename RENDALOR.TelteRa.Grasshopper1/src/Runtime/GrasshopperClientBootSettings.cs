using RENDALOR.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.Runtime
{
    /// <summary>
    /// Specializes <see cref="ClientBootSettings"/> for a Grasshopper client.
    /// </summary>
    public class
        GrasshopperClientBootSettings
        :
        ClientBootSettings
    {
        /// <inheritdoc cref="ClientBootSettings.ClientBootSettings(bool, bool, bool, bool, bool)"/>
        public
            GrasshopperClientBootSettings(bool replaceRunningInstance, bool loadAPI, bool loadExtensions, bool offlineMode, bool deferAuthentication, bool async, bool loadCatalogs = true)
            :
            base(replaceRunningInstance, loadAPI, loadExtensions, offlineMode, deferAuthentication, loadCatalogs) =>
            Async = async;

        /// <inheritdoc cref="ClientBootSettings.ClientBootSettings(ClientBootSettings)"/>
        public
            GrasshopperClientBootSettings(GrasshopperClientBootSettings clonee)
            :
            base(clonee) =>
            Async = clonee.Async;

        /// <summary>
        /// Whether to run the client asynchronously. Setting this to true runs Grasshopper without a WPF application, which may conflict with other applications.
        /// </summary>
        public
            bool
            Async
        {
            // Get-only, so the value is fixed at construction and carried over unchanged by the
            // copy constructor and Clone.
            get;
        }

        /// <inheritdoc/>
        public override
            SettingsBase
            Clone() =>
            new GrasshopperClientBootSettings(this);
    }
}
