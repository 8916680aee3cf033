using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections.Specialized;

using NuGet.Versioning;

using RENDALOR.Alerts;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Catalogs.Items.Attributes.Tags;

namespace RENDALOR.Catalogs {

    /// <summary>
    /// This is a generalized catalogue designed to contain items and manage their retrants from various sources, or repositories.
    /// <br/>
    /// The catalog holds a collection of items (local cache), where each item is a placeholder for a real thing (cataloguable item).
    /// <br/>
    /// To retrieve a cataloguable item, the caller needs to locate the placeholder item in the catalog using the Id, and from the placeholder
    /// pull the cataloguable item from the backing repository.
    /// </summary>
    public abstract class Catalog<TItem, T> : IDisposable, ICatalog where TItem : CatalogItem<T> where T : ICataloguable {

        protected ConcurrentDictionary<string, TItem> ItemCache { get; } = new ConcurrentDictionary<string, TItem>();
        private ConcurrentDictionary<string, SortedList<Version, TItem>> VersionedItems { get; } = new ConcurrentDictionary<string, SortedList<Version, TItem>>();
        protected ConcurrentDictionary<string, CatalogRepository<TItem, T>> RepositoryCache { get; } = new ConcurrentDictionary<string, CatalogRepository<TItem, T>>();

        protected Catalog(IEnumerable<IRepository> repositories) {
            if (repositories != null) {
                foreach (var repo in repositories) {
                    // Each repository's items are added as it is registered, so Tags is still null
                    // here unless a derived constructor sets it first, and no tags are collected
                    // during construction.
                    this.Add(repo);
                }
            }
        }

        public ITagGraph Tags { get; protected set; }

        private readonly IEnumerable<TItem> _noItems = Enumerable.Empty<TItem>();

        private bool _isBeingDisposed;

        public void Dispose() {

            if (_isBeingDisposed)
                return;

            try {

                // The flag is reset in the finally block, so it only guards against re-entry while
                // this call is running; a later Dispose runs the whole body again.
                _isBeingDisposed = true;

                // Unsubscribe all event subscribers in a rather unorthodox and drastic manner.
                ItemsChanged = null;
                RepositoriesChanged = null;

                // The repositories stay in RepositoryCache; only this catalog's handler is
                // detached from them.
                foreach (var repository in Repositories) {
                    repository.ItemsChanged -= OnRepositoryItemsChanged;
                }
            } finally {
                _isBeingDisposed = false;
            }
        }

        // Synchronous events are good here, because the handlers are expected to be GUI update routines.
        // Asynchronous events would be much more difficult to handle, but might be necessary to avoid UI hangs.
        // However because asynchronous method invokations can happen in any order and finish in any order,
        // the underlying catalog references can easily end up both modified and notified on in an unspecified order,
        // which may easily lead to disaster. Thus, if made asynchronous, the catalog must also ensure notification
        // events as well as early exits are properly serialized and locked, adding a layer of complexity that is
        // probably near to pointless for the sake of smoother GUI updates. Ideally, the GUI handlers are to update
        // virtualized views - such as sorted collections of items in the catalog - in a way that never blocks the
        // UI thread, and then requests the actual update on the next WPF idle event or by using a timer event with
        // some debounce logic to avoid queueing up requests too fast.
        
        public event NotifyCollectionChangedEventHandler ItemsChanged;
        
        /// <summary>
        /// Note that this enumerable is NOT thread safe. Getting an enumerator from it and serving it to various threads
        /// is a terrible idea, but there usually shouldn't be any problems going through this enumerable, however with
        /// the exception of situations where the underlying enumerated collections are of mutable size.
        /// </summary>
        public IEnumerable<TItem> Items => ItemCache?.Values;
        IEnumerable<CatalogItem> ICatalog.Items => Items;

