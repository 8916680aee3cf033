/*
 * Lists the subfolders directly under a settings-backed projects folder as project view models and
 * exposes bindable titles, tooltips and commands for a startup screen. The constructor wraps Items
 * in a CollectionViewSource sorted newest edition first, then by name. Setting Root, navigating to
 * the screen and the change-folder command all refill Items through UpdateCollection, which passes
 * each subfolder to the abstract Wrap. Open and browse resolve a folder path to a matching item in
 * Items and let that item open itself. Derived classes supply Wrap, CreateNewProject and Return,
 * and can replace any title, tooltip or command through the protected setters.
 */
using System;
using System.Windows.Input;
using System.IO;
using System.Threading.Tasks;
using RENDALOR.UI.Shells;
using System.Linq;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Prism.Regions;
using System.Windows.Data;
using RENDALOR.Tasks;
using RENDALOR.UI.WPF.ViewModels.Applications.Workers;
using Prism.Commands;

namespace RENDALOR.UI.WPF.ViewModels.Applications.Startup
{
    /// <summary>
    /// Base class for startup screens.
    /// </summary>
    public abstract class VM_StartupScreenBase : VM_ScreenBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>
        /// Sets the view source to a sorted view of our items.
        /// </remarks>
        /// <param name="applicationSettings"></param>
        protected VM_StartupScreenBase(
            ApplicationSettingsBase applicationSettings)
        {
            // Assigned first because Root reads its Projects value, and Root is used by
            // UpdateCollection and both folder dialogs.
            ApplicationSettings = applicationSettings;

            // Items is already a live collection here because property initializers run before the
            // constructor body; the view sorts for display without reordering Items itself.
            _recentProjectsViewSource = new CollectionViewSource { Source = Items };

            // When no view exists, the sort setup is skipped and items are shown in insertion
            // order.
            if (ItemsView is not null)
            {
                // DeferRefresh batches the clear and the two additions into a single re-sort when
                // the using block ends, instead of one per change.
                using (ItemsView.DeferRefresh())
                {
                    ItemsView.SortDescriptions.Clear();
                    // Primary key: the most recently edited project comes first.
                    ItemsView.SortDescriptions.Add(
                        new SortDescription(
                            nameof(VM_ProjectBase.EditionDate),
                            ListSortDirection.Descending));
                    // Tie-breaker: two projects with equal EditionDate named "Beta" and "Alpha"
                    // show as Alpha, then Beta.
                    ItemsView.SortDescriptions.Add(
                        new SortDescription(
                            nameof(VM_ProjectBase.Name),
                            ListSortDirection.Ascending));
                }
            }

            // SelectedItem is read when the command runs, not now; with nothing selected, a null
            // path is searched for, and normally nothing opens.
            _openCommand = new AsyncCommand<IShell>(
                s => OpenAsync(SelectedItem?.DirectoryPath, s));
            // Default captions and tooltips; derived screens can replace them through the
            // protected setters, which raise change notifications.
            _newTitle = "new";
            _newTooltip = "Create a new item.";
            // Only a delegate is created here, so the derived override of CreateNewProject runs
            // when the command executes.
            _createNewCommand = new DelegateCommand<IShell>(CreateNewProject);
            _browseTitle = "open";
            _browseTooltip = "Open an existing item.";
            _browseCommand = new AsyncCommand<IShell>(BrowseAsync);
            _deleteTitle = "delete";
            _deleteTooltip = "Delete the selected item.";
            _deleteCommand = new AsyncCommand<IShell>(DeleteProjectAsync);
            _changeDirectoryTitle = "change folder";
            _changeDirectoryTooltip =
                "Select a new location for your projects folder.";
            _changeDirectoryCommand = new DelegateCommand<IShell>(
                SelectProjectsDirectory);
            _returnTitle = "back";
            _returnTooltip = "Return to previous screen";
            _returnCommand = new DelegateCommand<IShell>(Return);
            _collectionTitle = "Open Recent";
            _toolbarTitle = "Get Started";
        }

        /// <summary>
        /// Set once in the constructor; Root and SelectProjectsDirectory both depend on it.
        /// </summary>
        protected ApplicationSettingsBase ApplicationSettings { get; }

        public virtual string Root
        {
            // Root is not stored separately; it always mirrors the settings object's Projects
            // value.
            get => ApplicationSettings.Projects;
            set
            {
                if (ApplicationSettings is not null)
                    ApplicationSettings.Projects = value;
                // Items is rebuilt on every set, even when the value is unchanged, and before the
                // notification so listeners see the new list.
                UpdateCollection();
                OnPropertyChanged(nameof(Root));
            }
        }

        /// <summary>
        /// A list of recent projects
        /// </summary>
        public ObservableCollection<VM_ProjectBase> Items
        {
            get;
        } = new();

        /// <summary>
        /// Bind lists to this view rather than to Items to get the sorted order.
        /// </summary>
        public ICollectionView ItemsView =>
            _recentProjectsViewSource?.View;

