/*
 * Hosts the WPF side of the client runtime: the constructor makes sure a WPF Application exists,
 * and the overrides of the base client's hooks add a display-settings converter, fill the Unity
 * container with Prism region, navigation, notification, shell and register types, wire up
 * view-model and service location, and register three assemblies for content loading. Static
 * accessors resolve services from the running instance's container once and cache them in static
 * fields, so a running UIClient is needed on first use. GetMainDispatcher picks a UI dispatcher
 * and remembers it, and RunOnMainThread, notifications and resource merging depend on it.
 */
using RENDALOR.Authentication;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.UI.Composition;
using CommonServiceLocator;
using RENDALOR.UI.Controls.PropertyGrid;
using RENDALOR.UI.Display;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Shells;
using RENDALOR.UI.ViewModels;
using Prism;
using Prism.Unity;
using Prism.Unity.Regions;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Unity;
using Prism.Events;
using Prism.Logging;
using Prism.Regions;
using Prism.Regions.Behaviors;
using RENDALOR.UI.WPF.Controls;
using RegionAdapterMappings = Prism.Regions.RegionAdapterMappings;
using ContentControlRegionAdapter = Prism.Regions.ContentControlRegionAdapter;
using ItemsControlRegionAdapter = Prism.Regions.ItemsControlRegionAdapter;
using SelectorRegionAdapter = Prism.Regions.SelectorRegionAdapter;
using RegionManager = Prism.Regions.RegionManager;
using RENDALOR.UI.WPF.Interactivity;
using RENDALOR.UI.WPF.RegionManagers;
using System.Reflection;
using RENDALOR.UI.WPF.Display;
using RENDALOR.UI.WPF.Controls.PropertyGrid;
using RENDALOR.UI.Runtime;
using RENDALOR.UI.WPF.Reflection;
using static RENDALOR.UI.WPF.Serialization.Helpers;
using RENDALOR.UI.WPF.Shells;
using RENDALOR.Web.User;
using Prism.Unity.Ioc;
using Prism.Mvvm;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.Registers;
using RENDALOR.UI.WPF.ViewModels.Editors;
using RENDALOR.UI.WPF.Shells.Authentication;


namespace RENDALOR.UI.WPF.Runtime
{
    /// <summary>
    /// Provides the default <see cref="RENDALOR.Runtime.Client"/> implementation for RENDALOR.UI.WPF projects.
    /// A normal configuration process should be the following :
    ///     0. Configure <see cref="Licenser.AuthenticationProvider"/>
    ///     1. Create a new <see cref="ClientBootSettings"/>
    ///     2. Set <see cref="ClientBootSettings.DefaultSettings"/> to a new instance of your project <see cref="DefaultSettings"/> implementation
    ///     3. Set <see cref="ClientBootSettings.DisplaySettings"/> to a new instance of your project <see cref="DisplaySettings"/> implementation
    ///     4. Create a new <see cref="UIClient"/> with the created settings
    ///     5. If you initialized your client in the application constructor, you may call <see cref="System.Windows.Application.Run()"/> to start your client's lifecycle.
    /// </summary>
    public class UIClient : RENDALOR.Runtime.Client
    {

        #region Private

        /// <summary>
        /// Created lazily by the Resources property and then shared by every caller for the life of
        /// the process.
        /// </summary>
        private static ResourceMapper _resources;
        /// <summary>
        /// Last dispatcher chosen by GetMainDispatcher; it is returned on later calls made while no
        /// UIClient instance exists.
        /// </summary>
        private static Dispatcher _mainDispatcher;
        /// <summary>
        /// Reentry guard for RefreshLicensesAsync; it is set before the first await and cleared in
        /// the finally block, so a second call made while a refresh is pending returns at once.
        /// </summary>
        private bool _isRefreshingLicenses = false;
        protected override Type ContentManagerType { get; } = typeof(Reflection.UIContentManager);
        /// <summary>
        /// Each client gets its own Unity extension; Container exposes its inner container, and the
        /// first view-model factory resolves through the extension itself.
        /// </summary>
        private UnityContainerExtension ContainerExtension { get; } = new UnityContainerExtension();
        /// <summary>
        /// Overridable so a derived client can register its own IVisualMapper implementation in
        /// RegisterRequiredTypes.
        /// </summary>
        protected virtual Type VisualMapperType { get; } = typeof(RENDALOR.UI.Display.VisualMapper);

