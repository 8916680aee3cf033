/*
 * Abstract WPF view model that mirrors an ICatalog's items into a bindable, grouped list, narrows
 * that list by tags, search tokens and property filters, and turns the chosen item into an
 * instance. The constructor builds the tag collections and search bar, loads tags and items from
 * the catalog, and runs a first refresh. Catalog changes, tag or token changes and filter edits
 * all go through Refresh, ForceRefresh and DoRefresh on the UI thread. A refresh weighs tags and
 * items, refreshes the views (whose filters read those weights), and then rebuilds the property
 * filters. Selection goes through SetSelection and ValidateSelectionAsync, which retrieve the
 * instance with a cancellable token and raise ItemSelected. Content is guarded by the per-instance
 * _lock and Tags by the static _taglock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Prism.Commands;
using Prism.Regions;
using RENDALOR.Alerts;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Collections;
using RENDALOR.Extensibility;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using RENDALOR.Tasks;
using RENDALOR.UI;
using RENDALOR.UI.Composition;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Shells;
using RENDALOR.UI.ViewModels.Catalogs;
using RENDALOR.UI.WPF.Interactivity.Notifications;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Editors;
using RENDALOR.UI.WPF.ViewModels.Filtering;
using RENDALOR.Units;
using Newtonsoft.Json;
using NuGet.Versioning;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
	/// <summary>
	/// Only Search and SelectedItemId are data members; restoring SelectedItemId calls SetSelection
	/// with validation off, so deserializing selects an item without creating its instance.
	/// </summary>
	[DataContract]
	public abstract class VM_Catalog:
		VM_EditorBase,
		IDisposable,
		INavigationAware,
		IRegionManagerAware
	{
		/// <summary>
		/// Raised once a selection has an instance: straight from SetSelection when the caller
		/// passes one, or on the UI thread after ValidateSelectionAsync succeeds with
		/// notifyCompletion set.
		/// </summary>
		public event EventHandler<CatalogItemSelectionArguments> ItemSelected;

		/// <summary>
		/// Assigning null drops every handler at once.
		/// </summary>
		public void ClearItemSelectedSubscriptions() => ItemSelected = null;

		/// <summary>
		/// Registered with BindingOperations for Content so bound views can read it while catalog
		/// events change it from other threads; SortItem also takes it to update MaxItemWeight from
		/// parallel workers.
		/// </summary>
		private readonly object _lock = new();

		/// <summary>
		/// Keyed by group id, so items that share a GroupId share one VM_CatalogItemGroup.
		/// </summary>
		private Dictionary<Guid, VM_CatalogItemGroup> Groups { get; } = new();

		/// <summary>
		/// The view and its filter are set up before any item is added, and Catalog is assigned
		/// before its tags and items are read, because AddItem and IsItemEligible depend on both.
		/// </summary>
		private void InitializeContent(ICatalog catalog)
		{
			Content = new ObservableCollection<VM_ExtendedCatalogItem>();
			BindingOperations.EnableCollectionSynchronization(Content, _lock);

			_selectableContentViewSource = new() {Source = Content};
			// DeferRefresh batches the filter and grouping changes into a single refresh when the
			// block ends.
			using(SelectableContentView.DeferRefresh())
			{
				SelectableContentView.Filter = o => IsItemEligible((VM_ExtendedCatalogItem) o);
				SelectableContentView.GroupDescriptions.Clear();
				SelectableContentView.GroupDescriptions.Add(new PropertyGroupDescription("GroupId"));
			}

			Catalog = catalog;

			// ToList takes a snapshot, so AddTag's changes to Tags cannot disturb this loop.
			foreach(var tag in Catalog.Tags.Tags.ToList())
				AddTag(tag);

			var items = Catalog.Items.ToList();
			// Removing the handler first keeps exactly one subscription if this runs again on the
			// same catalog.
			Catalog.ItemsChanged -= OnCatalogChanged;
			Catalog.ItemsChanged += OnCatalogChanged;

			foreach(var item in items)
				AddItem(item, out var _);

			ValidateSelectionCommand = new AsyncCommand<IShell>(s => ValidateSelectionAsync(s));
			CancelInstanceCreationCommand = new DelegateCommand(() => InstanceCreationCancellationTokenSource.Cancel());
		}

		/// <summary>
		/// Catalog change events use this delay, so a burst of additions is handled by one deferred
		/// refresh rather than one per event.
		/// </summary>
		private readonly TimeSpan _catalogLoadingRefreshDelay = TimeSpan.FromMilliseconds(250);
		private readonly TimeSpan _defaultDeferredActionDelay = TimeSpan.FromMilliseconds(100);

		[DataMember(Order = 0)]
		public VM_SearchBar<VM_Tag> Search
		{
			get => _search;
			private set
			{
				if(Equals(_search, value))
					return;
				_search = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// SelectedTags holds visible chosen tags and HiddenTags chosen tags that are not visible;
		/// both trigger a filter rebuild when they change. FilteredContentTags is filled as a side
		/// effect of IsItemEligible and limits which tags can be offered.
		/// </summary>
		private ObservableCollection<VM_Tag> SelectedTags { get; } = [ ];
		internal ObservableCollection<VM_Tag> HiddenTags { get; } = [ ];
		private HashSet<VM_Tag> FilteredContentTags { get; } = [ ];
		internal ObservableCollection<VM_CatalogItemPropertyBase> PropertyFilters { get; } = [ ];

		private ICatalog Catalog
		{
			get => _catalog;
			set
			{
				if(Equals(_catalog, value))
					return;
				_catalog = value;
				OnPropertyChanged();
			}
		}

		protected internal ObservableCollection<VM_ExtendedCatalogItem> Content
		{
			get => _content;
			protected set
			{
				if(Equals(_content, value))
					return;
				_content = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// The view is read on the UI thread because CollectionViewSource belongs to the
		/// dispatcher; it is null until InitializeContent has run.
		/// </summary>
		public ICollectionView SelectableContentView => UIClient.RunOnMainThread(() => _selectableContentViewSource?.View);

		public VM_ExtendedCatalogItem Selected
		{
			get => _selected;
			set
			{
				if(Equals(_selected, value))
					return;

				_selected = value;

				OnPropertyChanged();
				OnPropertyChanged(nameof(SelectedItemId));
			}
		}

		[DataMember(Order = 1)]
		protected string SelectedItemId
		{
			get => Selected?.CatalogItem?.Id;
			set
			{
				if(string.Equals(SelectedItemId, value, StringComparison.Ordinal))
					return;

				SetSelection(value, validate: false);
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// The replaced instance goes to OnSelectedInstanceChanged, which disposes it by default,
		/// so this view model owns the lifetime of each instance it holds.
		/// </summary>
		public ICataloguable SelectedInstance
		{
			get => _selectedInstance;
			protected set
			{
				if(Equals(_selectedInstance, value))
					return;

				ICataloguable oldInstance = _selectedInstance;
				_selectedInstance = value;
				OnSelectedInstanceChanged(oldInstance);
				OnPropertyChanged();
				OnPropertyChanged(nameof(EditedObject));
			}
		}

		/// <summary>
		/// Highest SortingWeight found by the last SortContent; zero turns off the weight test in
		/// IsItemEligible.
		/// </summary>
		private double MaxItemWeight
		{
			get => _maxItemWeight;
			set
			{
				if(_maxItemWeight == value)
					return;
				_maxItemWeight = value;
				OnPropertyChanged();
			}
		}

		public ICommand ValidateSelectionCommand
		{
			get => _validateSelectionCommand;
			private set
			{
				if(Equals(_validateSelectionCommand, value))
					return;
				_validateSelectionCommand = value;
				OnPropertyChanged();
			}
		}

		public ICommand CancelInstanceCreationCommand
		{
			get => _cancelInstanceCreationCommand;
			private set
			{
				if(Equals(_cancelInstanceCreationCommand, value))
					return;
				_cancelInstanceCreationCommand = value;
				OnPropertyChanged();
			}
		}

		public bool IsInstanceCreationInProgress
		{
			get => _isInstanceCreationInProgress;
			private set
			{
				if(_isInstanceCreationInProgress == value)
					return;
				_isInstanceCreationInProgress = value;
				OnPropertyChanged();
			}
		}

		private CancellationTokenSource InstanceCreationCancellationTokenSource
		{
			get => _instanceCreationCancellationTokenSource;
			set
			{
				if(Equals(_instanceCreationCancellationTokenSource, value))
					return;
				_instanceCreationCancellationTokenSource = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(CancellationMessage));
			}
		}

		/// <summary>
		/// Shows "Cancelling..." once the current token source is cancelled; the callback
		/// registered in ValidateSelectionAsync raises the change.
		/// </summary>
		public string CancellationMessage => InstanceCreationCancellationTokenSource?.IsCancellationRequested ?? false ? "Cancelling..." : "Cancel";

		/// <summary>
		/// Scans Content by id first; if nothing matches, it blocks on Catalog.FindAsync and wraps
		/// the result under _lock so it joins Content. Null or whitespace ids return false without
		/// asking the catalog.
		/// </summary>
		public bool TryFindItem(string id, out VM_ExtendedCatalogItem match)
		{
			match = null;
			if(string.IsNullOrWhiteSpace(id))
				return false;

			foreach(var item in Content)
				if(Equals(item.CatalogItem.Id, id))
				{
					match = item;
					break;
				}

			if(match is null)
			{
				var found = AsyncHelpers.RunSync(() => Catalog.FindAsync(id));
				if(found is not null)
					lock(_lock)
						AddItem(found, out match);
			}

			return match is not null;
		}

		/// <summary>
		/// Wraps the item, attaches its group, appends it to Content and registers its tags.
		/// Callers outside construction hold _lock, since Content is bound with that lock.
		/// </summary>
		private void AddItem(CatalogItem item, out VM_ExtendedCatalogItem wrapped)
		{
			var vm = new VM_ExtendedCatalogItem(item);

			if(vm.GroupId is not null)
			{
				// An existing group only updates its title from the new item; a new group takes
				// GroupAlias as a fixed title when the item has one.
				if(Groups.TryGetValue(vm.GroupId.Value, out var group))
					group.UpdateTitle(vm.Title);
				else
				{
					group = new(vm.GroupId.Value);
					if(vm.GroupAlias is not null)
					{
						group.Title = vm.GroupAlias;
						group.IsTitleExplicit = true;
					}
					Groups[group.Id] = group;
				}
				vm.Group = group;
			}

			Content.Add(vm);

			wrapped = vm;

			// AddTag skips null and tags already present, so tags shared by many items appear
			// once.
			if(item.Tags?.Count > 0)
				foreach(var tag in item.Tags)
					AddTag(tag);
		}

		/// <summary>
		/// Only Add and Remove change Content; other actions change nothing here but still schedule
		/// the delayed refresh. The refresh is requested after the lock is released.
		/// </summary>
		private void OnCatalogChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			lock(_lock)
			{
				var action = e.Action;
				if(action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
				{
					if(e.NewItems != null && e.NewItems.Count > 0)
						foreach(var item in e.NewItems)
							AddItem((CatalogItem)item, out _);
				}
				else if(action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
				{
					if(e.OldItems != null && e.OldItems.Count > 0)
						foreach(var item in e.OldItems)
						{
							// Removed catalog entries are matched against each wrapper's Item with
							// Equals.
							var match = Content.FirstOrDefault(i => i.Item.Equals(item));
							if(match is not null)
								Content.Remove(match);
						}
				}
			}

			Refresh(_catalogLoadingRefreshDelay);
		}

		/// <summary>
		/// Filter for SelectableContentView. An item must carry at least one hidden tag when any
		/// exist, and when MaxItemWeight is positive its weight must equal it. With weights 2.1,
		/// 2.1 and 1.0, only the two 2.1 items stay; with every weight at 0, every item passes.
		/// Tags of the items that pass go into FilteredContentTags, which IsTagSelectable reads.
		/// </summary>
		protected internal bool IsItemEligible(VM_ExtendedCatalogItem item)
		{
			bool eligible = true;

			if(HiddenTags.Count > 0)
				eligible = HiddenTags.Any(item.Tags.Contains);

			if(!eligible)
				return false;

			if(MaxItemWeight > 0)
				eligible = Math.Abs(item.SortingWeight - MaxItemWeight) < double.Epsilon;

			if(!eligible)
				return false;

			foreach(var tag in item.Tags)
				FilteredContentTags.Add(tag);

			return true;
		}

		/// <summary>
		/// The maximum is reset before the parallel pass so SortItem can raise it again from zero.
		/// </summary>
		private void SortContent()
		{
			MaxItemWeight = 0d;
			Parallel.ForEach(Content, SortItem);
		}

		/// <summary>
		/// Weight is 1 per matching hidden tag and per matching selected tag, 0.1 per unmatched
		/// search token found in the title (spaces removed, case ignored), 0.1 per token found in
		/// the provider or, with no provider, in any extension property name or value, and 0.05 per
		/// enabled property filter the item passes. One selected tag plus one of two tokens in the
		/// title gives 1.1. Items with no hidden tag get 0 and stop early.
		/// </summary>
		private void SortItem(VM_ExtendedCatalogItem item)
		{
			double weight = 0;

			int hiddenTagMatches = 0;
			if(HiddenTags.Count > 0)
			{
				hiddenTagMatches = HiddenTags.Count(item.Tags.Contains);
				if(hiddenTagMatches == 0)
				{
					item.SortingWeight = 0;
					return;
				}
			}
			int selectedTagMatches = SelectedTags.Count(item.Tags.Contains);
			double tokenMatches = Search.UnmatchedTokens.Count(t => StringHelpers.Contains(item.Title.Replace(" ", ""), t, StringComparison.InvariantCultureIgnoreCase)) * 0.1;
			double providerTokenMatches = Search.UnmatchedTokens.Count(t => item.Provider is not null
				? StringHelpers.Contains(item.Provider.Replace(" ", ""), t, StringComparison.InvariantCultureIgnoreCase)
				: item.Properties.ExtensionProperties.Any(prop => StringHelpers.Contains(prop.Key.Name, t, StringComparison.InvariantCultureIgnoreCase)
				                                                  || StringHelpers.Contains(prop.Value.ToString().Replace(" ", ""), t, StringComparison.InvariantCultureIgnoreCase))) * 0.1;

			// Enabled is nullable; null counts as disabled.
			var relevantFilters = PropertyFiltersView.OfType<VM_CatalogItemPropertyBase>().Where(f => f.Enabled.GetValueOrDefault()).ToList();

			weight += hiddenTagMatches + selectedTagMatches + tokenMatches + providerTokenMatches;

			if(relevantFilters.Count > 0)
				weight += relevantFilters.Count(
					f => f.IsItemEligible(item))
				        * 0.05;

			item.SortingWeight = weight;

			// Parallel.ForEach runs this on several threads, so the read and the write of the
			// maximum happen under _lock.
			lock(_lock)
				if(weight > MaxItemWeight)
					MaxItemWeight = weight;
		}

		public void SetSelection(CatalogItem item, ICataloguable instance = null, bool validate = true) => SetSelection(item.Id, instance, validate);

		/// <summary>
		/// If the id is not found, Selected stays as it was, but SelectedInstance is still replaced
		/// and the previous one disposed. A supplied instance raises ItemSelected at once with no
		/// retrieval; otherwise, with validate on, this blocks until ValidateSelectionAsync
		/// finishes.
		/// </summary>
		public void SetSelection(string itemId, ICataloguable instance = null, bool validate = true)
		{
			if(TryFindItem(itemId, out var match))
				Selected = match;

			SelectedInstance = instance;

			if(SelectedInstance is not null)
			{
				ItemSelected?.Invoke(this, new(Selected, SelectedTags.Select(t => t.Title).ToArray(), null));
				return;
			}

			if(validate)
				AsyncHelpers.RunSync(() => ValidateSelectionAsync(null, validate));
		}

		/// <summary>
		/// Retrieves by the id of the current Selected, so Selected must be set before this runs.
		/// </summary>
		private async Task<ICataloguable> CreateInstanceAsync(CancellationToken cancel)
		{
			ICataloguable result = await Catalog.RetrieveAsync(Selected.CatalogItem.Id, cancel).ConfigureAwait(false);
			return result;
		}

		/// <summary>
		/// Selected is captured at the start, so the completion event reports the item that was
		/// validated even if the selection changes meanwhile. Any earlier creation is cancelled and
		/// its token source disposed before a new source is made.
		/// </summary>
		private async Task ValidateSelectionAsync(IShell shell, bool notifyCompletion = true)
		{
			Exception exception = null;
			var selected = Selected;
			try
			{
				UIClient.RunOnMainThread(() => { IsInstanceCreationInProgress = true; });
				InstanceCreationCancellationTokenSource?.Cancel();
				InstanceCreationCancellationTokenSource?.Dispose();
				InstanceCreationCancellationTokenSource = new();
				CancellationToken cancel = InstanceCreationCancellationTokenSource.Token;
				cancel.Register(() => UIClient.RunOnMainThread(() => { OnPropertyChanged(nameof(CancellationMessage)); }));
				SelectedInstance = await CreateInstanceAsync(InstanceCreationCancellationTokenSource.Token).ConfigureAwait(false);
			}
			catch(Exception e)
			{
				exception = e;
				if(InstanceCreationCancellationTokenSource.IsCancellationRequested)
				{
					if(SelectedInstance is not null)
						DisposeInstance(SelectedInstance);
					SelectedInstance = null;
				}
			}
			finally
			{
				UIClient.RunOnMainThread(() => { IsInstanceCreationInProgress = false; });

				if(exception is not null)
				{
					// A JsonSerializationException that SerializationHelpers can parse gives a
					// message naming the type and its provider; any other failure uses the
					// exception's own message.
					var ex = exception as JsonSerializationException;
					string message;
					if(ex is not null && SerializationHelpers.TryParse(ex, out string type, out string providerName))
						message = $"The type {type} cannot be deserialized.\nPlease ensure {providerName} is installed.";
					else
						message = exception.Message;

					UIClient.Notify(new AlertNotification(new Alert(AlertTopics.System, AlertLevel.Error, "Instantiation failed.", $"The creation of the selected item ({Selected.CatalogItem.Identity.Alias}) failed.", new Exception(message, exception))), null, shell, false);
				}
				else if(notifyCompletion && selected is not null)
					UIClient.RunOnMainThread(() =>
					{
						ItemSelected?.Invoke(this, new(selected, SelectedTags.Select(t => t.Title).ToArray(), exception));
					});
			}
		}

		/// <summary>
		/// Overrides that skip the base call leave the replaced instance undisposed.
		/// </summary>
		protected virtual void OnSelectedInstanceChanged(ICataloguable oldInstance)
		{
			if(oldInstance is not null)
				DisposeInstance(oldInstance);
		}

		/// <summary>
		/// InitializeTags must run before the search bar is built, because the bar takes Tags and
		/// SelectedTags. The static network event keeps a reference to this instance until Dispose
		/// removes the handler.
		/// </summary>
		protected VM_Catalog(ICatalog catalog)
		{
			System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
			System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;

			InitializeTags();
			_search = new VM_SearchBar<VM_Tag>(Tags, SelectedTags);

			if(Search is not null)
				Search.UnmatchedTokens.CollectionChanged -= OnUnmatchedTokenCollectionChanged;
			Search.UnmatchedTokens.CollectionChanged += OnUnmatchedTokenCollectionChanged;
			InitializeContent(catalog);

			Refresh();
		}

		/// <summary>
		/// The first read starts a ping without waiting and reports true until a result arrives;
		/// PingRepositoryAsync then raises the change.
		/// </summary>
		public bool IsOnlineRepositoryAccessible
		{
			get
			{
				if(_isOnlineRepositoryAccessible is null)
					PingRepositoryAsync();
				return _isOnlineRepositoryAccessible ?? true;
			}
		}

		public bool IsDetectingNewItems
		{
			get => _isDetectingNewItems;
			private set
			{
				if(_isDetectingNewItems == value)
					return;
				_isDetectingNewItems = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// async void, so failures from UpdateAsync are caught here and shown as a warning, because
		/// no caller could observe them.
		/// </summary>
		public async void OnNavigatedTo(NavigationContext navigationContext)
		{
			try
			{
				await Catalog.UpdateAsync(false).ConfigureAwait(false);
			}
			catch(Exception ex)
			{
				UIClient.Notify(new AlertNotification(new Alert(AlertTopics.System, AlertLevel.Warning, "Catalog failed to update properly.", "An error occured while updating the catalog content.", ex)));
			}
		}

		/// <summary>
		/// Returning true makes navigation reuse this instance for every request.
		/// </summary>
		public bool IsNavigationTarget(NavigationContext navigationContext) => true;

		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
		}

		/// <summary>
		/// Guarded by IsBeingDisposed so a second call does nothing. It detaches the catalog and
		/// network handlers so the instance is no longer referenced by them, drops filters and
		/// collection handlers, and disposes the current instance and the deferred refresh.
		/// DoRefresh checks the same flag, so a refresh still queued does nothing.
		/// </summary>
		public override void Dispose()
		{
			if(IsBeingDisposed)
				return;

			Catalog.ItemsChanged -= OnCatalogChanged;

			System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;

			IsBeingDisposed = true;

			ClearFilters();

			SelectedTags.CollectionChanged -= OnTagSelectionChanged;
			HiddenTags.CollectionChanged -= OnTagSelectionChanged;
			if(Search is not null)
				Search.UnmatchedTokens.CollectionChanged -= OnUnmatchedTokenCollectionChanged;

			if(SelectedInstance is not null)
				DisposeInstance(SelectedInstance);

			_deferredRefresh?.Dispose();

			base.Dispose();
		}

		/// <summary>
		/// Accepts a CatalogItem, an id string or a Guid converted with ToString; each one
		/// validates and so blocks until the instance is created. Other values change nothing, but
		/// PropertyChanged is still raised.
		/// </summary>
		public override object EditedObject
		{
			get => SelectedInstance;
			set
			{
				switch(value)
				{
				case CatalogItem catalogItem:
					SetSelection(catalogItem);
					break;
				case string s:
					SetSelection(s);
					break;
				case Guid g:
					SetSelection(g.ToString());
					break;
				}

				OnPropertyChanged();
			}
		}

		/// <summary>
		/// The selectable tag view shows visible tags from displayed items that are not yet
		/// selected, sorted by weight descending and then by title. The selected tag view shows
		/// only visible tags.
		/// </summary>
		private void InitializeTags()
		{
			Tags = [ ];
			BindingOperations.EnableCollectionSynchronization(Tags, _taglock);

			_selectableTagsViewSource = new CollectionViewSource {Source = Tags};
			using(SelectableTagsView.DeferRefresh())
			{
				SelectableTagsView.Filter = tag => IsTagSelectable((VM_Tag) tag);
				SelectableTagsView.SortDescriptions.Add(new(nameof(VM_Tag.SortingWeight), ListSortDirection.Descending));
				SelectableTagsView.SortDescriptions.Add(new(nameof(VM_Tag.Title), ListSortDirection.Ascending));
			}

			HiddenTags.CollectionChanged -= OnTagSelectionChanged;
			HiddenTags.CollectionChanged += OnTagSelectionChanged;
			SelectedTags.CollectionChanged -= OnTagSelectionChanged;
			SelectedTags.CollectionChanged += OnTagSelectionChanged;

			_selectedTagsViewSource = new CollectionViewSource {Source = SelectedTags};
			SelectedTagsView.Filter = tag => IsSelectedTagVisible((VM_Tag) tag);

			// GetDefaultView returns the collection's shared default view, so any other binding to
			// PropertyFilters sees the same view.
			PropertyFiltersView = CollectionViewSource.GetDefaultView(PropertyFilters);

			SelectTagCommand = new DelegateCommand<VM_Tag>(SelectTag);
			DeselectTagCommand = new DelegateCommand<VM_Tag>(DeselectTag);
		}

		private ObservableCollection<VM_Tag> Tags
		{
			get => _tags;
			set
			{
				if(Equals(_tags, value))
					return;
				_tags = value;
				OnPropertyChanged();
			}
		}

		public ICollectionView SelectableTagsView => _selectableTagsViewSource?.View;

		public ICollectionView SelectedTagsView => _selectedTagsViewSource?.View;

		public ICommand SelectTagCommand
		{
			get => _selectCommand;
			private set
			{
				if(Equals(_selectCommand, value))
					return;
				_selectCommand = value;
				OnPropertyChanged();
			}
		}

		public ICommand DeselectTagCommand
		{
			get => _deselectTagCommand;
			private set
			{
				if(Equals(_deselectTagCommand, value))
					return;
				_deselectTagCommand = value;
				OnPropertyChanged();
			}
		}

		public ICollectionView PropertyFiltersView
		{
			get => _propertyFiltersView;
			private set
			{
				if(Equals(_propertyFiltersView, value))
					return;
				_propertyFiltersView = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(HasPropertyFilters));
			}
		}

		public bool HasPropertyFilters => ((CollectionView) PropertyFiltersView).Count > 0;

		/// <summary>
		/// Static, so one lock serializes tag access across all catalog instances; Monitor is
		/// reentrant, so the nested lock in SelectTag on the same thread does not block.
		/// </summary>
		private static readonly object _taglock = new();

		private void AddTag(Tag tag)
		{
			lock(_taglock)
			{
				if(tag is null || Tags.Any(t => t.Equals(tag)))
					return;

				Tags.Add(new(tag));
			}
		}

		/// <summary>
		/// An empty FilteredContentTags means no tag is offered, and tags that are not visible are
		/// never offered.
		/// </summary>
		private bool IsTagSelectable(VM_Tag tag)
		{
			if(FilteredContentTags.Count == 0 || !tag.IsVisible)
				return false;

			return FilteredContentTags.Contains(tag) && !SelectedTags.Contains(tag);
		}

		/// <summary>
		/// Each tag's weight counts the hidden and selected tags among its parents. A tag whose
		/// parents A and B are selected and hidden respectively gets 2, so children of chosen tags
		/// rise to the top of the selectable view.
		/// </summary>
		private void SortTags()
		{
			lock(_taglock)
			{
				foreach(var t in Tags)
				{
					int weight = 0;

					weight += HiddenTags.Count(p => t.Tag.Parents?.Contains(p.Tag) == true);
					weight += SelectedTags.Count(p => t.Tag.Parents?.Contains(p.Tag) == true);
					t.SortingWeight = weight;
				}
			}
		}

		private static bool IsSelectedTagVisible(VM_Tag tag) => tag.IsVisible;

		/// <summary>
		/// Already selected tags are ignored; otherwise the tag is added as a match in the search
		/// bar rather than written to SelectedTags here.
		/// </summary>
		private void SelectTag(VM_Tag tag)
		{
			if(SelectedTags?.FirstOrDefault(t => t.Equals(tag)) is not null)
				return;

			Search.AddMatch(tag.Title, tag);
		}

		/// <summary>
		/// Strict mode needs an exact match. Otherwise a tag matches when it equals the query, or
		/// when tolerance is at least 1 and its title contains the query ignoring case and is at
		/// most tolerance characters longer. With "wood" and tolerance 3, "Woods" matches (1
		/// longer) and "Hardwood" does not (4 longer). Matches are sorted into SelectedTags or
		/// HiddenTags by their visibility before this call sets it to !hide.
		/// </summary>
		public List<Tag> SelectTag(string tag, bool strict = false, int tolerance = 3, bool hide = false)
		{
			var assignedTags = new List<Tag>();
			lock(_taglock)
			{
				bool found = false;

				if(strict)
				{
					var match = Tags.FirstOrDefault(t => t.Equals(tag));

					if(match is not null)
					{
						if(match.IsVisible)
						{
							if(!SelectedTags.Any(t => t.Equals(match)))
								SelectedTags.Add(match);
						}
						else if(!HiddenTags.Any(t => t.Equals(match)))
							HiddenTags.Add(match);

						match.IsVisible = !hide;
						assignedTags.Add(match.Tag);
						found = true;
					}
				}
				else
				{
					var simpleTag = tag.ToLowerInvariant();
					List<VM_Tag> t;
					lock(_taglock)
						t = Tags.ToList();
					foreach(var possibleMatch in t)
						if(possibleMatch.Tag.Equals(tag)
						   || (tolerance >= 1 && possibleMatch.Title.Length - simpleTag.Length <= tolerance && possibleMatch.Title.ToLowerInvariant().Contains(simpleTag)))
						{
							if(possibleMatch.IsVisible)
							{
								if(!SelectedTags.Any(p => p.Equals(possibleMatch)))
									SelectedTags.Add(possibleMatch);
							}
							else if(!HiddenTags.Any(p => p.Equals(possibleMatch)))
								HiddenTags.Add(possibleMatch);

							assignedTags.Add(possibleMatch.Tag);
							possibleMatch.IsVisible = !hide;
							found = true;
						}
				}

				// A visible selection that matched something is appended to the search input with
				// a trailing separator unless the input already contains it; input "a" and tag "b"
				// give "a", separator, "b", separator.
				if(!hide && found)
				{
					if(string.IsNullOrEmpty(Search.Input) || !Search.Input.Contains(tag))
					{
						Search.Input = (Search.Input is not null
							? string.Join($"{Search.Separator}", Search.Input, tag)
							: tag) + Search.Separator;
					}
				}
			}
			return assignedTags;
		}

		private void DeselectTag(VM_Tag tag)
		{
			Search.RemoveMatch(tag);
		}

		/// <summary>
		/// Both handlers move to the UI thread because the rebuild refreshes views bound there.
		/// </summary>
		private void OnUnmatchedTokenCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => UIClient.RunOnMainThread(RefreshFilteringAfterTagSelectionChange);

		private void OnTagSelectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => UIClient.RunOnMainThread(RefreshFilteringAfterTagSelectionChange);

		/// <summary>
		/// Filters are copied and cleared before the refresh so UpdateFilters rebuilds them from
		/// the new result set; any rebuilt filter equal to an old one then merges the old state,
		/// keeping user settings.
		/// </summary>
		public void RefreshFilteringAfterTagSelectionChange()
		{
			var filters = PropertyFilters.ToList();
			ClearFilters();
			FilteredContentTags.Clear();
			Refresh();
			foreach(var filter in PropertyFilters)
			{
				var target = filters.FirstOrDefault(f => Equals(filter, f));
				if(target is not null)
					filter.Merge(target);
			}
		}

		/// <summary>
		/// Set while UpdateFilters adds options, so OnFilterValueChanged ignores those changes
		/// instead of starting nested refreshes.
		/// </summary>
		private bool _isUpdatingFilters;

		private void UpdateFilters()
		{
			try
			{
				_isUpdatingFilters = true;
				// Only items near the top weight count: the threshold is floor(MaxItemWeight) plus
				// 0.1 per unmatched token. With a maximum of 2.15 and one token, the threshold is
				// 2.1, so 2.15 and 2.1 are kept and 2.05 is dropped.
				var items = Content.ToList().Where(c => c.SortingWeight >= Math.Floor(MaxItemWeight) + (Search.UnmatchedTokens.ToList().Count * 0.1)).ToList();
				// Counts, per filter alias, how many considered items have that property. A filter
				// whose Enabled is still null becomes enabled only when every considered item has
				// the property; with no considered items, 0 equals 0 and such a filter is enabled.
				Dictionary<string, int> weights = new();
				foreach(var filter in PropertyFilters)
					weights[filter.Alias] = 0;
				foreach(var item in items)
				{
					if(!item.Properties.IsExtended)
						continue;

					foreach(var property in item.Properties.ExtensionProperties)
					{
						// A filter is matched by its own Equals against the property name.
						VM_CatalogItemPropertyBase match = PropertyFilters.FirstOrDefault(p => Equals(p, property.Key.Name));
						if(match is not null)
						{
							match.AddOption(property.Value);
							weights[match.Alias]++;
						}
						else
						{
							// Unitized values get a measurement range filter; any other value gets
							// an option list.
							match = property.Value switch
							{
								IUnitizedValue val => new VM_CatalogItemMeasurementRange(property.Key.Name, val),
								_ => new VM_CatalogItemOptionEnumerator(property.Key.Name, property.Value)
							};

							PropertyFilters.Add(match);
							match.ValueChanged -= OnFilterValueChanged;
							match.ValueChanged += OnFilterValueChanged;

							weights[match.Alias] = 1;
						}
					}
				}
				foreach(var filter in PropertyFilters)
					if(filter.Enabled is null)
						filter.Enabled = weights[filter.Alias] == items.Count;
			}
			finally
			{
				_isUpdatingFilters = false;
			}
		}

		/// <summary>
		/// A user edit clears the tag cache and refreshes at once, with no delay.
		/// </summary>
		private void OnFilterValueChanged(object sender, EventArgs e)
		{
			if(_isUpdatingFilters)
				return;

			FilteredContentTags.Clear();
			Refresh();
		}

		/// <summary>
		/// Handlers are removed before clearing so discarded filters can no longer trigger
		/// refreshes.
		/// </summary>
		private void ClearFilters()
		{
			foreach(var filter in PropertyFilters)
				filter.ValueChanged -= OnFilterValueChanged;

			PropertyFilters.Clear();
		}

		private void OnNetworkAvailabilityChanged(object sender, System.Net.NetworkInformation.NetworkAvailabilityEventArgs e)
		{
			PingRepositoryAsync();
		}

		/// <summary>
		/// ConfigureAwait(false) means the result may be stored and the change raised on a
		/// thread-pool thread. A null field means no ping has finished yet.
		/// </summary>
		private async void PingRepositoryAsync()
		{
			_isOnlineRepositoryAccessible = await NetworkHelpers.TryPingAsync().ConfigureAwait(false);
			OnPropertyChanged(nameof(IsOnlineRepositoryAccessible));
		}

		/// <summary>
		/// IsDetectingNewItems is set at once and cleared in DoRefresh. The delayed path lazily
		/// creates one DeferredAction and reuses it for every later delayed request.
		/// </summary>
		private void Refresh(TimeSpan? delay = null)
		{
			IsDetectingNewItems = true;
			if(delay.HasValue)
			{
				_deferredRefresh ??= AsyncHelpers.DeferredAction.Create(ForceRefresh);
				_deferredRefresh.Defer(delay.Value);
			}
			else
				ForceRefresh();
		}

		/// <summary>
		/// A request that arrives while a refresh is running is dropped, not queued; DoRefresh
		/// clears the flag when it ends.
		/// </summary>
		private void ForceRefresh()
		{
			if(_isRefreshing)
				return;

			_isRefreshing = true;
			UIClient.RunOnMainThread(DoRefresh);
		}

		/// <summary>
		/// Order matters: weights are computed first, the content view refresh then runs
		/// IsItemEligible to refill FilteredContentTags, the tag view reads that set, and
		/// UpdateFilters uses the same weights. Errors are only written to debug output.
		/// </summary>
		private void DoRefresh()
		{
			try
			{
				if(IsBeingDisposed)
					return;

				if(Tags.Count > 0)
					SortTags();
				if(Content.Count > 0)
					SortContent();

				SelectableContentView.Refresh();
				SelectableTagsView.Refresh();

				UpdateFilters();
			}
			catch(Exception ex)
			{
				DebugHelpers.WriteLine(typeof(VM_Catalog), ex.ToString());
			}
			finally
			{
				IsDetectingNewItems = false;
				_isRefreshing = false;
			}
		}

		/// <summary>
		/// Only instances that implement IDisposable are disposed.
		/// </summary>
		public virtual void DisposeInstance(ICataloguable instance) => (instance as IDisposable)?.Dispose();

		private bool _isRefreshing;

		private ICatalog _catalog;
		private ObservableCollection<VM_ExtendedCatalogItem> _content;
		private CollectionViewSource _selectableContentViewSource;
		private VM_ExtendedCatalogItem _selected;
		/// <summary>
		/// Protected, so subclasses can write it directly, which skips disposal of the previous
		/// instance and change notification.
		/// </summary>
		protected ICataloguable _selectedInstance;
		private double _maxItemWeight;
		private ICommand _validateSelectionCommand;
		private ICommand _cancelInstanceCreationCommand;
		private bool _isInstanceCreationInProgress;
		private CancellationTokenSource _instanceCreationCancellationTokenSource;
		private bool? _isOnlineRepositoryAccessible;
		private bool _isDetectingNewItems;
		private AsyncHelpers.DeferredAction _deferredRefresh;
		private bool IsBeingDisposed;

		private VM_SearchBar<VM_Tag> _search;
		private ObservableCollection<VM_Tag> _tags;
		private CollectionViewSource _selectableTagsViewSource, _selectedTagsViewSource;
		private ICommand _selectCommand, _deselectTagCommand;
		private ICollectionView _propertyFiltersView;
	}
}
