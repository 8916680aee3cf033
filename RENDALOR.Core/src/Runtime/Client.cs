using Unity;
using RENDALOR.Control;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Extensions;
using RENDALOR.Helpers;
using RENDALOR.Reflection;
using static RENDALOR.Serialization.Helpers;
using RENDALOR.Runtime.Converters;
using RENDALOR.Spatial;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using RENDALOR.Authentication;

namespace RENDALOR.Runtime
{
    /// <summary>
    /// Represents an instance of the API.
    /// </summary>
    public class Client
    {
        #region Fields

        private IContentManager _contentManager;
        private IConverterManager _converterManager;
        private IGeometryProvider _geometryProvider;

        private Session _activeSession;

        protected static Client _instance;

        private bool _isRefreshingLicenses;

        #endregion

        #region Properties

        /// <summary>
        /// The programmed type of the <see cref="ClientSettings"/> instance
        /// </summary>
        protected virtual Type ClientSettingsType { get; } = typeof(ClientSettings);

        /// <summary>
        /// The dependency injection container.
        /// </summary>
        public virtual IUnityContainer Container { get; } = new UnityContainer();

        /// <summary>
        /// The programmed type of the <see cref="IContentManager"/>.
        /// </summary>
        protected virtual Type ContentManagerType { get; } = typeof(ContentManager);

        /// <summary>
        /// The programmed type of the <see cref="IConverterManager"/>.
        /// </summary>
        protected virtual Type ConverterManagerType { get; } = typeof(ConverterManager);

        /// <summary>
        /// Maintains configurations of <see cref="ControllerConfiguration"/>s in the context of this <see cref="Client"/> instance.
        /// </summary>
        public ControllerConfigurationManager ControllerConfigurationManager { get; } = new ControllerConfigurationManager();

        protected virtual Type AuthenticationProviderType { get; } = typeof(DeviceAuthenticationProvider);
        /// <summary>
        /// Gets a dictionary containing all created <see cref="Session"/> instances and their identifiers.
        /// </summary>
        public ConcurrentDictionary<Guid, Session> Sessions { get; } = new ConcurrentDictionary<Guid, Session>();

        /// <summary>
        /// The programmed type of the <see cref="Session"/> to construct.
        /// </summary>
        protected virtual Type SessionType { get; } = typeof(Session);

        #endregion

        /// <summary>
        /// Instantiates a new <see cref="Client"/> with the given <see cref="ClientBootSettings"/>, constructing necessary types and managers.
        /// </summary>
        /// <param name="settings">The boot settings.</param>
        public Client(ClientBootSettings settings)
        {
            BootSettings = settings;

            // The first client becomes the static instance. Later clients take over only when
            // ReplaceRunningInstance is set. Either way this happens before Initialize, so
            // Instance already points here while registration runs.
            if (BootSettings.ReplaceRunningInstance || _instance == null)
                _instance = this;

            // Initialize is virtual and runs inside the base constructor. Overrides run before a
            // derived constructor body has set its own fields.
            Initialize();
        }

        public Client(ClientBootSettings settings, params Assembly[] assemblies)
            : this(settings)
        {
            // The extra assemblies are registered after Initialize, so the container and content
            // manager already exist.
            foreach (Assembly asm in assemblies)
                Content.Register(asm);
        }

        /// <summary>
        /// Gets whether this <see cref="Client"/> instance has been initialized.
        /// </summary>
        public bool IsInitialized { get; protected set; }

        /// <summary>
        /// Gets the lowercase string moniker of this <see cref="Client"/> instance.
        /// You can override this when you are inheriting this type.
        /// </summary>
        protected virtual string Moniker { get; }

        /// <summary>
        /// Gets the <see cref="ClientBootSettings"/> provided to this <see cref="Client"/>.
        /// </summary>
        protected ClientBootSettings BootSettings { get; }

        /// <summary>
        /// Gets the <see cref="ClientSettings"/> instance.
        /// </summary>
        public ClientSettings Settings { get; protected set; }
        
        /// <summary>
        /// Gets the <see cref="ContentManager"/> instance.
        /// </summary>
        public IContentManager Content => _contentManager ?? (_contentManager = Container.Resolve<IContentManager>());

        /// <summary>
        /// Gets the <see cref="ConverterManager"/> instance.
        /// </summary>
        public virtual IConverterManager Converters => _converterManager ?? (_converterManager = Container.Resolve<IConverterManager>());

        /// <summary>
        /// Gets the programmed type of the <see cref="IGeometryProvider"/>.
        /// </summary>
        protected virtual Type GeometryProviderType { get; } = null;