        /// <summary>
        /// These five static caches are filled on first access from the running instance's
        /// container and are never reset, so later instances keep seeing the first resolved
        /// objects.
        /// </summary>
        private static INotificationService _notificationService;
        private static IShellService _shellService;

        private static ConfiguratorTemplateSelector _configuratorTemplateSelector;
        private static EditorTemplateSelector _editorTemplateSelector;
        private static InterfaceTemplateSelector _templateSelector;

        protected override Type AuthenticationProviderType { get; } = typeof(CredentialAuthenticationProvider);

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a new <see cref="UIClient"/> with the specified settings.
        /// Particularly <see cref="ClientBootSettings.DefaultSettings"/> and <see cref="ClientBootSettings.DisplaySettings"/>
        /// should be set prior to initializing the client.
        /// </summary>
        /// <param name="settings">Boot settings for the client.</param>
        public UIClient(ClientBootSettings settings) : base(settings)
        {
            // The returned Application is not kept: creating one makes it Application.Current,
            // which later code such as AddApplicationResources reads.
            EnsureApplication();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Every registration and resolution in this class goes through this container, which
        /// belongs to ContainerExtension.
        /// </summary>
        public override IUnityContainer Container => ContainerExtension.Instance;
        public IAlternateDisplayRegister AlternateDisplays { get; protected set; }
        public IDataTemplateRegister Configurators { get; protected set; }
        public IDataTemplateRegister Editors { get; protected set; }
        public IPropertyEditorRegister PropertyEditors { get; protected set; }
        public PlotChannelRegister PlotChannels { get; protected set; }

        /// <summary>
        /// Null when no client exists or when the running client is not a UIClient.
        /// </summary>
        public static UIClient Instance
        {
            get
            {
                return RENDALOR.Runtime.Client.Instance as UIClient;
            }
        }

        public static bool IsInDesignMode
        {
            get
            {
                // A new throwaway DependencyObject is created on each call, only to query the
                // design-mode attached property.
                return DesignerProperties.GetIsInDesignMode(new DependencyObject());
            }
        }

        public static ResourceMapper Resources
        {
            get
            {
                return _resources ?? (_resources = new ResourceMapper());
            }
        }

        public static INotificationService NotificationService
        {
            get
            {
                // Instance is dereferenced without a null check, so first access before a UIClient
                // exists throws NullReferenceException; afterwards the cached service is returned
                // even if Instance changes.
                return _notificationService ?? (_notificationService = Instance.Container.Resolve<INotificationService>());
            }
        }

        public static IShellService ShellService
        {
            get
            {
                return _shellService ?? (_shellService = Instance.Container.Resolve<IShellService>());
            }
        }

        /// <summary>
        /// These register accessors use a null-conditional, so they return null when no UIClient is
        /// running instead of throwing.
        /// </summary>
        public static IAlternateDisplayRegister AlternateDisplayRegister
        {
            get
            {
                return Instance?.AlternateDisplays;
            }
        }
        public static IDataTemplateRegister ConfiguratorRegister
        {
            get
            {
                return Instance?.Configurators;
            }
        }

        public static IDataTemplateRegister EditorRegister
        {
            get
            {
                return Instance?.Editors;
            }
        }

        public static IPropertyEditorRegister PropertyEditorRegister
        {
            get
            {
                return Instance?.PropertyEditors;
            }
        }

        public static PlotChannelRegister PlotChannelRegister
        {
            get
            {
                return Instance?.PlotChannels;
            }
        }


        /// <summary>
        /// The three template selectors are registered as singletons in RegisterRequiredTypes and
        /// are then cached here on first use.
        /// </summary>
        public static ConfiguratorTemplateSelector ConfiguratorTemplateSelector
        {
            get
            {
                return _configuratorTemplateSelector ?? (_configuratorTemplateSelector = Instance.Container.Resolve<ConfiguratorTemplateSelector>());
            }
        }

        public static EditorTemplateSelector EditorTemplateSelector
        {
            get
            {
                return _editorTemplateSelector ?? (_editorTemplateSelector = Instance.Container.Resolve<EditorTemplateSelector>());
            }
        }
        public static InterfaceTemplateSelector TemplateSelector
        {
            get
            {
                return _templateSelector ?? (_templateSelector = Instance.Container.Resolve<InterfaceTemplateSelector>());
            }
        }

        /// <summary>
        /// Set by InitializeUserInterface once the main shell has been created and wired to the
        /// region manager.
        /// </summary>
        public IShell Shell { get; protected set; }

        public S_Authentication AuthShell { get; protected set; }

        /// <summary>
        /// Builds a bit set describing what it sees and uses it only for the exception text. A
        /// dispatcher whose thread has managed id 1 wins, checked in host, application, current
        /// order; failing that, the first STA thread in current, application, host order. Example:
        /// host null and the application dispatcher on an STA thread with id 1 gives Client,
        /// NullHost and NonSTAHost, then returns the application dispatcher.
        /// </summary>
        public static Dispatcher GetMainDispatcher()
        {
            DispatcherFlowState flowState = 0;

            if (UIClient.Instance != null)
            {
                flowState |= DispatcherFlowState.Client;

                Dispatcher hostDispatcher = null;
                Dispatcher appDispatcher = null;
                Dispatcher currentDispatcher = null;

                hostDispatcher = UIClient.Instance.GetHostApplicationDispatcher();
                appDispatcher = Application.Current?.Dispatcher;
                currentDispatcher = Dispatcher.CurrentDispatcher;

                if (hostDispatcher == null)
                    flowState |= DispatcherFlowState.NullHost;
                if (appDispatcher == null)
                    flowState |= DispatcherFlowState.NullApp;
                if (currentDispatcher == null)
                    flowState |= DispatcherFlowState.NullCurrent;

                // A null dispatcher makes the comparison true as well, so each null dispatcher
                // also sets its NonSTA bit.
                if (hostDispatcher?.Thread.GetApartmentState() != ApartmentState.STA)
                    flowState |= DispatcherFlowState.NonSTAHost;
                if (appDispatcher?.Thread.GetApartmentState() != ApartmentState.STA)
                    flowState |= DispatcherFlowState.NonSTAApp;
                if (currentDispatcher?.Thread.GetApartmentState() != ApartmentState.STA)
                    flowState |= DispatcherFlowState.NonSTACurrent;

                // Each successful branch stores its choice in _mainDispatcher before returning it,
                // which is what the no-client path depends on.
                if (hostDispatcher?.Thread.ManagedThreadId == 1) return _mainDispatcher = hostDispatcher;
                if (appDispatcher?.Thread.ManagedThreadId == 1) return _mainDispatcher = appDispatcher;
                if (currentDispatcher?.Thread.ManagedThreadId == 1) return _mainDispatcher = currentDispatcher;

                if (currentDispatcher?.Thread.GetApartmentState() == ApartmentState.STA) return _mainDispatcher = currentDispatcher;
                if (appDispatcher?.Thread.GetApartmentState() == ApartmentState.STA) return _mainDispatcher = appDispatcher;
                if (hostDispatcher?.Thread.GetApartmentState() == ApartmentState.STA) return _mainDispatcher = hostDispatcher;

                // If all three dispatchers are null, every bit is set: 1+2+4+8+16+32+64 = 127, so
                // the message starts with "Main Thread (127)" followed by one log line per flag.
                throw new ArgumentNullException($"Main Thread ({(byte)flowState}):\n{GetLogFromFlowState(flowState)}");
            }

            // Reached only without a UIClient instance; the cached dispatcher from an earlier
            // successful call is the only fallback.
            flowState = DispatcherFlowState.NoClient;

            if (_mainDispatcher != null)
            {
                return _mainDispatcher;
            }

            throw new ArgumentNullException($"Main Thread ({(byte)flowState}):\n{GetLogFromFlowState(flowState)}");
        }

        /// <summary>
        /// Base hook returning null; derived clients hosted in another application can return its
        /// dispatcher so it is tried first.
        /// </summary>
        public virtual Dispatcher GetHostApplicationDispatcher()
        {
            return null;
        }

        /// <summary>
        /// A timeout takes precedence and makes the call wait up to that long; otherwise blocking
        /// chooses between a synchronous Invoke and BeginInvoke, which queues the action and
        /// returns at once. In design mode the calling thread's dispatcher is used without looking
        /// for the main one.
        /// </summary>
        public static void RunOnMainThread(Action action, TimeSpan? timeout = default, bool blocking = false, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            var dispatcher = IsInDesignMode ? Dispatcher.CurrentDispatcher : GetMainDispatcher();

            if (timeout != null)
            {
                dispatcher.Invoke(action, timeout.Value, priority);
            }
            else if (blocking)
            {
                dispatcher.Invoke(action, priority);
            }
            else
            {
                dispatcher.BeginInvoke(action, priority);
            }
        }

        /// <summary>
        /// Always waits for the result; with a timeout the Delegate-based Invoke overload is used,
        /// which returns object, hence the cast to T.
        /// </summary>
        public static T RunOnMainThread<T>(Func<T> function, TimeSpan? timeout = default, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            var dispatcher = IsInDesignMode ? Dispatcher.CurrentDispatcher : GetMainDispatcher();

            if (timeout != null)
            {
                return (T)dispatcher.Invoke(function, timeout.Value, priority);
            }
            else
            {
                return dispatcher.Invoke(function, priority);
            }
        }

        #endregion

        #region Runtime

        /// <summary>
        /// Each bit records one observation made by GetMainDispatcher; the byte value is printed in
        /// the exception message.
        /// </summary>
        [Flags]
        internal enum DispatcherFlowState : byte
        {
            /// <summary>
            /// Zero value, so it cannot be tested with HasFlag and is set alone, replacing any
            /// other bits.
            /// </summary>
            NoClient = 0b0000_0000,
            Client = 0b0000_0001,
            NullHost = 0b0000_0010,
            NonSTAHost = 0b0000_0100,
            NullApp = 0b0000_1000,
            NonSTAApp = 0b0001_0000,
            NullCurrent = 0b0010_0000,
            NonSTACurrent = 0b0100_0000,
        }

        /// <summary>
        /// Turns the bit set into one line per recorded observation for the exception text.
        /// </summary>
        private static string GetLogFromFlowState(DispatcherFlowState state)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // Compared with equality because HasFlag of a zero flag is true for any value.
            if (state == DispatcherFlowState.NoClient)
                stringBuilder.AppendLine("No client instance found.");

            if (state.HasFlag(DispatcherFlowState.Client))
                stringBuilder.AppendLine("Client instance is running.");

            if (state.HasFlag(DispatcherFlowState.NullHost))
                stringBuilder.AppendLine("Host dispatcher is null.");
            if (state.HasFlag(DispatcherFlowState.NonSTAHost))
                stringBuilder.AppendLine("Host dispatcher in not STA.");

            if (state.HasFlag(DispatcherFlowState.NullApp))
                stringBuilder.AppendLine("Application dispatcher is null.");
            if (state.HasFlag(DispatcherFlowState.NonSTAApp))
                stringBuilder.AppendLine("Application dispatcher is not STA.");

            if (state.HasFlag(DispatcherFlowState.NullCurrent))
                stringBuilder.AppendLine("Current dispatcher is null.");
            if (state.HasFlag(DispatcherFlowState.NonSTACurrent))
                stringBuilder.AppendLine("Current dispatcher is not STA.");

            return stringBuilder.ToString();
        }

