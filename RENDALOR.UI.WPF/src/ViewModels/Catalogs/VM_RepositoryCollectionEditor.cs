/*
 * Presents one merged, editable list of catalog repositories. The constructor gathers repositories
 * from the cell, controller, mechanism, part and procedure catalogs and from the saved catalog
 * configuration. Entries that share a URI string are folded into a single VM_Repository held in
 * MergedRepositories, which records the catalog kinds that use it. RepositoriesChanged events keep
 * the list current on the main thread, adding kind flags on Add and clearing them on Remove until
 * an entry is no longer used. Users add entries through NewRepository and remove them after
 * confirming; Validate saves the user repositories as JSON, and Dispose detaches the handlers.
 */
namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows.Input;
    using RENDALOR.Catalogs;
    using RENDALOR.Catalogs.Repositories;
    using RENDALOR.UI.WPF.Interactivity.Confirmations;
    using RENDALOR.UI.WPF.Interactivity.Notifications;
    using RENDALOR.UI.WPF.Runtime;
    using RENDALOR.UI.WPF.ViewModels.Editors.Collections;
    using Prism.Commands;

    /// <inheritdoc />
    public class VM_RepositoryCollectionEditor
        : VM_CollectionEditorBase<VM_Repository>
    {
        #region Properties

        /// <summary>
        /// Keyed by the URI string, so repositories from several catalogs with the same URI share
        /// one view model and only accumulate kind flags.
        /// </summary>
        private Dictionary<string, VM_Repository> MergedRepositories { get; } = new Dictionary<string, VM_Repository>();

        /// <inheritdoc />
        public VM_RepositoryCollectionEditor()
        {
            IsItemEditable = false;
            EditedObject = new List<VM_Repository>();
            ItemConstructor = () => new VM_Repository(null, null, null);
            // The field is assigned directly, so no change notification is raised while the object
            // is still being constructed.
            _newRepository = (VM_Repository)ItemConstructor();

            // Only five catalogs are listed and there is no sensor catalog, which is why every
            // sensor flag passed from catalog data is false.
            this.Catalogs = new List<ICatalog> { RENDALOR.Runtime.Client.Instance.Catalogs.Cells, RENDALOR.Runtime.Client.Instance.Catalogs.Controllers, RENDALOR.Runtime.Client.Instance.Catalogs.Mechanisms, RENDALOR.Runtime.Client.Instance.Catalogs.Parts, RENDALOR.Runtime.Client.Instance.Catalogs.Procedures };

            foreach (var catalog in this.Catalogs )
            {
                // Removing before adding means this instance never holds two subscriptions to the
                // same catalog.
                catalog.RepositoriesChanged -= OnReposChanged;
                catalog.RepositoriesChanged += OnReposChanged;

                // Exactly one of these flags is true for each catalog, so each repository is
                // tagged with the kind of catalog it came from.
                var isCellRepo = Equals(catalog, RENDALOR.Runtime.Client.Instance.Catalogs.Cells);
                var isControllerRepo = Equals(catalog, RENDALOR.Runtime.Client.Instance.Catalogs.Controllers);
                var isMechanismRepo = Equals(catalog, RENDALOR.Runtime.Client.Instance.Catalogs.Mechanisms);
                var isPartRepo = Equals(catalog, RENDALOR.Runtime.Client.Instance.Catalogs.Parts);
                var isProcedureRepo = Equals(catalog, RENDALOR.Runtime.Client.Instance.Catalogs.Procedures);
                var isSensorRepo = false;

                foreach (var repository in catalog.Repositories)
                {
                    // Repositories coming from live catalogs are always added as enabled.
                    AddRepository(repository, isCellRepo, isControllerRepo, isMechanismRepo, isPartRepo, isProcedureRepo, isSensorRepo);
                }
            }

            // Append repositories from configuration
            if (RENDALOR.Runtime.Client.Instance.Catalogs.Configuration != null)
            {
                // Configuration entries are processed after the catalog entries, so a matching URI
                // keeps its existing alias and key. Their IsEnabled value overwrites the one set
                // from the catalog, and their kind flags can only be added, never cleared.
                foreach (var repository in RENDALOR.Runtime.Client.Instance.Catalogs.Configuration.Repositories)
                {
                    AddRepository(
                        repository.Alias, repository.URI, repository.APIKey,
                        repository.IsCellRepository, repository.IsControllerRepository, repository.IsMechanismRepository, repository.IsPartRepository, repository.IsProcedureRepository, repository.IsSensorRepository, repository.IsEnabled);
                }
            }

            ClearFocusCommand = new DelegateCommand(Keyboard.ClearFocus);

            // Only user repositories are shown, sorted by Alias in ascending order; the other
            // merged entries stay in Items but are hidden.
            ItemsView.Filter = o => ((VM_Repository)o).IsUserRepository;
            ItemsView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Alias", System.ComponentModel.ListSortDirection.Ascending));
        }

        private List<ICatalog> Catalogs { get; }

        #region NewRepository

        private VM_Repository _newRepository;
        public VM_Repository NewRepository
        {
            get => _newRepository;
            set
            {
                // Assigning the same instance again raises no PropertyChanged.
                if (Equals(this._newRepository, value))
                    return;
                _newRepository = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region ClearFocusCommand

        public ICommand ClearFocusCommand { get; }

        #endregion

        #endregion
        #region Functions

        #region EventHandlers

        #region OnReposChanged

        /// <summary>
        /// The sender is compared with each catalog's Repositories collection rather than with the
        /// catalog itself. Only Add and Remove are handled; Replace, Move and Reset are ignored.
        /// </summary>
        private void OnReposChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // An empty or null NewItems list ends the case without touching the UI
                        // thread.
                        if ((e.NewItems?.Count ?? 0) == 0)
                            break;

                        var isCellRepo = Equals(sender, RENDALOR.Runtime.Client.Instance.Catalogs.Cells.Repositories);
                        var isControllerRepo = Equals(sender, RENDALOR.Runtime.Client.Instance.Catalogs.Controllers.Repositories);
                        var isMechanismRepo = Equals(sender, RENDALOR.Runtime.Client.Instance.Catalogs.Mechanisms.Repositories);
                        var isPartRepo = Equals(sender, RENDALOR.Runtime.Client.Instance.Catalogs.Parts.Repositories);
                        var isProcedureRepo = Equals(sender, RENDALOR.Runtime.Client.Instance.Catalogs.Procedures.Repositories);
                        var isSensorRepo = false;

                        // The kind flags are computed before marshalling, and the collection edits
                        // run on the main thread because Items backs a bound view.
                        UIClient.RunOnMainThread(() =>
                        {
                            foreach (var repository in e.NewItems.OfType<IRepository>())
                            {
                                AddRepository(repository, isCellRepo, isControllerRepo, isMechanismRepo, isPartRepo,
                                    isProcedureRepo, isSensorRepo);
                            }
                        });
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        if ((e.OldItems?.Count ?? 0) == 0)
                            break;

                        var isCellRepo = Equals(sender, RENDALOR.Runtime.Client.Instance.Catalogs.Cells.Repositories);
                        var isControllerRepo = Equals(sender, RENDALOR.Runtime.Client.Instance.Catalogs.Controllers.Repositories);
                        var isMechanismRepo = Equals(sender, RENDALOR.Runtime.Client.Instance.Catalogs.Mechanisms.Repositories);
                        var isPartRepo = Equals(sender, RENDALOR.Runtime.Client.Instance.Catalogs.Parts.Repositories);
                        var isProcedureRepo = Equals(sender, RENDALOR.Runtime.Client.Instance.Catalogs.Procedures.Repositories);
                        var isSensorRepo = false;

                        UIClient.RunOnMainThread(() =>
                        {
                            foreach (var repository in e.OldItems.OfType<IRepository>())
                            {
                                RemoveRepository(repository, isCellRepo, isControllerRepo, isMechanismRepo, isPartRepo,
                                    isProcedureRepo, isSensorRepo);
                            }
                        });
                    }
                    break;
            }
        }

        #endregion

        #endregion

        #region Checks

        private void AddRepository(
            IRepository repository,
            bool isCellRepo,
            bool isControllerRepo,
            bool isMechanismRepo,
            bool isPartRepo,
            bool isProcedureRepo,
            bool isSensorRepo)
        {
            // The API key is taken only from NuGet repositories; for every other repository type
            // it is null.
            var apiKey = (repository as INuGetRepository)?.APIKey;
            AddRepository(repository.Identity.Alias, repository.URI.OriginalString, apiKey,
                isCellRepo, isControllerRepo, isMechanismRepo, isPartRepo, isProcedureRepo, isSensorRepo, true);
        }

        /// <summary>
        /// A new item is created only for an unseen URI, so the first caller's alias and API key
        /// stick. Later calls with that URI can only set kind flags to true and replace IsEnabled.
        /// For example, if the Parts and Mechanisms catalogs both list the same URI, one item ends
        /// up with IsPartRepository and IsMechanismRepository both true.
        /// </summary>
        private void AddRepository(string alias, string uri, string apiKey,
            bool isCellRepo, bool isControllerRepo, bool isMechanismRepo, bool isPartRepo, bool isProcedureRepo, bool isSensorRepo, bool isEnabled)
        {
            // Try fetch existing item
            if (!MergedRepositories.TryGetValue(uri, out var item))
            {
                // Add new item
                item = new VM_Repository(alias, uri, apiKey);

                // Add to collections
                MergedRepositories[uri] = item;
                // The map entry is added before the item goes to the base editor, so later lookups
                // for the same URI find it.
                AddItem(item);
            }

            if (isCellRepo)
                item.IsCellRepository = true;
            if (isControllerRepo)
                item.IsControllerRepository = true;
            if (isMechanismRepo)
                item.IsMechanismRepository = true;
            if (isPartRepo)
                item.IsPartRepository = true;
            if (isProcedureRepo)
                item.IsProcedureRepository = true;
            if (isSensorRepo)
                item.IsSensorRepository = true;

            // This is applied on every call, including merges, so the most recent source decides
            // whether the item is enabled.
            item.IsEnabled = isEnabled;
        }

        /// <summary>
        /// An unknown URI is ignored. Otherwise only the kinds named by the flags are cleared.
        /// </summary>
        private void RemoveRepository(
            IRepository repository,
            bool isCellRepo,
            bool isControllerRepo,
            bool isMechanismRepo,
            bool isPartRepo,
            bool isProcedureRepo,
            bool isSensorRepo)
        {
            // Try fetch existing item
            if (!MergedRepositories.TryGetValue(repository.URI.OriginalString, out var item))
                return;

            // Remove filters
            if (isCellRepo)
                item.IsCellRepository = false;
            if (isControllerRepo)
                item.IsControllerRepository = false;
            if (isMechanismRepo)
                item.IsMechanismRepository = false;
            if (isPartRepo)
                item.IsPartRepository = false;
            if (isProcedureRepo)
                item.IsProcedureRepository = false;

            // Destroy repository if not referenced any further
            if (new[] { item.IsCellRepository, item.IsControllerRepository, item.IsMechanismRepository, item.IsPartRepository, item.IsProcedureRepository, item.IsSensorRepository }.All(b => !b))
            {
                RemoveIndex(Items.IndexOf(item));
                // The map entry is removed together with the item, so a later add with this URI
                // creates a new view model.
                MergedRepositories.Remove(repository.URI.OriginalString);
            }
        }

        #endregion
        #region Overrides

        /// <summary>
        /// Duplicates are detected with VM_Repository's equality. A duplicate leaves NewRepository
        /// unchanged so the user can correct it.
        /// </summary>
        protected override void AddItem()
        {
            var item = Items.FirstOrDefault(vm => Equals(vm, NewRepository));
            if (item != null)
            {
                UIClient.Notify(new UserNotification("Repository addition failed", "The repository already exists: " + item.Alias));
                return;
            }

            // Export
            var value = NewRepository;
            NewRepository = null; // flush

            // A null URI cannot be a dictionary key, so such an item is added to the list without
            // being registered in the map.
            if (value.URI != null)
                MergedRepositories[value.URI] = value;
            AddItem(value);
            // A fresh blank instance replaces the one just added, so the entry form starts empty.
            NewRepository = new VM_Repository(null, null, null);
        }

        protected override void RemoveItem(VM_Repository item)
        {
            // Nothing is removed until the callback reports confirmation; a declined prompt leaves
            // both the list and the map as they were.
            UIClient.Confirm(new UserConfirmation("Repository removal confirmation",
                "- removing a repository does NOT delete the repository content.\n" +
                "- removing a repository might cause issues when opening files using this repository content.\n\n" +
                "Do you really want to remove " + item.Alias + "?"),
                c =>
            {
                if (c.IsConfirmed)
                {
                    // RemoveIndex removes through the filtered, sorted view, so the index is taken
                    // from that view.
                    RemoveIndex(ItemsView.IndexOf(item));
                    // This uses the same null guard as AddItem, because a null URI was never
                    // stored as a key.
                    if (item.URI != null)
                        MergedRepositories.Remove(item.URI);
                }
            });
        }

        /// <summary>
        /// Only items flagged IsUserRepository are saved, with all six kind flags and their enabled
        /// state.
        /// </summary>
        public override void Validate()
        {
            var cfg = new CatalogConfiguration();

            foreach (var repository in Items.Where(r => r.IsUserRepository))
            {
                cfg.Repositories.Add(new CatalogRepositoryConfiguration
                {
                    Alias = repository.Alias,
                    IsEnabled = repository.IsEnabled,
                    URI = repository.URI,
                    APIKey = repository.APIKey,
                    IsCellRepository = repository.IsCellRepository,
                    IsControllerRepository = repository.IsControllerRepository,
                    IsMechanismRepository = repository.IsMechanismRepository,
                    IsPartRepository = repository.IsPartRepository,
                    IsProcedureRepository = repository.IsProcedureRepository,
                    IsSensorRepository = repository.IsSensorRepository,
                });
            }

            var content = RENDALOR.Helpers.SerializationHelpers.SerializeDefaultJson(cfg);
            // This overwrites the file in the shared installation folder. If serialization or the
            // write throws, base.Validate is not reached.
            System.IO.File.WriteAllText(System.IO.Path.Combine(RENDALOR.Resources.RENDALOR_InstallationPaths.SharedInstallationFolder, "Catalogs." + RENDALOR.Resources.FileExt.InstallerConfiguration), content);

            base.Validate();
        }

        /// <summary>
        /// Detaching from each catalog stops them from calling into this editor after disposal.
        /// </summary>
        public override void Dispose()
        {
            foreach (var catalog in Catalogs)
            {
                catalog.RepositoriesChanged -= OnReposChanged;
            }

            base.Dispose();
        }

        #endregion

        #endregion
    }
}
