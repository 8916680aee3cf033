namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
    #region Dependent Types

    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Input;

    using Prism.Commands;
    using Prism.Regions;

    using RENDALOR.Alerts;
    using RENDALOR.UI.Composition;
    using RENDALOR.UI.ViewModels;
    using RENDALOR.UI.WPF.Interactivity.Notifications;
    using RENDALOR.UI.WPF.ViewModels.Editors;

    using static RENDALOR.Helpers.DebugHelpers;
    using static RENDALOR.UI.WPF.Runtime.UIClient;

    #endregion

    /// <summary>
    /// Data members are written and read in ascending Order, and alphabetically within the same
    /// Order, so property setters run in that sequence when a saved state is restored. Catalog (0)
    /// precedes DelegateInstanceCreation (0), then Configurator (1), Instances (2), and
    /// ActiveViewIndex and Editor (3).
    /// </summary>
    [DataContract]
    public abstract class VM_ConfigurableCatalogItem : VM_Base, IDisposable, INavigationAware, IRegionManagerAware
    {
        #region Fields
        private VM_CollectionConfigurator _configurators;
        private bool _navigateToEditorOnConfiguration;
        private bool _isNavigatingToConfigurators;
        private IExtendedRegionManager _regionManager;
        private int _activeViewIndex;
        private VM_EditorBase _editor;
        private VM_Catalog _catalog;
        private bool _delegateInstanceCreation;
        #endregion

        #region Ctors
        protected VM_ConfigurableCatalogItem(string catalogAlias)
        {
            CatalogAlias = catalogAlias;
            // Assigning through the property subscribes the validation handler from the start.
            Instances = new VM_CollectionConfigurator();
            ShowCatalogCommand = new DelegateCommand(ShowCatalog);
            ShowConfiguratorsCommand = new DelegateCommand(ShowConfigurators);
            ShowEditorCommand = new DelegateCommand(ShowEditor);
            ValidateCommand = new DelegateCommand(Validate);
        }
        #endregion

        #region Properties/Indexers
        /// <summary>
        /// Gets the region manager that manages the navigation for catalog view regions
        /// </summary>
        public IExtendedRegionManager RegionManager
        {
            get => _regionManager;
            set
            {
                if (!Equals(_regionManager, value))
                {
                    _regionManager = value;
                    OnPropertyChanged(nameof(RegionManager));
                }
            }
        }
        /// <summary>
        /// Gets or sets a value representing the active view within the catalog item's three-view navigation sequence
        /// </summary>
        [DataMember(Order = 3)]
        public int ActiveViewIndex
        {
            get => _activeViewIndex;
            protected set
            {
                if (!(_activeViewIndex == value))
                {
                    _activeViewIndex = value;
                    // Dependent visibility flags are notified whenever the active step changes,
                    // because bound views read them together.
                    OnPropertyChanged(nameof(IsConfiguratorNavigationVisible));
                    OnPropertyChanged(nameof(IsNavigationVisible));
                    OnPropertyChanged(nameof(ActiveViewIndex));
                }
            }
        }
        /// <summary>
        /// Gets a value indicating that the catalog navigation region is available
        /// </summary>
        public bool IsNavigationVisible =>
            new[] { IsCatalogNavigationVisible, IsConfiguratorNavigationVisible, IsEditorNavigationVisible }.Count(b => b) > 1;
        /// <summary>
        /// Gets or sets the catalog instance
        /// </summary>
        [DataMember(Order = 0)]
        public VM_Catalog Catalog
        {
            get => _catalog;
            protected set
            {
                if (!Equals(_catalog, value))
                {
                    // The handler is detached from the outgoing catalog so that selections in a
                    // replaced catalog no longer drive this item.
                    if (_catalog != null)
                    {
                        _catalog.ItemSelected -= OnItemSelected;
                    }
                    _catalog = value;
                    if (_catalog != null)
                    {
                        _catalog.ItemSelected += OnItemSelected;
                    }
                    OnPropertyChanged(nameof(Catalog));
                    OnPropertyChanged(nameof(IsCatalogNavigationVisible));
                    OnPropertyChanged(nameof(IsConfiguratorNavigationVisible));
                    OnPropertyChanged(nameof(IsNavigationVisible));
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether the catalog navigation region is visible
        /// </summary>
        public bool IsCatalogNavigationVisible => Catalog != null;
        /// <summary>
        /// Gets or sets a value indicating that each catalog selection should create new instance(s) for instance configuration
        /// </summary>
        [DataMember(Order = 0)]
        [Browsable(false)]
        public bool DelegateInstanceCreation
        {
            get => _delegateInstanceCreation;
            set
            {
                if (!(_delegateInstanceCreation == value))
                {
                    _delegateInstanceCreation = value;
                    OnPropertyChanged(nameof(DelegateInstanceCreation));
                    if (Instances != null)
                    {
                        // Toggling the mode in either direction discards existing instances. In
                        // delegated mode, only the current selection is carried over.
                        Instances.Clear();
                    }
                    // This dereferences Catalog, so Catalog must be assigned before this flag is
                    // switched on. The alphabetical ordering within Order 0 keeps that true on
                    // restore.
                    if (_delegateInstanceCreation && (Catalog.SelectedInstance != null))
                    {
                        Instances?.Add(Catalog.SelectedInstance);
                    }
                }
            }
        }
        /// <summary>
        /// Sets the collection configurator exposed for ViewModel binding for one-way serialization during configuration transfer
        /// </summary>
        [DataMember(Order = 1)]
        [Obsolete]
        VM_ConfiguratorBase Configurator
        {
            set
            {
                if (value != null)
                {
                    if (!(value is VM_CollectionConfigurator configurators))
                    {
                        Instances.Add(value);
                    }
                    else
                    {
                        Instances = configurators;
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the configurators for the instances to be configured
        /// </summary>
        [DataMember(Order = 2)]
        public VM_CollectionConfigurator Instances
        {
            get => _configurators;
            set
            {
                if (!Equals(_configurators, value))
                {
                    // The validation handler is moved with the collection so that only the current
                    // configurators can trigger ShowEditor or Validate.
                    if (_configurators != null)
                    {
                        _configurators.ConfigurationValidated -= OnValidatedConfiguration;
                    }
                    _configurators = value;
                    OnPropertyChanged(nameof(IsConfiguratorNavigationVisible));
                    if (_configurators != null)
                    {
                        _configurators.ConfigurationValidated += OnValidatedConfiguration;
                    }
                    OnPropertyChanged(nameof(IsNavigationVisible));
                    OnPropertyChanged(nameof(Instances));
                    WriteLine(typeof(VM_ConfigurableCatalogItem));
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether the configurator navigation region is visible
        /// </summary>
        public bool IsConfiguratorNavigationVisible => Catalog?.SelectedInstance == null ? false : Instances?.CanBeInitialized == true;
        /// <summary>
        /// Gets or sets a value indicating whether to navigate to the editor view on a completed configuration
        /// </summary>
        public bool NavigateToEditorOnConfiguration
        {
            get => _navigateToEditorOnConfiguration;
            set
            {
                if (!(_navigateToEditorOnConfiguration == value))
                {
                    _navigateToEditorOnConfiguration = value;
                    OnPropertyChanged(nameof(NavigateToEditorOnConfiguration));
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether selecting a catalog item navigates the View to the Configurator View
        /// </summary>
        public bool NavigateToConfiguratorOnSelection
        {
            get => _navigateToConfiguratorOnSelection;
            set
            {
                if (!(_navigateToConfiguratorOnSelection == value))
                {
                    _navigateToConfiguratorOnSelection = value;
                    OnPropertyChanged(nameof(NavigateToConfiguratorOnSelection));
                }
            }
        }
        /// <summary>
        /// Gets a command to show the configurator navigation action
        /// </summary>
        public ICommand ShowConfiguratorsCommand { get; }
        /// <summary>
        /// Gets or sets the editor exposed for binding
        /// </summary>
        [DataMember(Order = 3)]
        public VM_EditorBase Editor
        {
            get => _editor;
            protected set
            {
                if (!Equals(_editor, value))
                {
                    _editor = value;
                    OnPropertyChanged(nameof(IsEditorNavigationVisible));
                    OnPropertyChanged(nameof(IsNavigationVisible));
                    OnPropertyChanged(nameof(Editor));
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether the Editor region is visible
        /// </summary>
        public bool IsEditorNavigationVisible => Editor != null;
        /// <summary>
        /// Gets a command to show editor navigation region
        /// </summary>
        public DelegateCommand ShowEditorCommand { get; }
        /// <summary>
        /// Gets a catalog alias
        /// </summary>
        protected string CatalogAlias { get; }
        /// <summary>
        /// Gets the catalog view title
        /// </summary>
        public string CatalogTitle => CatalogAlias.Replace("Catalog", "").ToLowerInvariant();
        /// <summary>
        /// Gets a command to show the catalog navigation action
        /// </summary>
        public ICommand ShowCatalogCommand { get; }
        /// <summary>
        /// Gets a command to validate instance requirements
        /// </summary>
        public ICommand ValidateCommand { get; }
        #endregion

        #region Events
        /// <summary>
        /// Event handling the CatalogItemConfigured event in a configurable catalog item
        /// </summary>
        public event EventHandler<CatalogItemConfiguredArguments> ItemConfigured;
        #endregion

        #region Methods
        /// <summary>
        /// Clears all subscriptions to the ItemConfigured event
        /// </summary>
        public void ClearItemConfiguredSubscriptions() => ItemConfigured = null;
        /// <summary>
        /// Updates all configured instances
        /// </summary>
        /// <param name="instances">Newest instances collation</param>
        /// <param name="invalidate">Set true to flag requiring configuration</param>
        public virtual void UpdateAllInstances(IList instances, bool invalidate = true)
        {
            // Instances must be non-null here. After the update, the visibility flags are
            // re-raised because initializability may have changed.
            Instances.UpdateAllInstances(instances, invalidate);
            OnPropertyChanged(nameof(IsConfiguratorNavigationVisible));
            OnPropertyChanged(nameof(IsNavigationVisible));
        }
        /// <summary>
        /// Shows the catalog navigation region
        /// </summary>
        protected virtual void ShowCatalog()
        {
            // Navigation proceeds only when the region manager exists and returns a concrete
            // Region. Otherwise the active index is left unchanged.
            if (RegionManager?.GetRegion("ConfigurableItemView") is Region region)
            {
                RegionManager.RequestNavigate("ConfigurableItemView", CatalogAlias);
                ActiveViewIndex = 0;
                // The view model registered for the newly active view may be a different catalog
                // instance than the one held here.
                ShellService.ViewModelRegister.TryGetValue(region.ActiveViews.First(), out object viewModel);
                if (viewModel is VM_Catalog active)
                {
                    if (!Equals(Catalog, active))
                    {
                        // The current catalog's state is merged into the active catalog before
                        // adopting it. Adopting it through the setter moves the ItemSelected
                        // subscription to it.
                        active.Merge(Catalog);
                        Catalog = active;
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// Shows the instance configurator region
        /// </summary>
        public virtual void ShowConfigurators()
        {
            // This is a re-entrancy guard. Navigating the region, or falling back to ShowCatalog,
            // can raise navigation callbacks that call back into this method before it returns.
            if (_isNavigatingToConfigurators)
            {
                return; 
            }
            try
            {
                _isNavigatingToConfigurators = true;
                WriteLine(typeof(VM_ConfigurableCatalogItem));
                if (!(RegionManager?.GetRegion("ConfigurableItemView") is Region region))
                {
                    return;
                }
                if (Catalog.SelectedInstance == null)
                {
                    return;
                }
                // A configurator view must be registered for the selected instance's type.
                // Otherwise the region is not navigated, and only the initialization and
                // completion checks below run.
                if (ConfiguratorRegister.TryGetViewAlias(Catalog.SelectedInstance.GetType(), out string viewAlias))
                {
                    ActiveViewIndex = 1;
                    RegionManager.RequestNavigate("ConfigurableItemView", "CollectionConfigurator");
                    // The active view is read right after RequestNavigate, so it is whatever the
                    // region shows once that request has been processed.
                    object activeView = region.ActiveViews.FirstOrDefault();
                    if (activeView != null)
                    {
                        // A UI element view is bound to the collection configurator and the method
                        // stops there. ItemConfigured is then left to the configurator's
                        // validation.
                        if (activeView is FrameworkElement e)
                        {
                            e.DataContext = Instances;
                            return;
                        }
                        // A non-element active view has nothing to bind, so the selection is
                        // reported as configured at once.
                        RunOnMainThread(() => ItemConfigured?.Invoke(this, new CatalogItemConfiguredArguments(Catalog.SelectedInstance)));
                        return;
                    }
                    // With no active view, the completion and visibility bindings are refreshed.
                    // The method then waits if delegated creation has produced no instances yet,
                    // or if configuration is still required.
                    RunOnMainThread(() => { Instances.OnPropertyChanged(nameof(Instances.IsComplete)); OnPropertyChanged(nameof(IsConfiguratorNavigationVisible)); OnPropertyChanged(nameof(IsNavigationVisible)); });
                    if (Instances.Items.Count == 0 && DelegateInstanceCreation)
                    {
                        return;
                    }
                    if (Instances.IsConfigurationRequired)
                    {
                        return;
                    }
                }
                // If the selection cannot be initialized into instances, the user is sent back to
                // the catalog view.
                if (!Instances.CanBeInitialized)
                {
                    ShowCatalog();
                }
                // ItemConfigured is raised when configuration is complete. It is also raised when
                // nothing needs configuring and instances are not delegated.
                if (Instances.IsComplete || (!Instances.IsConfigurationRequired && !DelegateInstanceCreation))
                {
                    RunOnMainThread(() => ItemConfigured?.Invoke(this, new CatalogItemConfiguredArguments(Catalog.SelectedInstance)));
                }
            }
            finally
            {
                // The flag is reset in finally so that an early return or an exception never
                // leaves navigation blocked.
                _isNavigatingToConfigurators = false;
            }
        }
        /// <summary>
        /// Shows the instance editor region
        /// </summary>
        protected virtual void ShowEditor()
        {
            Region region = RegionManager.GetRegion("ConfigurableItemView") as Region;
            if (region != null)
            {
                // The editor is rebound only when there is none yet or it edits a different object
                // than the current selection.
                if (Editor == null || !Equals(Editor.EditedObject, Catalog.SelectedInstance))
                {
                    // The view model is looked up again after the navigation request below, from
                    // the editor view it navigates to.
                    if (ShellService.ViewModelRegister.TryGetValue(region.ActiveViews.First(), out object viewModel))
                    {
                        if (Catalog.SelectedInstance != null)
                        {
                            if (EditorRegister.TryGetViewAlias(Catalog.SelectedInstance.GetType(), out string viewAlias))
                            {
                                RegionManager.RequestNavigate("ConfigurableItemView", viewAlias);
                                ShellService.ViewModelRegister.TryGetValue(region.ActiveViews.First(), out viewModel);
                                // Only a view model that is an editor is adopted. Otherwise Editor
                                // and ActiveViewIndex keep their previous values.
                                if (viewModel is VM_EditorBase editor)
                                {
                                    if (editor != null)
                                    {
                                        Editor = editor;
                                        Editor.EditedObject = Catalog.SelectedInstance;
                                        ActiveViewIndex = 2;
                                    }
                                }
                            }
                        }
                    }
                }
                return;
            }
        }
        /// <summary>
        /// Handles a validated configuration of the instance configurators
        /// </summary>
        /// <param name="sender">Sending source</param>
        /// <param name="e">Event arguments</param>
        private void OnValidatedConfiguration(object sender, EventArgs e)
        {
            // After a validated configuration, the item either moves on to the editor or only
            // reports completion, never both.
            if (NavigateToEditorOnConfiguration)
            {
                ShowEditor();
                return;
            }
            Validate();
        }
        /// <summary>
        /// Validates and notifies configurator
        /// </summary>
        protected virtual void Validate()
        {
            try
            {
                WriteLine(typeof(VM_ConfigurableCatalogItem));
                ItemConfigured?.Invoke(this, new CatalogItemConfiguredArguments(Catalog.SelectedInstance));
            }
            catch (Exception e)
            {
                // Alerts are forwarded as they are, and any other exception is wrapped as an error
                // alert, so a failing subscriber never propagates out of Validate.
                Notify(new AlertNotification(e is Alert exception ? exception : new Alert(RENDALOR.Resources.AlertTopics.System, severity: AlertLevel.Error, title: "Catalog item configuration failed", message: e.Message, innerException: e.InnerException)));
            }
        }
        /// <summary>
        /// Handles the OnNavigatedTo event from containing region navigation
        /// </summary>
        /// <param name="navigationContext">Homogenous navigation context</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // When returning to this view, the last active step is restored. A missing catalog, or
            // step 0, always falls back to the catalog view.
            if (Catalog == null || ActiveViewIndex == 0)
            {
                ShowCatalog();
            }
            else if (ActiveViewIndex == 1 && !(Instances is null))
            {
                ShowConfigurators();
            }
            else if (ActiveViewIndex == 2 && !(Editor is null))
            {
                ShowEditor();
            }
        }
        /// <summary>
        /// Returns a value indicating whether the navigation context is a valid target
        /// </summary>
        /// <param name="navigationContext">Homogenous navigation context</param>
        /// <returns>Returns true in all cases</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes the region reuse this instance, which preserves its state
            // across navigations.
            return true;
        }
        /// <summary>
        /// Handles the OnNavigatedFrom event from containing region navigation
        /// </summary>
        /// <param name="navigationContext">Homogenous navigation context</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        /// <summary>
        /// Disposes the View and ViewModel of nested components
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached before disposal so that disposed children cannot call back
            // into this item.
            if(_catalog != null)
            {
                _catalog.ItemSelected -= OnItemSelected;
                _catalog.Dispose();
            }
            if (_configurators != null)
            {
                _configurators.ConfigurationValidated -= OnValidatedConfiguration;
                _configurators.Dispose();
            }
        }
        /// <summary>
        /// Handles the selection of a catalog's object instance
        /// </summary>
        /// <param name="sender">Sending source</param>
        /// <param name="e">Item selection event arguments</param>
        protected virtual void OnItemSelected(object sender, CatalogItemSelectionArguments e)
        {
            WriteLine(typeof(VM_ConfigurableCatalogItem), string.Format("Delegating instance creation = {0}", DelegateInstanceCreation));
            // In delegated mode, every selection starts from an empty instance collection.
            if (DelegateInstanceCreation)
            {
                Instances.Clear();
            }
            if (Catalog.SelectedInstance != null)
            {
                // The collection is reinitialized from the new selection, with cleanup enabled.
                Instances.Initialize(Catalog.SelectedInstance, invalidate: true);
            }
            // The editor is dropped so that ShowEditor binds a fresh editor to the new selection.
            Editor = null;
            if (NavigateToConfiguratorOnSelection)
            {
                ShowConfigurators();
                return;
            }
            // Without navigation, subscribers are notified directly.
            Validate();
        }
        #endregion
        /// <summary>
        /// Selecting an item moves to the configurator view by default.
        /// </summary>
        bool _navigateToConfiguratorOnSelection = true;
    }
}
