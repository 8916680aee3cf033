using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Runtime
{
    /// <summary>
    /// Defines settings for bootstrapping a RENDALOR.Client
    /// </summary>
    [DataContract]
    public class ClientBootSettings : SettingsBase
    {
        /// <summary>
        /// Settings for establishing a full client instance.
        /// </summary>
        public static ClientBootSettings Complete = new ClientBootSettings(
                    replaceRunningInstance: true, loadAPI: true, loadExtensions: true, offlineMode: false, deferAuthentication: false, loadCatalogs: true );

        /// <summary>
        /// Settings for establishing a client instance that runs in test mode (no windows, no APIs, etc....)
        /// </summary>
        public static ClientBootSettings Minimal = new ClientBootSettings(
            replaceRunningInstance: true,
            loadAPI: false,
            loadExtensions: false,
            offlineMode: true,
            deferAuthentication: true,
            loadCatalogs: false );

        /// <summary>
        /// Settings for establishing a client instance that loads catalogs and runs in test mode (no windows, no APIs, but minimal client config & catalogs)
        /// </summary>
        public static ClientBootSettings MinimalWithCatalogs = new ClientBootSettings(
            replaceRunningInstance: true,
            loadAPI: false,
            loadExtensions: false,
            offlineMode: true,
            deferAuthentication: true,
            loadCatalogs: true);

        /// <summary>
        /// Settings for establishing a client instance that runs in test mode (no windows, no APIs, but with authentication)
        /// </summary>
        public static ClientBootSettings MinimalWithAuth = new ClientBootSettings(
            replaceRunningInstance: true,
            loadAPI: false,
            loadExtensions: false,
            offlineMode: true,
            deferAuthentication: false,
            loadCatalogs: false);

        /// <summary>
        /// Settings for launching a client with extensions running (authentication deferred)
        /// </summary>
        public static ClientBootSettings ExtensionsOnly = new ClientBootSettings(
            replaceRunningInstance: true,
            loadAPI: false,
            loadExtensions: true,
            offlineMode: true,
            deferAuthentication: true,
            loadCatalogs: false);

        /// <summary>
        /// Settings for launching a client with extensions running (needs authentication)
        /// </summary>
        public static ClientBootSettings ExtensionsOnlyWithAuth = new ClientBootSettings(
            replaceRunningInstance: true,
            loadAPI: false,
            loadExtensions: true,
            offlineMode: true,
            deferAuthentication: false,
            loadCatalogs: false);



        /// <summary>
        /// Json.NET builds instances through this constructor because the properties are get-only.
        /// Each parameter name has to match its property name so that it can be bound. Renaming a
        /// parameter makes that value deserialize as false.
        /// </summary>
        [JsonConstructor]
        public ClientBootSettings(bool replaceRunningInstance, bool loadAPI, bool loadExtensions, bool offlineMode, bool deferAuthentication, bool loadCatalogs) : base()
        {
            // These flags can only be set here or in the copy constructor, so a settings instance
            // never changes after it is built.
            this.ReplaceRunningInstance = replaceRunningInstance;
            this.LoadAPI = loadAPI;
            this.LoadExtensions = loadExtensions;
            this.OfflineMode = offlineMode;
            this.DeferAuthentication = deferAuthentication;
            this.LoadCatalogs = loadCatalogs;
        }

        /// <summary>
        /// Copies all six flags, so a clone matches the source profile field for field.
        /// </summary>
        protected ClientBootSettings(ClientBootSettings clonee) : base(clonee, false)
        {
            this.ReplaceRunningInstance = clonee.ReplaceRunningInstance;
            this.LoadAPI = clonee.LoadAPI;
            this.LoadExtensions = clonee.LoadExtensions;
            this.OfflineMode = clonee.OfflineMode;
            this.DeferAuthentication = clonee.DeferAuthentication;
            this.LoadCatalogs = clonee.LoadCatalogs;
        }

        /// <summary>
        /// Get-only property with no setter. DataContractSerializer can write it but cannot read it
        /// back, so restoring a value relies on the JSON constructor.
        /// </summary>
        [DataMember]
        public bool ReplaceRunningInstance { get; }
        [DataMember]
        public bool LoadAPI { get; }
        [DataMember]
        public bool LoadExtensions { get; }
        [DataMember]
        public bool OfflineMode { get; }

        [DataMember]
        public bool DeferAuthentication { get; }

        [DataMember]
        public bool LoadCatalogs { get; }

        /// <summary>
        /// Every combination of the six flags is accepted.
        /// </summary>
        public override bool IsValid => true;

        /// <summary>
        /// Returns a separate instance. The shared static presets are fields that can be
        /// reassigned, so callers that need their own copy should clone.
        /// </summary>
        public override SettingsBase Clone()
        {
            return new ClientBootSettings(this);
        }
    }
}