        #endregion

        #region Configuration & Loading

        /// <summary>
        /// Runs the base serializer setup first, then adds a converter for DisplaySettings to the
        /// shared serialization helpers.
        /// </summary>
        protected override void InitializeSerializer()
        {
            base.InitializeSerializer();
            SerializationHelpers.AddConverter(new DisplaySettingsConverter());
        }

        /// <summary>
        /// Configures this <see cref="UIClient"/>'s <see cref="Container"/>.
        /// </summary>
        protected override void InitializeContainer()
        {
            // Order matters: the base container setup runs first, then the types must be
            // registered before any of the registers below can be resolved from the container.
            base.InitializeContainer();
            RegisterRequiredTypes();

            // The register properties hold the singletons resolved here, so static accessors and
            // later container resolutions share the same objects.
            Editors = Container.Resolve<RENDALOR_EditorRegister>();
            Configurators = Container.Resolve<RENDALOR_ConfiguratorRegister>();
            PropertyEditors = Container.Resolve<IPropertyEditorRegister>();

            AlternateDisplays = Container.Resolve<IAlternateDisplayRegister>();
            PlotChannels = Container.Resolve<PlotChannelRegister>();

            ConfigureViewModelLocator();
            ConfigureServiceLocator();
            RegisterCustomExceptions();
            // RegionAdapterMappings and IRegionBehaviorFactory are singletons, so the instances
            // configured here are the ones resolved later when regions are created.
            ConfigureRegionAdapterMappings(Container.Resolve<RegionAdapterMappings>());
            ConfigureDefaultRegionBehaviors(Container.Resolve<IRegionBehaviorFactory>());
        }

