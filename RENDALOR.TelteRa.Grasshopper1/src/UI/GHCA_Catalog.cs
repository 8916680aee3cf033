/*
 * Hosts a catalog window on a Grasshopper dynamic component: the user picks a catalog item and
 * configures it, and the choice is written back into the parent component. The constructor maps
 * the given type to a catalog category, sets up the window and preselects the given tags. A
 * selection stores the item on the component and starts a recompute; a one-shot SolutionEnd
 * handler then refreshes the view model's instances from the component's clones. BeforeWork
 * empties those clones, AfterWork reads them back, and WarnIfNecessary sets the component message
 * and flags unfinished configurations. The private flags below coordinate these steps across event
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using RENDALOR.Alerts;
using RENDALOR.Catalogs;
using RENDALOR.Control;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.Objects;
using RENDALOR.Objects.Cells;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.UI.ViewModels.Catalogs;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels;
using RENDALOR.UI.WPF.ViewModels.Catalogs;

// ReSharper disable All
namespace RENDALOR.TelteRa.Grasshopper1.UI
{
    /// <summary>
    ///     Class GHCA_Catalog.
    ///     Implements the <see cref="RENDALOR.TelteRa.Grasshopper1.UI.GHCA_ChildWindow{GHC_Dynamic}" />
    /// </summary>
    /// <seealso cref="RENDALOR.TelteRa.Grasshopper1.UI.GHCA_ChildWindow{GHC_Dynamic}" />
    /// <inheritdoc />
    internal sealed class GHCA_Catalog : GHCA_ChildWindow<GHC_Dynamic>
    {
        /// <summary>
        /// Set after every view-model swap. UpdateConfigurableInstances consumes it once, to show
        /// the configurators and possibly revalidate.
        /// </summary>
        private bool _isVMSwapValidationPending;
        /// <summary>
        /// True from the moment a selection starts a recompute until the SolutionEnd handler runs.
        /// </summary>
        public bool IsChangingSelectedItem;
        /// <summary>
        /// Backing field for SelectedItemChanged. Its value is passed as the invalidate argument
        /// when instances are refreshed.
        /// </summary>
        private bool _selectedItemChanged;
        /// <summary>
        /// True only while HideShellAndWarn runs, because its finally block resets it.
        /// OnShellStateChanged checks it, so a minimize that happens during that call does not warn
        /// and recompute a second time.
        /// </summary>
        private bool _isExpirationRequested;
        #region Nested Types
        /// <summary>
        /// Enum CatalogType
        /// </summary>
        internal enum CatalogType
        {
            /// <summary>
            /// The cell
            /// </summary>
            [EnumDescription("ConfigurableCell")]
            Cell,
            /// <summary>
            /// The controller
            /// </summary>
            [EnumDescription("ConfigurableController")]
            Controller,
            /// <summary>
            /// The mechanism
            /// </summary>
            [EnumDescription("ConfigurableMechanism")]
            Mechanism,
            /// <summary>
            /// The part
            /// </summary>
            [EnumDescription("ConfigurablePart")]
            Part,
            /// <summary>
            /// The procedure
            /// </summary>
            [EnumDescription("ConfigurableProcedure")]
            Procedure,
            /// <summary>
            /// The sensor
            /// </summary>
            [EnumDescription("ConfigurableSensor")]
            Sensor
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GHCA_Catalog" /> class.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="type">The type.</param>
        /// <param name="tags">The tags.</param>
        /// <exception cref="ArgumentInvalidAlert"></exception>
        public GHCA_Catalog(GHC_Dynamic component, Type type, IReadOnlyCollection<string> tags) : base(component, null)
        {
            // The checks run in order and the first match wins, so a type deriving from both Part
            // and Cell becomes Part. Sensor is never chosen here. A type matching none of the
            // checks throws.
            if (typeof(Part).IsAssignableFrom(type))
            {
                CatalogItemType = CatalogType.Part;
            }
            else if (typeof(Cell).IsAssignableFrom(type))
            {
                CatalogItemType = CatalogType.Cell;
            }
            else if (typeof(Mechanism).IsAssignableFrom(type))
            {
                CatalogItemType = CatalogType.Mechanism;
            }
            else if (typeof(Procedure).IsAssignableFrom(type))
            {
                CatalogItemType = CatalogType.Procedure;
            }
            else if (typeof(IController).IsAssignableFrom(type))
            {
                CatalogItemType = CatalogType.Controller;
            }
            else
            {
                throw new ArgumentInvalidAlert("Catalog initialization failed.", nameof(type));
            }

            // The alias comes from the chosen category. The EnumDescription values above are
            // "ConfigurableCell", "ConfigurablePart" and so on.
            ViewAlias = StringHelpers.GetDescription(CatalogItemType);

            // Catalog dereferences ConfigurableItemViewModel, so the tag loop below needs a view
            // model to be set by this point.
            InitializeWindow();

            // A null or empty tag collection selects nothing. Otherwise each tag is selected in
            // turn.
            if (tags?.Count > 0)
            {
                foreach (var tag in tags)
                {
                    Catalog.SelectTag(tag);
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>Gets the configurable item view model.</summary>
        /// <value>The configurable item view model.</value>
        internal VM_ConfigurableCatalogItem ConfigurableItemViewModel { get; private set; }
        /// <summary>Gets the catalog.</summary>
        /// <value>The catalog.</value>
        internal VM_Catalog Catalog => ConfigurableItemViewModel.Catalog;

        /// <summary>Gets the type of the catalog item.</summary>
        /// <value>The type of the catalog item.</value>
        internal CatalogType CatalogItemType { get; }

        #endregion

        #region Public Methods

        /// <inheritdoc />
        /// <summary>
        /// Tries the swap view model.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="merge">True to merge.</param>
        /// <returns>True if successful.</returns>
        public override bool TrySwapViewModel(object viewModel, bool merge)
        {
            // The flag is set whether or not the base swap succeeded.
            var result = base.TrySwapViewModel(viewModel, merge);

            _isVMSwapValidationPending = true;

            return result;
        }

        /// <summary>
        /// Copies the parent component's catalog item clones into the view model. If the instances
        /// cannot be initialized, it hides the window. After a swap, it shows the configurators and
        /// revalidates a complete set that had been validated before. It returns early when the
        /// clones are null, empty or contain a null, and in that case the swap flag stays pending.
        /// </summary>
        internal void UpdateConfigurableInstances(bool invalidate)
        {
            // Callers pass SelectedItemChanged as the argument, so it is read before this reset.
            // One selection therefore drives exactly one invalidating update.
            SelectedItemChanged = false;

            var instances = ParentComponent.CatalogItemClones?.Values.ToList();

            DebugHelpers.WriteLine(typeof(GHCA_Catalog), $"{instances?.Count} instances");

            if (instances == null || instances.Any(ni => ni == null) || instances.Count < 1) return;
            
            // WasValidated is read before UpdateAllInstances, so the revalidation check below uses
            // the state from before the update.
            var hadValidationError = ConfigurableItemViewModel.Instances.WasValidated;

            ConfigurableItemViewModel.UpdateAllInstances(instances, invalidate);

            // forceExpiration is false here, so the window hides with a recompute only if
            // WarnIfNecessary reports an unconfigured item.
            if (!ConfigurableItemViewModel.Instances.CanBeInitialized)
            {
                HideShellAndWarn(false);
            }

            if (!_isVMSwapValidationPending) return;

            _isVMSwapValidationPending = false;
            ConfigurableItemViewModel.ShowConfigurators();

            if (hadValidationError && ConfigurableItemViewModel.Instances.IsComplete)
            {
                ConfigurableItemViewModel.Instances.ValidateConfiguration();
            }
        }
        #endregion

        /// <inheritdoc />
        /// <summary>
        /// Called when [view model set].
        /// </summary>
        /// <param name="oldViewModel">The old view model.</param>
        public override void OnViewModelSet(object oldViewModel)
        {
            // Unhooks the replaced model, so its events no longer reach this window.
            VM_ConfigurableCatalogItem priorVM = oldViewModel as VM_ConfigurableCatalogItem;
            if (priorVM != null)
            {
                priorVM.ItemConfigured -= OnItemConfigured;
                priorVM.Catalog.ItemSelected -= OnItemSelected;
            }
            base.OnViewModelSet(oldViewModel);
            // With a null view model, ConfigurableItemViewModel keeps its previous reference.
            if (ViewModel == null) return;
            ConfigurableItemViewModel = (VM_ConfigurableCatalogItem)ViewModel;
            ConfigurableItemViewModel.DelegateInstanceCreation = true;
            // Removing before adding keeps exactly one subscription, even when the same model is
            // set again.
            ConfigurableItemViewModel.ItemConfigured -= OnItemConfigured;
            ConfigurableItemViewModel.ItemConfigured += OnItemConfigured;
            ConfigurableItemViewModel.Catalog.ItemSelected -= OnItemSelected;
            ConfigurableItemViewModel.Catalog.ItemSelected += OnItemSelected;
            ConfigurableItemViewModel.NavigateToConfiguratorOnSelection = true;
        }

        #region Private Methods

        /// <summary>
        /// Writes the selected item and instance into the component and marks the selection as
        /// changed. In a placeholder session it stops there. Otherwise it waits for the document's
        /// next SolutionEnd and recomputes the component.
        /// </summary>
        private void OnItemSelected(object sender, CatalogItemSelectionArguments e)
        {
            DebugHelpers.WriteLine(typeof(GHCA_Catalog));
            ParentComponent.CatalogItem = Catalog.Selected.CatalogItem;

            ParentComponent.CatalogItemInstance = Catalog.SelectedInstance;

            SelectedItemChanged = true;

            //Check if this is a bogus session
            var session = (GrasshopperSession)Session.Current;
            if (session.IsPlaceholder)
            {
                return;
            }

            //Update the configurable instances when the document has recomputed
            var document = session.Document;
            // The same remove-then-add pattern keeps a single pending subscription when selections
            // happen in quick succession.
            document.SolutionEnd -= OnRecomputed;
            document.SolutionEnd += OnRecomputed;

            DebugHelpers.WriteLine(typeof(GHCA_Catalog), "Recomputing");
            IsChangingSelectedItem = true;
            // Sets the component's _isDebounced flag before recomputing, as HideWindow and
            // OnShellStateChanged also do.
            ParentComponent._isDebounced = true;
            
            ParentComponent.Recompute();
        }

        private bool SelectedItemChanged
        {
            get => _selectedItemChanged;
            set
            {
                _selectedItemChanged = value;
                DebugHelpers.WriteLine(typeof(GHCA_Catalog), $"Selected Item Changed = {SelectedItemChanged}");
            }
        }

        /// <summary>
        /// A one-shot handler: it unsubscribes itself, so later solutions do not refresh the
        /// instances again. Because OnItemSelected set SelectedItemChanged, this update
        /// invalidates.
        /// </summary>
        private void OnRecomputed(object sender, GH_SolutionEventArgs e)
        {
            DebugHelpers.WriteLine(typeof(GHCA_Catalog));
            var session = (GrasshopperSession)Session.Current;

            session.Document.SolutionEnd -= OnRecomputed;
            IsChangingSelectedItem = false;
            UpdateConfigurableInstances(SelectedItemChanged);
        }

        /// <summary>
        /// Called when [item configured].
        /// </summary>
        private void OnItemConfigured(object sender, EventArgs e)
        {
            DebugHelpers.WriteLine(typeof(GHCA_Catalog));

            // forceExpiration true means the window hides with a recompute regardless of what
            // WarnIfNecessary would report.
            HideShellAndWarn(true);
        }

        private void HideShellAndWarn(bool forceExpiration = false)
        {
            try
            {
                // When forced, WarnIfNecessary is short-circuited and not called, so the message
                // and warnings stay untouched.
                _isExpirationRequested = forceExpiration || WarnIfNecessary();

                // A minimized shell is neither hidden nor recomputed by this method.
                if (!Shell.IsMinimized)
                {
                    HideWindow(_isExpirationRequested);
                }
            }
            finally
            {
                _isExpirationRequested = false;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Hides the window.
        /// </summary>
        /// <param name="recompute"><c>true</c> to recompute.</param>
        public override void HideWindow(bool recompute)
        {
            // Runs on the main thread. ExpireSolution runs in every case; the recompute argument
            // only decides whether _isDebounced is set first.
            UIClient.RunOnMainThread(() =>
            {
                Shell.Hide();

                if(recompute) ParentComponent._isDebounced = true;

                ParentComponent.ExpireSolution(true);
            });
        }

        #endregion

        /// <inheritdoc />
        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        public override void OnValueChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <inheritdoc />
        /// <summary>Handles a change in the Shell state and implements the change</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnShellStateChanged(object sender, EventArgs e)
        {
            // Covers minimizing by the user. If HideShellAndWarn is not already expiring the
            // component and the configuration is still unfinished, the component recomputes.
            if (Shell.IsMinimized)
            {
                if (!_isExpirationRequested && WarnIfNecessary())
                {
                    ParentComponent._isDebounced = true;
                    ParentComponent.Recompute();
                }
            }

            base.OnShellStateChanged(sender, e);
        }

        /// <summary>
        /// Befores the work.
        /// </summary>
        internal void BeforeWork()
        {
            // Empties the component's clone map, so AfterWork later reads only the clones added
            // since this call.
            ParentComponent.CatalogItemClones.Clear();
        }

        /// <summary>
        /// Afters the work.
        /// </summary>
        internal void AfterWork()
        {
            // The first pass after initialization code skips the refresh and clears the flag, so
            // the following pass refreshes normally.
            if (ParentComponent._wasJustInitializedViaInitCode)
            {
                ParentComponent._wasJustInitializedViaInitCode = false;
            }
            else
            {
                UpdateConfigurableInstances(SelectedItemChanged);
            }

            // Runs in both branches, so the message is updated even on the skipped pass.
            WarnIfNecessary();
        }

        #region Helpers

        /// <summary>
        /// Returns true only when an item and an instance exist and the instances are non-null, not
        /// yet validated and require configuration. Every path sets the component message. For
        /// example, with no item selected the message is "double click me!" and the result is
        /// false.
        /// </summary>
        private bool WarnIfNecessary()
        {
            if (ParentComponent.CatalogItem == null)
            {
                ParentComponent.Message = "double click me!";

                return false;
            }

            var instances = ConfigurableItemViewModel.Instances;

            if (ParentComponent.CatalogItemInstance == null ||
                instances == null ||
                instances.WasValidated ||
                !instances.IsConfigurationRequired)
            {
                ParentComponent.Message = ParentComponent.CatalogItem.Title;

                return false;
            }

            Owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                $"Please double click on this component to finalize the item configuration.");

            ParentComponent.Message = "unconfigured";

            // Clears the outputs so that stale data is not passed downstream while the item is
            // unconfigured.
            foreach (var guiParam in ParentComponent.Params.Output)
            {
                guiParam.ClearData();
            }

            ParentComponent.ExpirePreview(true);

            return true;
        }
        #endregion

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            // Unhooks both handlers. Catalog is null-checked because the Catalog property
            // dereferences it.
            if (ConfigurableItemViewModel != null)
            {
                ConfigurableItemViewModel.ItemConfigured -= OnItemConfigured;
                if (ConfigurableItemViewModel.Catalog != null)
                    ConfigurableItemViewModel.Catalog.ItemSelected -= OnItemSelected;
            }

            base.Dispose();
        }
    }
}
