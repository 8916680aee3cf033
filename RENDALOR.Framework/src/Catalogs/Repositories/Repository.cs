using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using NuGet.Versioning;

namespace RENDALOR.Catalogs.Repositories
{
    /// <summary>
    /// This abstract base class merely defined common members
    /// and methods for all repository classes to guarantee a
    /// common interface across the board.
    ///
    /// It is adequate that the majority of implementations will
    /// commonly make use of such.
    /// </summary>
    [DataContract]
    public abstract class Repository<TItem> : IEquatable<IIdentifiable>, IEquatable<Identifier>, IIdentifiable,
        IEquatable<string>, IEquatable<Uri>, IEquatable<IRepository>, IDisposable, IRepository, IAlertEmitter
        where TItem : CatalogItem
    {
        [DataMember]
        public Identifier Identity { get; protected set; }

        [DataMember]
        public Uri URI { get; private set; }

        /// <summary>
        /// Evaluates the connectivity state for remote targets, reachable or not.
        /// If local, this shall always evaluate as <code>true</code>.
        /// </summary>
        public virtual bool IsConnected { get; }

        /// <summary>
        /// Target can be remote
        /// </summary>
        public bool IsRemote { get; set; }

        /// <summary>
        /// Represents whether or not the repository is up to date according to it's inherent parameters.
        /// A repository may not always have the capability to be concretely assessed on it's state. In such
        /// cases, <code>IsUpToDate</code> will always be true regardless of actual repository state.
        /// </summary>
        public bool IsUpToDate { get; protected set; }

        /// <summary>
        /// Repository access control
        /// </summary>
        public Permission Access { get; protected set; }

        /// <summary>
        /// Repository tag graph
        /// </summary>
        public ITagGraph Tags { get; internal set; }

        /// <summary>
        /// Alert(s) registered from async operations
        /// </summary>
        public AlertRegistry Alerts => _alerts ?? (_alerts = new AlertRegistry());
        private AlertRegistry _alerts;

        private bool _isBeingDisposed;

        protected Repository(string alias, string uri, Permission access = Permission.ReadAndWrite)
        {
            Identity = new Identifier(alias);
            // Alias may be empty, but a missing URI is rejected before the Uri is constructed.
            if (string.IsNullOrEmpty(uri))
                throw new ArgumentNullException(nameof(uri), "Repository creation failed: a repository must have a valid URI.");
            URI = new Uri(uri);
            // Any non-loopback, HTTP or UNC address counts as remote; only remote repositories
            // start out disconnected.
            IsRemote     =  !URI.IsLoopback || NetworkHelpers.IsHttp(URI) || URI.IsUnc;
            IsConnected  = !IsRemote;
            Access       = access;
        }

        /// <summary>
        /// Returns the generic textual representation of a repository, exhibiting
        /// locality of target, access mode, and location or URI. Additionally, if
        /// the repository has been given an alias, it shall be printed as a prefix.
        /// </summary>
        public override string ToString()
        {
            string locality = IsRemote ? "Remote" : "Local";
            string readOnly = Access == Permission.ReadOnly ? " Read Only" : string.Empty;
            string uri      = !string.IsNullOrEmpty(URI?.OriginalString) ? $"@ {Uri.UnescapeDataString(URI.OriginalString)}" : string.Empty;
            return locality + readOnly + " " + this.ToStringFromAlias("Repository") + " " + uri;
        }

        /// <summary>
        /// Checks if the given object is equal to the repository
        /// by performing an equality comparison between <see cref="URI"/> instances.
        /// </summary>
        public override bool Equals(object other)
        {
            // Dispatch order matters: a repository object is compared by URI before the
            // IIdentifiable check, which compares by Identity instead.
            if (other == this) return true;
            if (other is null) return false;
            var irepo = other as IRepository;
            if (irepo != null) return Equals(irepo);
            var @string = other as string;
            if (@string != null) return Equals(@string);
            var uri = other as Uri;
            if (uri != null) return Equals(uri);
            var identifier = other as Identifier;
            if (identifier != null) return Equals(identifier);
            var item = other as IIdentifiable;
            if (item != null) return Equals(item);
            return false;
        }

        /// <summary>
        /// Performs an equality comparison between the repository's <see cref="URI"/>
        /// and the given string representing it's URI.
        /// <para/>
        /// The string comparison is case insensitive.
        /// </summary>
        /// <param name="other">String/URI to compare to repository URI</param>
        public bool Equals(string other)
        {
            // The repository URI is unescaped before an ordinal case-insensitive comparison, so
            // the caller's string must be unescaped too; an empty string never matches.
            return URI == null ? other is null
                : !string.IsNullOrEmpty(other) && string.Equals(Uri.UnescapeDataString(URI.OriginalString), other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Performs an equality comparison between the repository's <see cref="URI"/>
        /// and the given <see cref="Uri"/> either by instance or string equality comparison.
        /// </summary>
        /// <param name="other">URI instance to compare to repository URI</param>
        public bool Equals(Uri other)
        {
            // A Uri matches on either its unescaped original text or its absolute form, which lets
            // relative spelling differences still compare equal.
            return URI != null
                ? other != null && (Equals(Uri.UnescapeDataString(other.OriginalString)) || Equals(other.AbsoluteUri))
                : other is null;
        }

        /// <summary>
        /// Performs an equality comparison between the repository's <see cref="URI"/>
        /// and that of the given <paramref name="other"/> repository's 
        /// <see cref="IRepository.URI"/> either by instance or string equality comparison.
        /// </summary>
        /// <param name="other">Repository instance to compare to repository URI</param>
        public bool Equals(IRepository other) => Equals(other?.URI);

        /// <summary>
        /// Performs an equality comparison between the repository's <see cref="URI"/>
        /// and that of the given <paramref name="other"/> item's
        /// <see cref="IIdentifiable.Identity"/> either by instance or string equality comparison.
        /// </summary>
        /// <param name="other">Identifable object instance to compare to repository URI</param>
        public bool Equals(IIdentifiable other) => Equals(other?.Identity);

        /// <summary>
        /// Performs an equality comparison between the repository's <see cref="URI"/>
        /// and that of the given <paramref name="other"/> identifier's
        /// <see cref="Identifier.Value"/> either by instance or string equality comparison.
        /// </summary>
        /// <param name="other">Identifier instance to compare to repository URI</param>
        public bool Equals(Identifier other) => Identity?.Equals(other) ?? false;

        public void Dispose()
        {
            // The flag guards against Dispose being re-entered from an override during the same
            // call; it is reset afterwards, so a later Dispose runs again.
            if (_isBeingDisposed)
                return;
            try
            {
                _isBeingDisposed = true;
                Dispose(true);
            }
            finally
            {
                _isBeingDisposed = false;
            }
        }

        protected virtual void Dispose(bool disposeManagedResources)
        {
            // Dropping subscribers keeps handlers from being kept alive by, or notified from, a
            // disposed repository.
            ItemsChanged = null;
        }

        /// <summary>
        /// Occurs after an item has been added or removed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler ItemsChanged;

        /// <summary>
        /// This is a live view of the concurrent cache; enumerating it while items are added or
        /// removed does not throw.
        /// </summary>
        public IEnumerable<CatalogItem> Items => ItemCache.Values;
        
        protected ConcurrentDictionary<string, CatalogItem> ItemCache { get; } = new ConcurrentDictionary<string, CatalogItem>();

        public bool TryGetCachedItem(string id, out CatalogItem existing)
            => ItemCache.TryGetValue(id, out existing) && existing != null;

        public bool TryGetCachedItem(string id, VersionRange versionRange, out CatalogItem existing)
            => TryGetCachedItem(id, out existing) && (versionRange == null || versionRange.Satisfies(existing.Version));

        void IRepository.Add(IEnumerable<CatalogItem> items)
            => AddOrUpdate(items?.OfType<TItem>());

        protected virtual void AddOrUpdate(IEnumerable<TItem> items,
            IDictionary<string, CatalogItem> cache = null)
        {
            if (items == null)
                return;
            // Each item goes through Add with override enabled, so duplicates within the batch are
            // merged in order.
            foreach (TItem item in items)
                Add(item, cache: cache);
        }

        void IRepository.Add(CatalogItem item)
            => Add(item, cache: null);

        public virtual void Add(CatalogItem item, bool @override = true, IDictionary<string, CatalogItem> cache = null)
        {
            if (item == null)
                return;
            // Ids are lower-cased so cache lookups are case insensitive; Remove applies the same
            // rule, so both must change together.
            string id = item.Id.ToLowerInvariant();
            // Tags are only resolved from titles when the item has no tags yet; an item that
            // already carries tags keeps them unchanged.
            if (!(item.Tags?.Count > 0) && item.TagTitles?.Count > 0)
            {
                // Without a tag graph each title becomes a standalone tag; with one, known titles
                // reuse the graph's tag and unknown titles are handed to the graph in one AddTags
                // call.
                if (Tags == null)
                    item.Tags = new List<Tag>(item.TagTitles.Select(t => new Tag(null, t)));
                else
                {
                    var titles = new List<string>(item.TagTitles.Count);
                    var tags = new List<Tag>(titles.Capacity);
                    foreach (string title in item.TagTitles)
                    {
                        Tag tag = Tags.Tags?.FirstOrDefault(t => t.Equals(title));
                        if (tag != null)
                            tags.Add(tag);
                        else
                            titles.Add(title);
                    }

                    List<Tag> categorizedTags = Tags.AddTags(titles);
                    if (categorizedTags != null)
                        tags.AddRange(categorizedTags);
                
                    item.Tags = tags;
                }
            }
            CatalogItem existing = null;
            // When a caller-supplied cache already holds the id, its entry wins over ItemCache and
            // is written back into ItemCache after merging, so a batch can collect merged items
            // before they are published.
            bool add = cache != null && cache.TryGetValue(id, out existing);
            // An entry stored with a null value in ItemCache counts as absent and is overwritten
            // rather than merged.
            if (add || ItemCache.TryGetValue(id, out existing) && existing != null)
            {
                // With @override false a duplicate id is ignored entirely: no merge, no repository
                // assignment and no ItemsChanged event.
                if (!@override)
                    return;
                existing.Merge(item);
                // From here on the surviving instance is the existing one, so the event and the
                // Repository back-reference point at the merged item, not the argument.
                item = existing;
                if (add)
                    ItemCache[id] = item;
            }
            else
                ItemCache[id] = item;
            item.Repository = this;
            // The event carries the cached item as is, whatever its CatalogItem subtype.
            ItemsChanged?.Invoke(Items, new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Add, item));
        }

        void IRepository.Remove(IEnumerable<CatalogItem> items)
            => Remove(items?.OfType<TItem>());

        public virtual void Remove(IEnumerable<CatalogItem> items)
        {
            if (items == null)
                return;
            // A snapshot of the values lets Clear remove entries from the cache it is enumerating.
            foreach (// <-- ToList allows us to safely remove items in async operations
                CatalogItem item in items.ToList())
                Remove(item);
        }

        void IRepository.Remove(CatalogItem item)
            => Remove(item as TItem);

        public virtual void Remove(CatalogItem item)
        {
            if (item == null)
                return;
            string id = item.Id.ToLowerInvariant();
            // Removing an absent id is not an error; the Remove event is still raised for it.
            ItemCache.TryRemove(id, out var _);
            ItemsChanged?.Invoke(Items, new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Remove, item));
        }

        public virtual void Clear()
            => Remove(ItemCache.Values);

        protected Version GetNextVersion(CatalogItem item, Version currentVersion)
        {
            if (item == null)
                return null;
            DateTime now = DateTime.UtcNow;
            int patch    = 1;
            // Minor encodes the UTC date as two-digit year times 1000 plus day of year, e.g. 1
            // February 2024 gives 24 * 1000 + 32 = 24032.
            int minor    = now.Year % 100 * 1000 + now.DayOfYear;
            int major    = 0;
            IEnumerable<string> labels = null;

            if (currentVersion != null)
            {
                major = currentVersion.Major;
                // Patch counts stores within the same UTC day: a current version of 3.24032.4
                // stored again that day yields 3.24032.5, on any other day patch restarts at 1.
                if (currentVersion.Minor == minor)
                    patch = currentVersion.Patch + 1;
            }
            if (item.Version != null)
            {
                // The item's own major and minor act as floors, so the result never goes below
                // what the item already declares; its patch is not considered.
                if (item.Version.Major > major)
                    major = item.Version.Major;
                if (item.Version.Minor > minor)
                    minor = item.Version.Minor;
                // Prerelease labels are carried over from the item, never from the current
                // version.
                if (item.Version.IsPrerelease)
                    labels = item.Version.ReleaseLabels;
            }
            return labels != null ? new Version(major, minor, patch, labels) : new Version(major, minor, patch);
        }

        protected virtual T Deserialize<T>(string path)
            where T : ICataloguable
        {
            return SerializationHelpers.DeserializeCompressedJson<T>(path, null);
        }

        public virtual async Task<bool> StoreAsync(CatalogItem item, ICataloguable payload,
            bool overwrite = false, bool incrementVersion = true,
            CancellationToken? cancel = default)
        {
            // The payload is staged in a fresh temporary folder, and every file written there is
            // passed to the abstract StoreAsync overload.
            string payloadPath = RENDALOR_InstallationPaths.GetUniqueTemporaryDirectory();
            try
            {
                Directory.CreateDirectory(payloadPath);
                // The short-circuit skips the upload when serialization reports failure, and the
                // result is then false.
                return Serialize(payloadPath, item, payload)
                    && await StoreAsync(item, Directory.EnumerateFiles(payloadPath, "*", SearchOption.AllDirectories),
                        overwrite, incrementVersion, cancel)
                            .ConfigureAwait(false);
            }
            finally
            {
                // The temporary folder is removed whether storing succeeded, failed or threw; a
                // failing delete is swallowed so it cannot mask the store's own outcome.
                try { Directory.Delete(payloadPath, recursive: true); }
                catch (Exception) { /*  Target path may not have been created if an exception
                                            occurred prior to it's creation. */   }
            }
        }

        protected virtual bool Serialize(string path, CatalogItem item, ICataloguable payload = default)
        {
            if (payload != null)
                return SerializationHelpers.SerializeCatalogItem(path, item, payload);
            // Without a payload the item is serialized at the repository's own location instead of
            // the supplied path.
            return SerializationHelpers.SerializeCatalogItem(Uri.UnescapeDataString(URI.OriginalString), item);
        }

        public abstract bool IsUserRepository { get; }

        /// <summary>
        /// Ensures the system has the requested access rights to talk to
        /// a remote repository, such as confirming credentials in a user
        /// prompt. Overridden by classes for which there are rights to be had.
        /// </summary>
        /// <returns>True if access is granted</returns>
        public abstract Task<bool> EnsureAccessAsync();

        public abstract Task<CatalogItem> FindAsync(string id, VersionRange versionRange = null, CancellationToken? cancel = default);

        public abstract Task<bool> ContainsAsync(string id, CancellationToken? cancel = default);

        public abstract Task UpdateAsync(CancellationToken? cancel = default);

        public abstract Task<ICataloguable> LoadAsync(string id, CancellationToken? cancel = default);

        public abstract Task<bool> StoreAsync(CatalogItem item, IEnumerable<string> payloadFiles,
            bool overwrite = false, bool incrementVersion = true, CancellationToken? cancel = default);
    }
}