        public VM_ProjectBase SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Skips reassignment and notifications when the same item is selected again.
                if (Equals(_selectedItem, value))
                    return;
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
                // CanDelete is derived from SelectedItem, so it is re-raised here; a later change
                // to the item's own CanBeDeleted is not raised by this class.
                OnPropertyChanged(nameof(CanDelete));
            }
        }

        public ICommand OpenCommand
        {
            get => _openCommand;
            protected set
            {
                if (Equals(_openCommand, value))
                    return;
                _openCommand = value;
                OnPropertyChanged(nameof(OpenCommand));
            }
        }

        public string CollectionTitle
        {
            get => _collectionTitle;
            protected set
            {
                // Ordinal comparison means a change in letter case alone counts as a new value and
                // notifies.
                if (string.Equals(_collectionTitle, value, StringComparison.Ordinal))
                    return;
                _collectionTitle = value;
                OnPropertyChanged(nameof(CollectionTitle));
            }
        }

        public string ToolbarTitle
        {
            get => _toolbarTitle;
            protected set
            {
                if (string.Equals(_toolbarTitle, value, StringComparison.Ordinal))
                    return;
                _toolbarTitle = value;
                OnPropertyChanged(nameof(ToolbarTitle));
            }
        }

        public string NewTitle
        {
            get => _newTitle;
            protected set
            {
                if (string.Equals(_newTitle, value, StringComparison.Ordinal))
                    return;
                _newTitle = value;
                OnPropertyChanged(nameof(NewTitle));
            }
        }

        public string NewTooltip
        {
            get => _newTooltip;
            protected set
            {
                if (string.Equals(_newTooltip, value, StringComparison.Ordinal))
                    return;
                _newTooltip = value;
                OnPropertyChanged(nameof(NewTooltip));
            }
        }

        public ICommand CreateNewCommand
        {
            get => _createNewCommand;
            protected set
            {
                if (Equals(_createNewCommand, value))
                    return;
                _createNewCommand = value;
                OnPropertyChanged(nameof(CreateNewCommand));
            }
        }

        /// <summary>
        /// Builds the project view model for one subfolder path of Root; it is called once per
        /// subfolder on every refresh, so it should be cheap.
        /// </summary>
        protected abstract VM_ProjectBase Wrap(string projectPath);

        protected abstract void CreateNewProject(IShell parentShell);

        protected abstract void Return(IShell parentShell);

        public string BrowseTitle
        {
            get => _browseTitle;
            protected set
            {
                if (string.Equals(_browseTitle, value, StringComparison.Ordinal))
                    return;
                _browseTitle = value;
                OnPropertyChanged(nameof(BrowseTitle));
            }
        }

        public string BrowseTooltip
        {
            get => _browseTooltip;
            protected set
            {
                if (string.Equals(_browseTooltip, value, StringComparison.Ordinal))
                    return;
                _browseTooltip = value;
                OnPropertyChanged(nameof(BrowseTooltip));
            }
        }

        public ICommand BrowseCommand
        {
            get => _browseCommand;
            protected set
            {
                if (Equals(_browseCommand, value))
                    return;
                _browseCommand = value;
                OnPropertyChanged(nameof(BrowseCommand));
            }
        }

        protected async Task BrowseAsync(
            IShell parentShell)
        {
            // Create the CommonOpenFileDialog object and setup its options
            CommonOpenFileDialog dialog = new()
            {
                IsFolderPicker = true,
                InitialDirectory = Root,
                Title = "Select a project directory..."
            };

            // Show the dialog and wait for the user to select a folder.
            if (dialog.ShowDialog() != CommonFileDialogResult.Ok)
                return;

            // A cancelled dialog has already returned above; the chosen path opens something only
            // if it equals the DirectoryPath of an item already in Items.
            await OpenAsync(dialog.FileName, parentShell);
        }

        public string DeleteTitle
        {
            get => _deleteTitle;
            protected set
            {
                if (string.Equals(_deleteTitle, value, StringComparison.Ordinal))
                    return;
                _deleteTitle = value;
                OnPropertyChanged(nameof(DeleteTitle));
            }
        }

        public string DeleteTooltip
        {
            get => _deleteTooltip;
            protected set
            {
                if (string.Equals(_deleteTooltip, value, StringComparison.Ordinal))
                    return;
                _deleteTooltip = value;
                OnPropertyChanged(nameof(DeleteTooltip));
            }
        }

        public ICommand DeleteCommand
        {
            get => _deleteCommand;
            protected set
            {
                if (Equals(_deleteCommand, value))
                    return;
                _deleteCommand = value;
                OnPropertyChanged(nameof(DeleteCommand));
            }
        }

        /// <summary>
        /// Null when nothing is selected, otherwise the selected item's own flag; it is re-raised
        /// whenever SelectedItem changes.
        /// </summary>
        public bool? CanDelete => SelectedItem?.CanBeDeleted;

        public string ChangeDirectoryTitle
        {
            get => _changeDirectoryTitle;
            protected set
            {
                if (string.Equals(_changeDirectoryTitle, value, StringComparison.Ordinal))
                    return;
                _changeDirectoryTitle = value;
                OnPropertyChanged(nameof(ChangeDirectoryTitle));
            }
        }

        public string ChangeDirectoryTooltip
        {
            get => _changeDirectoryTooltip;
            protected set
            {
                if (string.Equals(_changeDirectoryTooltip, value, StringComparison.Ordinal))
                    return;
                _changeDirectoryTooltip = value;
                OnPropertyChanged(nameof(ChangeDirectoryTooltip));
            }
        }

        public ICommand ChangeDirectoryCommand
        {
            get => _changeDirectoryCommand;
            protected set
            {
                if (Equals(_changeDirectoryCommand, value))
                    return;
                _changeDirectoryCommand = value;
                OnPropertyChanged(nameof(ChangeDirectoryCommand));
            }
        }

        public string ReturnTitle
        {
            get => _returnTitle;
            protected set
            {
                if (string.Equals(_returnTitle, value, StringComparison.Ordinal))
                    return;
                _returnTitle = value;
                OnPropertyChanged(nameof(ReturnTitle));
            }
        }

        public string ReturnTooltip
        {
            get => _returnTooltip;
            protected set
            {
                if (string.Equals(_returnTooltip, value, StringComparison.Ordinal))
                    return;
                _returnTooltip = value;
                OnPropertyChanged(nameof(ReturnTooltip));
            }
        }

        public ICommand ReturnCommand
        {
            get => _returnCommand;
            protected set
            {
                if (Equals(_returnCommand, value))
                    return;
                _returnCommand = value;
                OnPropertyChanged(nameof(ReturnCommand));
            }
        }

        /// <summary>
        /// Publicly settable and raises change notification only when a different screen instance
        /// is assigned.
        /// </summary>
        public VM_MultiStepWorkerScreen LoadingScreen
        {
            get => _loadingScreen;
            set
            {
                if (Equals(_loadingScreen, value))
                    return;
                _loadingScreen = value;
                OnPropertyChanged(nameof(LoadingScreen));
            }
        }

        /// <summary>
        /// Linear search using string equality, which is ordinal and case-sensitive: "C:\Proj" does
        /// not match "c:\proj". If several items share a path, the first one in Items wins; no
        /// match does nothing.
        /// </summary>
        public async Task OpenAsync(string directory, IShell parentShell)
        {
            var selectedItem = Items.FirstOrDefault(
                p => Equals(p.DirectoryPath, directory));
            if (selectedItem is not null)
                await selectedItem.OpenAsync(parentShell);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            // Rebuilding on each navigation picks up folders added or removed since the screen was
            // last shown.
            UpdateCollection();
        }

        protected virtual async Task DeleteProjectAsync(IShell parentShell)
        {
            // Copied to a local so a selection change during the await does not swap the item
            // being deleted.
            var selectedItem = SelectedItem;
            if (selectedItem is not null)
                await selectedItem.DeleteAsync(parentShell, this);
        }

        protected virtual internal void UpdateCollection()
        {
            // Cleared first so stale entries never remain; an empty or missing Root leaves the
            // list empty.
            Items.Clear();
            if (!string.IsNullOrEmpty(Root) && Directory.Exists(Root))
            {
                // Only immediate subfolders count and files are ignored: a Root holding A, B\C and
                // x.txt yields items for A and B. Display order comes from the sorted view, not
                // from this array.
                string[] directories = Directory.GetDirectories(Root, "*", SearchOption.TopDirectoryOnly);
                for (int i = 0; i < directories.Length; ++i)
                {
                    string directory = directories[i];
                    Items.Add(Wrap(directory));
                }
            }
        }

        /// <summary>
        /// Lets the user pick a new projects folder, starting at the current Root.
        /// </summary>
        private void SelectProjectsDirectory(IShell parentShell)
        {
            Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog dialog =
                new()
                {
                    IsFolderPicker = true,
                    DefaultDirectory = Root,
                    Title = "Select the folder containing your projects ..."
                };
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                Root = dialog.FileName;
            // Settings are stored whether the dialog was confirmed or cancelled.
            ApplicationSettings.Store();
        }

        /// <summary>
        /// Backing field for SelectedItem; a new value is announced along with CanDelete.
        /// </summary>
        private VM_ProjectBase _selectedItem;
        /// <summary>
        /// Created once in the constructor and never replaced, so ItemsView stays the same view for
        /// the screen's lifetime.
        /// </summary>
        private readonly CollectionViewSource _recentProjectsViewSource;

        private ICommand _openCommand;

        private string _collectionTitle;

        private string _toolbarTitle;

        private string _newTitle;

        private string _newTooltip;
        private ICommand _createNewCommand;

        private string _browseTitle;

        private string _browseTooltip;

        private ICommand _browseCommand;

        private string _deleteTitle;

        private string _deleteTooltip;

        private ICommand _deleteCommand;

        private string _changeDirectoryTitle;

        private string _changeDirectoryTooltip;
        private ICommand _changeDirectoryCommand;

        private string _returnTitle;

        private string _returnTooltip;

        private ICommand _returnCommand;

        private VM_MultiStepWorkerScreen _loadingScreen;
    }
}