        /// <summary>
        /// Gets the <see cref="IGeometryProvider"/> instance.
        /// </summary>
        public IGeometryProvider GeometryProvider => _geometryProvider ?? (_geometryProvider = Container.Resolve<IGeometryProvider>());

        /// <summary>
        /// Gets the <see cref="ExtensionCatalog"/> instance.
        /// </summary>
        public ExtensionCatalog Extensions { get; protected set; }

        /// <summary>
        /// Gets the <see cref="CatalogManager"/> instance.
        /// </summary>
        public CatalogManager Catalogs { get; protected set; }

        /// <summary>
        /// Gets or sets the currently active <see cref="Session"/>.
        /// </summary>
        public Session ActiveSession
        {
            // This stays null until a session has been added as active, which normally happens at
            // the end of start-up.
            get => _activeSession;
            private set
            {
                if (!Equals(_activeSession, value))
                {
                    _activeSession?.Deactivate();
                    _activeSession = value;
                    _activeSession?.Activate();
                }
                else
                    _activeSession?.Activate();
            }
        }

        /// <summary>
        /// Gets the default <see cref="Session"/> instance.
        /// </summary>
        public Session DefaultSession { get; protected set; }

        public static Client Instance => _instance;

        /// <summary>
        /// Initializes this <see cref="Client"/> instance.
        /// </summary>
        public virtual void Initialize()
        {
            // Register binder for client builds compatible.
            InitializeSerializer();

            // Load everything.
            InitializeContainer();

            // Dependencies.
            LoadDependencies();
        }

        /// <summary>
        /// Starts this <see cref="Client"/> instance.
        /// </summary>
        public void Start()
        {
            AsyncHelpers.RunSync(StartAsync);
        }