        protected override void LoadDependencies()
        {
            base.LoadDependencies();
            // Registers the assemblies holding IShell, UIDefaultSettings and UIClient with the
            // content manager after the base dependencies.
            Content.Register(Assembly.GetAssembly(typeof(IShell)));
            Content.Register(Assembly.GetAssembly(typeof(UIDefaultSettings)));
            Content.Register(Assembly.GetAssembly(typeof(UIClient)));
        }

        /// <summary>
        /// Replaces the authentication provider with a new CredentialAuthenticationProvider, runs
        /// the base refresh, then shows a modal license status shell if any license is close to
        /// expiry. An AggregateException is rethrown as a plain Exception whose message lists every
        /// inner message, exception text and stack trace.
        /// </summary>
        public override async Task RefreshLicensesAsync()
        {
            if (_isRefreshingLicenses)
            {
                return; // Prevent reentry
            }
            _isRefreshingLicenses = true;
            try
            {
                Licenser.Instance.AuthenticationProvider = new CredentialAuthenticationProvider();
                await base.RefreshLicensesAsync();

                // No current user or no license list ends the refresh without showing anything.
                if (User.Current?.Licenses == null)
                {
                    return;
                }

                var expiringLicenses = (User.Current?.Licenses)
                    .Where(l =>
                    {
                        if (l == null)
                        {
                            return false;
                        }

                        // Time left is expiry minus the current UTC time. Example: a license
                        // expiring in 3 days gives 3 days, which is under 7, so it is kept; one
                        // expiring in 10 days is dropped, and one already expired gives a negative
                        // span and is kept.
                        var expiryDate = l.ExpiryUTC ?? default(DateTime?);
                        var reference = DateTime.UtcNow;

                        var timeUntilExpiration = expiryDate != null
                            ? expiryDate - reference
                            : default(TimeSpan);

                        return timeUntilExpiration.GetValueOrDefault() < TimeSpan.FromDays(7);
                    })
                    .ToList();

                if (expiringLicenses.Count > 0)
                {
                    // Asks the shell service for the registered "LicenseExpirationStatus" view
                    // titled "Licenses"; ShowDialog blocks until the user closes it.
                    var shell = ShellService.Show("LicenseExpirationStatus", true, false, "Licenses", null, null, null);
                    shell.AutoSize = true;
                    shell.ShowDialog();
                }
            }
            catch (AggregateException ex)
            {
                var log = new StringBuilder();
                foreach (var subEx in ex.InnerExceptions)
                {
                    log.AppendLine($"{subEx.Message}: {subEx}");
                    log.AppendLine(subEx.StackTrace ?? "");
                }
                throw new Exception(log.ToString(), ex); // Provide more context
            }
            finally
            {
                // Cleared on every exit path, including the early returns and the rethrow, so the
                // next call can run again.
                _isRefreshingLicenses = false;
            }
        }
        /// <summary>
        /// Overridable factory for the main window; returning null makes InitializeUserInterface
        /// skip all shell setup.
        /// </summary>
        public virtual Shells.Shell CreateMainShell()
        {
            return Container.Resolve<S_Default>();
        }