        /// <summary>
        /// Usually only the repository backing the catalog should add new items.
        /// </summary>
        public void Add(TItem item) {

            // A null item is ignored, so callers can pass through unfiltered repository results.
            if (item == null)
                return;

            if (Tags != null)
                Tags.AddTags(item.Tags);

            // It doesn't matter if the item has a repository set or not,
            // what matters is whether the catalog has a non-null item set with the same name
            var id = item.Id.ToLowerInvariant();

            SortedList<Version, TItem> versioned;
            TItem exists;

            // Ids are keyed lower-case, so items whose ids differ only in case share one version
            // list and one cache entry.
            if (!this.VersionedItems.TryGetValue(id, out versioned)) {
                versioned = new SortedList<Version, TItem> { { item.Version, item } };
                VersionedItems[id] = versioned;
            } else {
                // Adding a version that is already present replaces it, since SortedList.Add
                // throws on a duplicate key.
                if (versioned.ContainsKey(item.Version))
                    versioned.Remove(item.Version);
                versioned.Add(item.Version, item);
            }

            // The cache entry was cloned from the first version seen, so a later, higher version
            // is merged into that clone rather than replacing it, and no ItemsChanged event is
            // raised for it.
            var newest = versioned.Values[versioned.Count - 1];
            if (ItemCache.TryGetValue(id, out exists)) {

                // Merge in the supplied item, which might for example have different icon and sparse info
                // from that over which ItemCache[id] presently has sole ownership.
                if (exists.Version < item.Version) {
                    exists.Merge(item);
                }
                return;
            }

            // The cache holds its own copy of the newest version.
            ItemCache[id] = (TItem)((InfoItem)newest).Clone();

            ItemsChanged?.Invoke(this.Items, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        /// <summary>
        /// The repository backing the catalog should remove relevant items from the catalog in chronological order,
        /// and upon removal of the last backing item the catalog should finally remove the item placeholder.
        /// </summary>
        public void Remove(TItem item) {

            if (item == null)
                return;

            // It doesn't matter if the item has a repository set or not,
            // what matters is whether the catalog has a non-null item set with the same name
            var id = item.Id.ToLowerInvariant();

            SortedList<Version, TItem> versioned;
            if (this.VersionedItems.TryGetValue(id, out versioned)) {

                if (versioned.Count >= 1) {

                    var newest = versioned.Values[versioned.Count - 1];
                    TItem exists;
                    if (ItemCache.TryGetValue(id, out exists) && exists.Version < item.Version) {
                        // This assignment happens before the version is taken out of the list, so
                        // it stores the newest version that includes the removed item, and the
                        // entry is set again below.
                        ItemCache[id] = newest;
                    }

                    versioned.Remove(item.Version);
                }

                // The placeholder and the version list are dropped only when no versions remain;
                // otherwise the placeholder is refreshed from the newest remaining version.
                if (versioned.Count > 0) {
                    ItemCache[id] = (TItem)((InfoItem)versioned.Values[versioned.Count - 1]).Clone();
                } else {
                    ItemCache.TryRemove(id, out TItem _);

                    VersionedItems.TryRemove(id, out SortedList<Version, TItem> _);
                }
            }

            // Raised even when the id was not known to the catalog, so listeners can receive
            // Remove for an item they never saw added.
            ItemsChanged?.Invoke(Items, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
        }

        protected bool Contains(string id) => TryGetCachedItem(id, out var  _);

        protected bool TryGetCachedItem(string id, out TItem item) {
            
            item = null;

            // Null or empty ids are reported as not cached instead of throwing.
            if (!string.IsNullOrEmpty(id)) {
                return ItemCache.TryGetValue(id.ToLowerInvariant(), out item);
            }

            return false;
        }

        public async Task<CatalogItem> FindAsync(string id, VersionRange versionRange = null, CancellationToken? cancel = null) {

            TItem exactMatch;

            // note new item should be added to cache and backing repository manually, this method does not create items automatically
            if (TryGetCachedItem(id, out exactMatch))
                return exactMatch;

            var items = new List<CatalogItem>();
            // Repositories are queried one after another, and every repository is asked even once
            // a match is found.
            foreach (var repository in this.Repositories) {
                var item = await repository.FindAsync(id, versionRange, cancel).ConfigureAwait(false);
                if (item != null)
                    items.Add(item);
            }

            if (items.Count == 0)
                return null;

            // take the most recent version, this might break if the catalog consumer requests an old version. Not sure how to fix this.
            var result = items[0];
            // Picks the highest version among the matches; with equal versions the first
            // repository enumerated wins. For example, matches at 1.0.0 and 2.1.0 give 2.1.0.
            for (var i = 1; i < items.Count; i++) {
                var candidate = items[i];
                if (candidate.Version > result.Version) {
                    result = candidate;
                }
            }

            return result;
        }

        public async Task<ICataloguable> RetrieveAsync(string id, CancellationToken? cancel = null) {

            // Throws NullReferenceException for a null id, unlike TryGetCachedItem, which
            // tolerates it.
            id = id.ToLowerInvariant();

            TItem item;
            if (!TryGetCachedItem(id, out item) || item == null) {

                foreach (var repo in Repositories) {
                    var existsInRepo = await repo.ContainsAsync(id, cancel).ConfigureAwait(false);
                    if (existsInRepo) {
                        var package = await repo.LoadAsync(id, cancel).ConfigureAwait(false);
                        if (package != null)
                            return package;
                    }
                }

                return null;
            }

            // The item's own repository is tried first, and the other repositories are searched
            // only if it has none or returns nothing.
            if (item.Repository != null) {
                var package = await item.Repository.LoadAsync(id, cancel).ConfigureAwait(false);
                if (package != null)
                    return package;
            }

            foreach (var repo in Repositories) {
                cancel?.ThrowIfCancellationRequested();
                var existsInRepo = await repo.ContainsAsync(id, cancel).ConfigureAwait(false);
                if (existsInRepo) {
                    // The placeholder is pointed at this repository before loading, so it keeps
                    // this repository even if the load then returns null.
                    item.Repository = repo;
                    var package = await repo.LoadAsync(id, cancel).ConfigureAwait(false);
                    if (package != null)
                        return package;
                }
            }

            return null;
        }

        /// <summary>
        /// Note that this enumerable is NOT thread safe. Getting an enumerator from it and serving it to various threads
        /// is a terrible idea, but there usually shouldn't be any problems going through this enumerable, however with
        /// the exception of situations where the underlying enumerated collections are of mutable size.
        /// </summary>
        public event NotifyCollectionChangedEventHandler RepositoriesChanged;
        public IEnumerable<CatalogRepository<TItem, T>> Repositories => RepositoryCache?.Values;
        IEnumerable<IRepository> ICatalog.Repositories => Repositories;

        /// <summary>
        /// Repositories that are up to date are skipped unless forceUpdate is set, and the selected
        /// ones update concurrently. One failure faults the returned task, but the other updates
        /// still run.
        /// </summary>
        public virtual async Task UpdateAsync(bool forceUpdate = false, CancellationToken? cancel = null) =>
            await Task.WhenAll(Repositories.Cast<CatalogRepository<TItem, T>>()
                .Where(r => forceUpdate || !r.IsUpToDate)
                .Select(async r => {
                    await r.UpdateAsync(cancel).ConfigureAwait(false);
                })
            ).ConfigureAwait(false);

        public virtual void Add(IRepository repository) {

            if (repository is CatalogRepository<TItem, T> repo) {

                // The URI string is the repository key, so a repository without one cannot be
                // stored or removed.
                if (string.IsNullOrEmpty(repo.URI?.OriginalString))
                    throw new ArgumentNullException("repository URI");

                // Removing the handler before adding it keeps it attached once when the same
                // repository is added again.
                repo.ItemsChanged -= this.OnRepositoryItemsChanged;
                repo.ItemsChanged += this.OnRepositoryItemsChanged;
                // A repository with the same URI string replaces the earlier one in the cache, but
                // the earlier one's handler is not detached.
                this.RepositoryCache[repo.URI.OriginalString] = repo;

                // Repositories share the catalog's tag graph, which may be null.
                repo.Tags = this.Tags;

                RepositoriesChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, repo));

                foreach (var item in repo.Items.OfType<TItem>()) {
                    this.Add(item);
                }

                return;
            }

            // Only CatalogRepository<TItem, T> can be stored; any other IRepository is rejected
            // with an alert.
            throw new ArgumentInvalidAlert("Repository addition failed.", "The repository is not of the expected type.");
        }

        public virtual void Remove(CatalogRepository<TItem, T> repository) {

            if (repository == null)
                return;

            // Unsubscribe and remove all extant references to the repo
            if (this.RepositoryCache.TryRemove(repository.URI.OriginalString, out var _)) {

                repository.ItemsChanged -= this.OnRepositoryItemsChanged;

                // Remove all items sourced from the repository
                foreach (var item in repository.Items.OfType<TItem>()) {
                    // Each Remove drops only the matching version, so other versions of the
                    // same id remain in the catalog.
                    this.Remove(item);
                }

                RepositoriesChanged?.Invoke(Repositories, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, repository));
            }
        }