        /// <summary>
        /// Starts this <see cref="Client"/> instance.
        /// </summary>
        public virtual async Task StartAsync()
        {
            // Permissions.
            await RefreshLicensesAsync().ConfigureAwait(false);

            // The provider is only created when the type has a public parameterless constructor.
            // Setting AuthenticationProviderType to null or to a type without one skips sign-in
            // setup.
            if (!BootSettings.DeferAuthentication && AuthenticationProviderType?.GetConstructor(Type.EmptyTypes) != null)
                Licenser.Instance.AuthenticationProvider = (IAuthenticationProvider)New.Instance(AuthenticationProviderType);

            if (BootSettings.LoadExtensions)
                await LoadExtensionsAsync().ConfigureAwait(false);

            await OnInitializedAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Handles any serializer registration required.
        /// </summary>
        protected virtual void InitializeSerializer()
        {
            SerializationHelpers.SetBinder(new AssemblyTolerantContentBinder());
            SerializationHelpers.AddConverter(new DefaultSettingsConverter());
            SerializationHelpers.AddConverter(new RobotControllerConverter());
            SerializationHelpers.AddConverter(new ColorConverter());
            SerializationHelpers.AddConverter(new SessionSettingsConverter());
        }

        /// <summary>
        /// Registers the types and instances of the dependency injection container.
        /// </summary>
        protected virtual void InitializeContainer()
        {
            Container.RegisterInstance(this);

            // Session is registered as a plain type, so each Resolve<Session> builds a new
            // instance of SessionType.
            Container.RegisterType(typeof(Session), SessionType);

            // ClientSettings is a singleton, so every resolve returns the same ClientSettingsType
            // instance.
            Container.RegisterSingleton(typeof(ClientSettings), ClientSettingsType);

            Container.Register<DefaultSettings, DefaultSettings>();
            Container.Register<SessionSettings, SessionSettings>();

            // Content Manager.
            Container.RegisterSingleton(typeof(IContentManager), ContentManagerType);
            // Content resolves the content manager, so this line must come after the
            // IContentManager registration above.
            Content.LoadAPIFunctions = BootSettings.LoadAPI;

            // Converter Factory.
            Container.RegisterSingleton(typeof(IConverterManager), ConverterManagerType);

            // Geometry Provider.
            if (GeometryProviderType is not null)
                Container.RegisterSingleton(typeof(IGeometryProvider), GeometryProviderType);
        }

        protected virtual void LoadDependencies()
        {
            // Register the core assemblies.
            Content.Register(Assembly.GetAssembly(typeof(Identified)));
            Content.Register(Assembly.GetAssembly(typeof(ContentManager)));
        }

        /// <summary>
        /// Refreshes the licenses.
        /// </summary>
        public virtual async Task RefreshLicensesAsync()
        {
            // Without an authentication provider there is nothing to refresh. StartAsync calls
            // this before it assigns a provider, so the first start returns here unless a provider
            // was already set on Licenser.Instance.
            if (Licenser.Instance.AuthenticationProvider is null)
                return;

            // This stops overlapping refreshes. The flag is a plain bool, so it only guards
            // re-entry along one flow. Two threads can still both pass this check.
            if (_isRefreshingLicenses)
                return;

            try
            {
                _isRefreshingLicenses = true;

                await Licenser.Instance.AuthenticationProvider.TryLoadCachedCredentialsAsync(true).ConfigureAwait(false);

                Licenser.Instance.EnsureRunning();
            }
            finally
            {
                // The flag is cleared in finally so that a failed credential load doesn't block
                // every later refresh.
                _isRefreshingLicenses = false;
            }
        }

        /// <summary>
        /// Loads all installed extensions.
        /// </summary>
        protected virtual async Task LoadExtensionsAsync()
        {
            // The extension list depends on Moniker. Moniker has no value unless a derived client
            // overrides it.
            foreach (string extension in await InstallationHelpers.GetLoadableExtensionFiles(Moniker))
            {
                if (File.Exists(extension))
                {
                    try
                    {
                        // Files that are not valid .NET assemblies are skipped quietly. Any other
                        // load or registration error is still thrown.
                        Content.Register(Assembly.LoadFrom(extension));
                    }
                    catch(BadImageFormatException) { }
                }
            }
        }

        private async Task InstallExtensionsAsync()
        {
            Extensions = await ExtensionCatalog.GetInstanceAsync().ConfigureAwait(false);
            await Extensions.InstallAllAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Called when this <see cref="Client"/> has completed initialization.
        /// </summary>
        public virtual async Task OnInitializedAsync()
        {
            // With OfflineMode set, the catalogue manager gets false. With it unset, it gets true.
            if (BootSettings.LoadCatalogs)
                Catalogs = await CatalogManager.GetInstanceAsync(!BootSettings.OfflineMode).ConfigureAwait(false);

            // Load the client settings.
            Settings = Container.Resolve<ClientSettings>();

            // Boot up the default session.
            InitializeDefaultSession();

            IsInitialized = true;
        }

        public virtual void InitializeDefaultSession()
        {
            var session = Container.Resolve<Session>();

            // The default session is given the alias "Default" and is added as active. Because
            // DefaultSession is still null at this point, it also becomes the default.
            session.Identity.Alias = "Default";

            AddSession(session.Identity.GUID, session, true);
        }

        public virtual void AddSession(Guid identifier, Session session, bool isActive)
        {
            // An existing entry with the same identifier is replaced without being disposed.
            Sessions[identifier] = session;

            if (isActive)
            {
                ActiveSession = session;

                // The first session added as active becomes the default and stays the default.
                // Later active additions don't change it.
                if (DefaultSession == null)
                    DefaultSession = session;
            }
        }

        /// <summary>
        /// Disposes of the <see cref="Session"/> by the given identifier.
        /// </summary>
        /// <param name="sessionID">The identifier of the <see cref="Session"/> to dispose.</param>
        /// <returns><see langword="true"/> on success.</returns>
        public virtual bool RemoveSession(Guid sessionID)
        {
            if(!Sessions.TryGetValue(sessionID, out var session))
                return false;

            // A non-default active session is replaced by the default session before removal. The
            // active or default session itself can't be removed this way, because no other session
            // is chosen for it.
            if (session == ActiveSession)
            {
                if (DefaultSession == null || ActiveSession == DefaultSession)
                    throw new InvalidOperationException("Cannot remove the active session. Activate another session before removing.");

                if (!ActivateSession(DefaultSession.Identity.GUID))
                    throw new InvalidOperationException("Cannot remove the active session. Activate another session before removing.");
            }

            // The session is disposed even if TryRemove fails because another thread removed it
            // first. In that case the method returns false after disposing.
            bool success = Sessions.TryRemove(sessionID, out _);

            session.Dispose();

            // Collection is forced after disposal so that resources held by the removed session
            // are released right away.
            DebugHelpers.ForceGarbageCollection();

            return success;
        }

        /// <summary>
        /// Activates the session with the given ID.
        /// </summary>
        /// <param name="sessionID">The ID of the session to activate.</param>
        public bool ActivateSession(Guid sessionID)
        {
            // An unknown ID leaves the active session as it is and returns false.
            if (!Sessions.TryGetValue(sessionID, out var session))
                return false;

            ActiveSession = session;

            return true;
        }
    }
}