        /// <summary>
        /// Attaches the container's region manager to the main shell, creates its regions, then
        /// lets the extended region manager bind to the shell before it is stored in Shell. The
        /// authentication shell is resolved as a singleton and given auto sizing and a default
        /// title.
        /// </summary>
        public virtual void InitializeUserInterface()
        {
            var main = CreateMainShell();

            if (main != null)
            {
                RegionManager.SetRegionManager(main, Container.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();

                // The cast requires the main shell to implement IShell, and it throws
                // InvalidCastException otherwise.
                var regionManager = ExtendedRegionManager.GetRegionManager((IShell)main);
                regionManager.SetTo(main);

                Shell = main;

                AuthShell = Container.Resolve<S_Authentication>();

                // Create authentication shell :
                if (AuthShell != null)
                {
                    AuthShell.AutoSize = true;
                    // Only an empty or null title is replaced, so a title set by the shell itself
                    // is kept.
                    if (string.IsNullOrEmpty(AuthShell.Title))
                        AuthShell.Title = "sign in";
                }
            }
        }

        #endregion

        #region Method Overrides

        /// <summary>
        /// Singletons are shared for the life of the container; types registered with Register are
        /// created anew on each resolution, such as the navigation service, journal entries, IShell
        /// and both settings types.
        /// </summary>
        public virtual void RegisterRequiredTypes()
        {
            // One ExtendedRegionManager instance is registered under both IRegionManager and
            // IExtendedRegionManager, so both interfaces resolve to the same object.
            var regions = new ExtendedRegionManager();

            Container.RegisterSingleton<IEventAggregator, EventAggregator>();
            Container.RegisterSingleton<ILoggerFacade, TextLogger>();
            Container.RegisterSingleton<RegionAdapterMappings>();
            Container.Register<IRegionNavigationService, RegionNavigationService>();
            Container.RegisterSingleton<IRegionNavigationContentLoader, UnityRegionNavigationContentLoader>();
            Container.RegisterSingleton<IRegionViewRegistry, RegionViewRegistry>();
            Container.RegisterSingleton<IRegionBehaviorFactory, RegionBehaviorFactory>();
            Container.Register<IRegionNavigationJournalEntry, RegionNavigationJournalEntry>();
            Container.Register<IRegionNavigationJournal, RegionNavigationJournal>();
            Container.RegisterSingleton<IServiceLocator, UnityServiceLocatorAdapter>();
            Container.RegisterSingleton<INotificationService, NotificationService>();
            Container.Register<IShell, S_Default>();
            
            Container.RegisterSingleton<ViewModels.Editors.EditorTemplateSelector>();
            Container.RegisterSingleton<ViewModels.Editors.ConfiguratorTemplateSelector>();

            Container.RegisterInstance<IRegionManager>(regions);
            Container.RegisterInstance<IExtendedRegionManager>(regions);

            Container.RegisterSingleton<IPropertyEditorRegister, PropertyEditorRegister>();
            Container.RegisterSingleton<IShellService, ShellService>();
            Container.RegisterSingleton<InterfaceTemplateSelector>();

            Container.Register<DefaultSettings, UIDefaultSettings>();
            Container.Register<DisplaySettings, DisplaySettings>();
            // Uses the overridable VisualMapperType, so derived clients decide the concrete
            // mapper.
            Container.RegisterType(typeof(IVisualMapper), VisualMapperType);
            Container.RegisterSingleton<IAlternateDisplayRegister, AlternateDisplayRegister>();
            Container.RegisterSingleton<RENDALOR_EditorRegister, RENDALOR_EditorRegister>();
            Container.RegisterSingleton<RENDALOR_ConfiguratorRegister, RENDALOR_ConfiguratorRegister>();
            Container.RegisterSingleton<PlotChannelRegister>();
            Container.RegisterSingleton<S_Authentication>();
        }

        /// <summary>
        /// Sets a type-only factory that resolves through the container extension, then, when the
        /// content manager is a UIContentManager, lets it map views to view-model types and sets a
        /// view-aware factory as well.
        /// </summary>
        public virtual void ConfigureViewModelLocator()
        {
            ViewModelLocationProvider.SetDefaultViewModelFactory(type => ContainerExtension.Resolve(type));
            if (Content is UIContentManager uiContent)
            {
                ViewModelLocationProvider.SetDefaultViewTypeToViewModelTypeResolver(uiContent.ResolveViewModel);

                // Factory for creating view models:
                ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) =>
                {
                    // The direct cast throws InvalidCastException if the resolved type does not
                    // derive from VM_Base.
                    var vm = (VM_Base)Container.Resolve(type); // Create the viewmodel

                    // Property editor views get their view model assigned here only when the view
                    // model implements IVM_PropertyEditor.
                    if (view is IPropertyEditor editor)
                    {
                        if (vm is IVM_PropertyEditor editorVM)
                        {
                            editor.ViewModel = editorVM;
                        }
                    }
                    
                    // Each created view model is recorded against its view in the shell service,
                    // which resolves the service on first use.
                    ShellService.ViewModelRegister[view] = vm;
                    return vm; // Return the created viewmodel
                });
            }
        }