        private void OnRepositoryItemsChanged(object sender, NotifyCollectionChangedEventArgs collectionChangedArguments) {

            if (collectionChangedArguments == null)
                return;

            switch (collectionChangedArguments.Action) {

                case NotifyCollectionChangedAction.Add: {
                    // A null NewItems or OldItems list becomes an empty sequence, so the switch
                    // never throws on missing lists.
                    foreach (var i in collectionChangedArguments.NewItems?.OfType<TItem>() ?? this._noItems) {
                        this.Add(i);
                    }
                    return;
                }

                case NotifyCollectionChangedAction.Remove: {
                    foreach (var i in collectionChangedArguments.OldItems?.OfType<TItem>() ?? this._noItems) {
                        this.Remove(i);
                    }
                    return;
                }

                case NotifyCollectionChangedAction.Replace: {
                    // Replace is handled as removal of the old items followed by addition of the
                    // new ones, which raises separate Remove and Add events.
                    foreach (var i in collectionChangedArguments.OldItems?.OfType<TItem>() ?? this._noItems) {
                        this.Remove(i);
                    }
                    foreach (var i in collectionChangedArguments.NewItems?.OfType<TItem>() ?? this._noItems) {
                        this.Add(i);
                    }
                    return;
                }

                case NotifyCollectionChangedAction.Reset: {
                    // Reset removes the items the sender itself enumerates and then adds them
                    // again. A sender that is not an IEnumerable<TItem> is ignored.
                    var rebased = sender as IEnumerable<TItem>;
                    if (rebased == null)
                        return;

                    foreach (var i in rebased) {
                        this.Remove(i);
                    }
                    foreach (var i in rebased) {
                        this.Add(i);
                    }
                    return;
                }

                default:
                    return;
            }
        }
    }
}