        public virtual void ConfigureServiceLocator()
        {
            // The provider lambda resolves the singleton IServiceLocator on each call, so the
            // adapter is created on first use.
            ServiceLocator.SetLocatorProvider(() => Container.Resolve<IServiceLocator>());
        }

        public virtual void RegisterCustomExceptions()
        {
            // Registers the container's activation and resolution failure types with Prism's
            // ExceptionExtensions as framework exception types.
            ExceptionExtensions.RegisterFrameworkExceptionType(typeof(ActivationException));
            ExceptionExtensions.RegisterFrameworkExceptionType(typeof(ResolutionFailedException));
        }

        /// <summary>
        /// Maps ContentControl, ItemsControl and Selector hosts to their Prism adapters, each
        /// resolved from the container; a null mapping object is ignored.
        /// </summary>
        protected virtual void ConfigureRegionAdapterMappings(RegionAdapterMappings regionAdapterMappings)
        {
            if (regionAdapterMappings != null)
            {
                regionAdapterMappings.RegisterMapping(typeof(System.Windows.Controls.ContentControl), Container.Resolve<ContentControlRegionAdapter>());
                regionAdapterMappings.RegisterMapping(typeof(System.Windows.Controls.ItemsControl), Container.Resolve<ItemsControlRegionAdapter>());
                regionAdapterMappings.RegisterMapping(typeof(System.Windows.Controls.Primitives.Selector), Container.Resolve<SelectorRegionAdapter>());
            }
        }

        /// <summary>
        /// AddIfMissing keeps any behavior already registered under a key, so a derived client can
        /// register its own behavior for a key before this runs.
        /// </summary>
        protected virtual void ConfigureDefaultRegionBehaviors(IRegionBehaviorFactory regionBehaviors)
        {
            if (regionBehaviors == null) return;

            regionBehaviors.AddIfMissing(AutoPopulateRegionBehavior.BehaviorKey, typeof(AutoPopulateRegionBehavior));
            regionBehaviors.AddIfMissing(BindRegionContextToDependencyObjectBehavior.BehaviorKey, typeof(BindRegionContextToDependencyObjectBehavior));
            regionBehaviors.AddIfMissing(RegionActiveAwareBehavior.BehaviorKey, typeof(RegionActiveAwareBehavior));
            regionBehaviors.AddIfMissing(SyncRegionContextWithHostBehavior.BehaviorKey, typeof(SyncRegionContextWithHostBehavior));
            regionBehaviors.AddIfMissing(RegionManagerRegistrationBehavior.BehaviorKey, typeof(RegionManagerRegistrationBehavior));
            regionBehaviors.AddIfMissing(RegionMemberLifetimeBehavior.BehaviorKey, typeof(RegionMemberLifetimeBehavior));
            regionBehaviors.AddIfMissing(ClearChildViewsRegionBehavior.BehaviorKey, typeof(ClearChildViewsRegionBehavior));
            // Unlike the others, this behavior is keyed by a string literal.
            regionBehaviors.AddIfMissing("RegionManagerAwareBehavior", typeof(RegionManagerAwareBehavior));
        }

        #endregion

        #region Application Handling

        /// <summary>
        /// Returns the existing Application or creates one; the new instance becomes
        /// Application.Current, so later calls return it.
        /// </summary>
        public virtual Application EnsureApplication()
        {
            return Application.Current ?? new Application();
        }

        public virtual bool AddApplicationResources(string assemblyName, string pathFromAssemblyRoot)
        {
            // Builds a relative pack-style URI. Example: assembly "Controls" and path
            // "Themes/Generic.xaml" give "/Controls;component/Themes/Generic.xaml".
            return AddApplicationResources(new Uri("/" + assemblyName + ";component/" + pathFromAssemblyRoot, UriKind.Relative));
        }

        /// <summary>
        /// Loads the dictionary, merges it into the application resources and hooks the dispatcher
        /// exception handler; returns false when any step throws, including a failed load or a cast
        /// of a non-dictionary root.
        /// </summary>
        public virtual bool AddApplicationResources(Uri resourceLocation)
        {
            bool isSuccess = false;

            try
            {
                var application = EnsureApplication(); // Default implementation should work at all time

                var componentResource = (ResourceDictionary)Application.LoadComponent(resourceLocation);

                application.Resources.MergedDictionaries.Add(componentResource);

                // Removing before adding keeps exactly one OnException subscription across
                // repeated calls. RunOnMainThread here does not block, so the subscription may
                // happen after this method returns.
                RunOnMainThread(() =>
                {
                    application.DispatcherUnhandledException -= OnException;
                    application.DispatcherUnhandledException += OnException;
                });

                // Success requires the loaded dictionary to be merged, or a merged dictionary whose
                // Source matches the URI, ignoring case.
                if (application.Resources.MergedDictionaries.Contains(componentResource) || application.Resources.MergedDictionaries.Any(rd => rd.Source?.OriginalString.Equals(resourceLocation.OriginalString, StringComparison.InvariantCultureIgnoreCase) ?? false))
                {
                    isSuccess = true;
                }
            }
            catch (Exception) { isSuccess = false; }

            return isSuccess;
        }




        /// <summary>
        /// Resource lookup failures are ignored; any other unhandled dispatcher exception is shown
        /// to the user as an error alert on the System topic.
        /// </summary>
        private void OnException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (e.Exception is System.Windows.ResourceReferenceKeyNotFoundException) return;

            Notify(new Interactivity.Notifications.AlertNotification(new RENDALOR.Alerts.Alert(
                AlertTopics.System,
                Alerts.AlertLevel.Error,
                "Critical exception",
                "A critical exception occured.\nIf you believe it is related to the RENDALOR Framework, please click on copy to clipboard to generate the error report, paste it in an email to support@framework.example and restart the application.",
                e.Exception)));
        }

        /// <summary>
        /// These helpers all pass straight through to the cached notification service and block by
        /// default; they need a running UIClient the first time the service is resolved.
        /// </summary>
        public static void Notify(IUserNotification notification, Action<IUserNotification> callback = null, IShell parentShell = null, bool blocking = true, SynchronizationContext context = null)
        {
            NotificationService.Notify(notification, callback, parentShell, blocking, context);
        }
        /// <summary>
        /// Wraps the exception in an AlertNotification before forwarding it.
        /// </summary>
        public static void Notify(Exception exception, Action<IUserNotification> callback = null, IShell parentShell = null, bool blocking = true, SynchronizationContext context = null)
        {
            NotificationService.Notify(new Interactivity.Notifications.AlertNotification(exception), callback, parentShell, blocking, context);
        }
        /// <summary>
        /// Same forwarding as Notify, but for confirmations whose callback receives the
        /// confirmation back.
        /// </summary>
        public static void Confirm(IUserConfirmation confirmation, Action<IUserConfirmation> callback = null, IShell parentShell = null, bool blocking = true, SynchronizationContext context = null)
        {
            NotificationService.Confirm(confirmation, callback, parentShell, blocking, context);
        }
        #endregion
    }
}
