using RENDALOR.Alerts;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Resources;
using RENDALOR.Web.Content;
using NuGet.Common;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.Protocol;
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;
using QuikGraph;
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Helpers;
using NuGet.Frameworks;

using ILogger = NuGet.Common.ILogger;

namespace RENDALOR.Catalogs.Repositories
{
    /// <summary>
    /// NuGet package repository. Can be HTTP-based or an on-disk directory.
    /// </summary>
    /// <typeparam name="TItem">CatalogItem type.</typeparam>
    /// <typeparam name="T">ICataloguable type.</typeparam>
    public abstract class NuGetCatalogRepository<TItem, T> :
        CatalogRepository<TItem, T>,
        INuGetRepository
        where TItem : CatalogItem<T>, new()
        where T : ICataloguable
    {
        private bool? _isConnected;

        private bool _isSetupInProgress;

        private readonly ManualResetEventSlim _isFullyEnumerated = new ManualResetEventSlim(false);

        private PackageEnumerator<TItem> _enumerator;

        private PackageEnumeratorContinuationToken _enumerationToken;

        private NuGet.Protocol.Core.Types.PackageSearchResource _packageSearchResource;

        private NuGet.Protocol.Core.Types.DownloadResource _downloadResource;

        private PackagePusher _packagePusher;

        private NuGet.Protocol.Core.Types.MetadataResource _metadataResource;

        private NuGet.Protocol.Core.Types.PackageMetadataResource _packageMetadataResource;

        private NuGet.Protocol.Core.Types.FindPackageByIdResource _findPackageByIdResource;

        private readonly SourceCacheContext _sourceCacheContext = new SourceCacheContext();

        private bool? _includePrerelease;

        private int? _resultsPerPage;

        private bool _isUpdating;

        private int _attempt;

        private int _maxAttempts = 5;

        /// <summary>
        /// Creates an instance of <see cref="NuGetCatalogRepository{TItem,T}"/>.
        /// </summary>
        /// <param name="name">Repository name.</param>
        /// <param name="uri">Source URI for HTTP-based repositories or target directory for on-disk repositories.</param>
        /// <param name="cache">An instance of <see cref="CatalogRepositoryCache{TItem,T}"/></param>
        /// <param name="typeFilter">TypeTag filter to apply to ensure only relevant commands are included.</param>
        /// <param name="apiKey">API key for pushing packages to the online NuGet repository. Not required for consumption!</param>
        /// <param name="access">Access permission of this repository.</param>
        protected NuGetCatalogRepository(string name,
            string uri,
            CatalogRepositoryCache<TItem, T> cache,
            TypeTag typeFilter,
            string apiKey = null,
            Permission access = Permission.ReadOnly) : base(name, uri, access)
        {
            APIKey = apiKey;
            PayloadCache = cache;
            TypeFilter = typeFilter;

            // A remote repository follows network changes to recheck reachability. A local one is
            // connected only if its directory exists when it is built. Unsubscribing first keeps
            // the handler from being attached twice.
            if (IsRemote)
            {
                NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
                NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
            }

            else
                _isConnected = Directory.Exists(URI.OriginalString);
        }

        /// <summary>
        /// The NuGet logger.
        /// </summary>
        internal ILogger Logger { get; private set; }

        private CatalogRepositoryCache<TItem, T> PayloadCache { get; }

        /// <summary>
        /// The api key.
        /// </summary>
        public string APIKey { get; }

        /// <summary>
        /// Whether or not this repository can push new packages.
        /// </summary>
        protected bool CanPush => _packagePusher != null;

        /// <summary>
        /// Whether or not prerelease packages are being included.
        /// </summary>
        public bool IncludePrerelease => _enumerator?.IncludePrerelease ?? false;

        /// <inheritdoc />
        public override bool IsConnected => _isConnected.GetValueOrDefault();

        private bool IsSetupComplete { get; set; }

        /// <summary>
        /// Type filter to apply to all relevant queries.
        /// </summary>
        protected TypeTag TypeFilter { get; set; }

        /// <summary>
        /// Creates a catalog item from the metadata of a package.
        /// </summary>
        /// <param name="metadata">The package metadata.</param>
        /// <returns>The catalog item.</returns>
        protected abstract TItem CreateCatalogItemFromMetadata(IPackageSearchMetadata metadata);

        private async void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            /*
             * Do NOT check/short circuit here (e.g. if (e.IsAvailable)) because this event
             * has been consistently unreliable across OS and hardware. The only reliable way to
             * determine network availability is to check each time a connection is to be made.
             */
            await UpdateConnectionStatusAsync().ConfigureAwait(false);
        }

        private async Task UpdateConnectionStatusAsync()
        {
            // The ping uses a 1000 ms timeout and runs on every call, so each EnsureAccessAsync
            // costs a network round trip on remote repositories.
            _isConnected = await NetworkHelpers.TryPingAsync(URI.OriginalString, 1000, false).ConfigureAwait(false);

            // A successful ping on a repository that is not yet set up starts setup. It uses the
            // stored prerelease choice and a page size of 200, not SetupAsync's default of 20.
            // Setup itself calls EnsureAccessAsync, which leads back here; the _isSetupInProgress
            // flag ends that loop.
            if (_isConnected.Value && !IsSetupComplete)
                await SetupAsync(null, _includePrerelease.GetValueOrDefault(), _resultsPerPage ?? 200).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public override async Task<bool> EnsureAccessAsync()
        {
            await UpdateConnectionStatusAsync().ConfigureAwait(false);

            // A local directory counts as reachable whenever it exists, whatever the ping
            // reported.
            if (!IsRemote && Directory.Exists(URI.OriginalString))
                return true;

            return IsConnected;
        }

        /// <summary>
        /// Sets up this repository by enumerating initial results from its source.
        /// </summary>
        /// <param name="logger">NuGet logger.</param>
        /// <param name="includePreRelease">Whether or not to allow pre-release packages.</param>
        /// <param name="resultsPerPage">The batch size when enumerating packages from the source.</param>
        /// <param name="cancel">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>Task.</returns>
        public async Task SetupAsync(ILogger logger = null,
            bool includePreRelease = false,
            int resultsPerPage = 20,
            CancellationToken? cancel = null)
        {
            // This check keeps setup to a single run. It also stops recursion, because
            // EnsureAccessAsync below calls UpdateConnectionStatusAsync, which can call SetupAsync
            // again.
            if (IsSetupComplete || _isSetupInProgress)
                return;

            try
            {
                _isSetupInProgress = true;
                // The logger is assigned before anything can throw, because the catch block below
                // writes to Logger.
                Logger = logger ?? new DebugLogger();

                if (!await EnsureAccessAsync().ConfigureAwait(false))
                    throw new IOException($"The remote NuGet repository {Identity.Alias}({URI.OriginalString}) cannot be reached.");

                var resource = Repository.Factory.GetCoreV3(URI.OriginalString);
                _downloadResource = await resource.GetResourceAsync<DownloadResource>(cancel ?? CancellationToken.None).ConfigureAwait(false);
                _findPackageByIdResource = await resource.GetResourceAsync<FindPackageByIdResource>(cancel ?? CancellationToken.None).ConfigureAwait(false);
                _packageSearchResource = await resource.GetResourceAsync<PackageSearchResource>(cancel ?? CancellationToken.None).ConfigureAwait(false);
                _metadataResource = await resource.GetResourceAsync<MetadataResource>(cancel ?? CancellationToken.None).ConfigureAwait(false);
                _packageMetadataResource = await resource.GetResourceAsync<PackageMetadataResource>(cancel ?? CancellationToken.None).ConfigureAwait(false);

                _enumerator = new PackageEnumerator<TItem>(_packageSearchResource, Logger)
                {
                    TypeFilter = TypeFilter,
                    IncludePrerelease = includePreRelease,
                    NumResultsPerPage = resultsPerPage
                };

                // A writable repository with no API key is pushed to as a directory. With a key,
                // pushes go over HTTP to the push URL built from the source URI.
                if (Access != Permission.ReadOnly)
                {
                    if (string.IsNullOrEmpty(APIKey))
                        _packagePusher = new DirectoryPackagePusher(URI.OriginalString, Logger);

                    else
                    {
                        var httpSource = await resource.GetResourceAsync<HttpSourceResource>(cancel ?? CancellationToken.None).ConfigureAwait(false);
                        var builder = new NuGetUrlBuilder(URI.OriginalString);
                        var pushUrl = builder.GetNuGetPushUrl();
                        _packagePusher = new HttpPackagePusher(pushUrl, APIKey, httpSource.HttpSource, Logger);
                    }
                }

                // This is only set after every resource has been fetched. Any failure leaves setup
                // incomplete, so a later call can try again.
                IsSetupComplete = true;
            }

            catch (Exception e)
            {
                // Errors here are logged and raised as alerts, not rethrown. Callers have to check
                // IsSetupComplete or IsConnected to learn whether setup worked.
                Logger.LogError($"Error connecting to repository: {URI.OriginalString}\n {e.Message}");
                Alerts.Add(new Alert(AlertTopics.System, AlertLevel.Error,
                    $"Error connecting to repository", e.Message, e));
            }

            finally
            {
                /*
                 * Finally is used here to ensure that the setup in progress flag in the repository
                 * is reset after a failure in the setup process. This makes it possible for a
                 * subsequent, call to setup, to try again. Otherwise, this flag would remain true and
                 * block subsequent setup calls to this repository.
                 */
                _isSetupInProgress = false;
            }
        }

        /// <summary>
        /// Configures the search to be used when updating the internal package cache.
        /// </summary>
        /// <param name="includePreRelease">Whether or not to include prerelease packages.</param>
        /// <param name="resultsPerPage">Number of paged results to return.</param>
        public void ConfigureSearch(bool? includePreRelease = null, int? resultsPerPage = null)
        {
            // Before setup there is no enumerator yet. Values are held here and used when setup
            // runs; after setup the enumerator is changed directly.
            if (includePreRelease.HasValue)
            {
                if (IsSetupComplete)
                    _enumerator.IncludePrerelease = includePreRelease.Value;
                else
                    _includePrerelease = includePreRelease.Value;
            }

            if (resultsPerPage.HasValue)
                if (IsSetupComplete)
                    _enumerator.NumResultsPerPage = resultsPerPage.Value;

                else
                    _resultsPerPage = resultsPerPage.Value;
        }

        /// <summary>
        /// Gets the latest version of a command in this repository.
        /// </summary>
        /// <param name="id">Command name.</param>
        /// <param name="cancel">A cancellation token that can be used to cancel this operation.</param>
        /// <returns>The latest version, or null if the command was not found.</returns>
        public virtual async Task<Version> GetCurrentVersionAsync(string id, CancellationToken? cancel = null)
        {
            // This needs setup to be complete, because _metadataResource and _enumerator are only
            // assigned in SetupAsync. Prerelease versions follow the enumerator's setting.
            var version = await _metadataResource.GetLatestVersion(id,
                    _enumerator.IncludePrerelease, false,
                    _sourceCacheContext, Logger,
                    cancel ?? CancellationToken.None)
                .ConfigureAwait(false);

            // Converts the NuGet version to Version, which gives null when the package is not
            // found.
            return (Version)version;
        }

        /// <summary>
        /// Gets whether this item exists within this repository.
        /// </summary>
        /// <param name="id">Command to check.</param>
        /// <param name="cancel">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>True if exists, false otherwise.</returns>
        public override async Task<bool> ContainsAsync(string id, CancellationToken? cancel = null)
        {
            return await ContainsAsync(id, null, cancel).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets whether this item exists within this repository.
        /// </summary>
        /// <param name="id">Command to check.</param>
        /// <param name="versionRange">Version constraints.</param>
        /// <param name="cancel">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>True if exists, false otherwise.</returns>
        public virtual async Task<bool> ContainsAsync(
            string id,
            VersionRange versionRange,
            CancellationToken? cancel = null)
        {
            if (!await EnsureAccessAsync().ConfigureAwait(false))
                return false;

            if (string.IsNullOrEmpty(id))
                return false;

            // ItemCache keys are lower-case ids, so the lookup uses lower case to match.
            if (ItemCache.ContainsKey(id.ToLowerInvariant()))
                return true;

            var currentVersion = await GetCurrentVersionAsync(id, cancel).ConfigureAwait(false);

            return currentVersion != null;
        }

        /// <summary>
        /// Updates the internal cache of packages.
        /// </summary>
        /// <returns></returns>
        public override async Task UpdateAsync(CancellationToken? cancel = null)
        {
            if (!await EnsureAccessAsync().ConfigureAwait(false))
                return;

            // Setup failures are swallowed, so _enumerator may still be null after this call. The
            // later use then throws and goes through the retry path.
            if (!IsSetupComplete)
                await SetupAsync(null, _includePrerelease.GetValueOrDefault(), _resultsPerPage ?? 20, cancel);

            // This flag is a plain bool with no lock, so two callers that check it at the same
            // moment can both start an update.
            if (_isUpdating)
                return;

            try
            {
                _attempt++;

                // IsUpToDate stays false until every page has been read. FindAsync relies on it to
                // decide whether a cache miss is final.
                IsUpToDate = false;
                _isUpdating = true;

                _enumerator.Reset();
                _isFullyEnumerated.Reset();

                PackageEnumeratorResult<TItem> result = _enumerator.GetInitialResult();

                // Take a snapshot of the current items before Clear() so that AddOrUpdate can
                // still draw on earlier entries while the listing is rebuilt page by page.
                ConcurrentDictionary<string, CatalogItem> cache = new ConcurrentDictionary<string, CatalogItem>(ItemCache);
                Clear();

                while (result.HasMoreResults)
                {
                    result = await _enumerator.GetPageAsync(
                        result.ContinuationToken,
                        cancel ?? CancellationToken.None).ConfigureAwait(false);

                    AddOrUpdate(result.ItemIdentities, cache);
                }

                _isFullyEnumerated.Set();

                IsUpToDate = true;
                _attempt = 0;
                cache = null;
            }

            catch (Exception e)
            {
                // Each failure waits 200 ms and calls UpdateAsync again with a higher _attempt.
                // From the fifth attempt on, the exception is rethrown with its original stack.
                // _attempt goes back to zero only after a full run succeeds.
                if (_attempt >= _maxAttempts)
                    ExceptionDispatchInfo.Capture(e).Throw();

                // _isUpdating has to be cleared before the retry, otherwise the nested UpdateAsync
                // would stop at the _isUpdating check and do nothing.
                _isUpdating = false;
                await Task.Delay(200);
                await UpdateAsync(cancel);
            }

            finally
            {
                _isUpdating = false;
            }
        }

        /// <summary>
        /// Attempts to find the package metadata for the specified package ID.
        /// </summary>
        /// <param name="id">The package identifier.</param>
        /// <param name="cancel">The cancellation token.</param>
        /// <returns>Package metadata matching the specific package ID.</returns>
        protected async Task<List<IPackageSearchMetadata>> GetPackageMetadataAsync(
            string id,
            CancellationToken? cancel = null)
        {
            var metadata = await _packageMetadataResource.GetMetadataAsync(id,
                    _enumerator.IncludePrerelease,
                    false,
                    _sourceCacheContext,
                    Logger,
                    cancel ?? CancellationToken.None)
                .ConfigureAwait(false);

            return metadata?.ToList();
        }

        /// <summary>
        /// Attempts to return information for the specified command.
        /// </summary>
        /// <param name="id">Command to get information for.</param>
        /// <param name="versionRange">The applicable version range constrait, if any.</param>
        /// <param name="cancel">A cancellation token to cancel the async operation.</param>
        /// <returns>
        /// If the operation is successful, an implementation of <see cref="CatalogItem"/> containing
        /// basic information about the command. Returns null on error or if the command was not found.
        /// </returns>
        public async Task<CatalogItem> GetInfoAsync(string id, VersionRange versionRange = null, CancellationToken? cancel = null)
        {
            // Ids are lower-cased to match the ItemCache keys. A null id throws here.
            id = id.ToLowerInvariant();
            Logger?.LogInformation($"Getting info for {id} in {Identity?.Alias}");

            if (!await EnsureAccessAsync().ConfigureAwait(false))
            {
                Logger?.LogInformation($"No connection to the repository {Identity} can be made. Null item being returned.");
                return null;
            }

            if (TryGetCachedItem(id, versionRange, out CatalogItem cached))
            {
                Logger?.LogInformation($"Version {cached.Version} of {id} satisfies constraints.");
                return cached;
            }

            // On a cache miss, any cached item is handed on so that its version constraint can be
            // reused.
            return await UpdateFromMetadataSourceAsync(cached, id, versionRange, cancel)
                .ConfigureAwait(false);
        }

        internal async Task<CatalogItem> UpdateFromMetadataSourceAsync(
            CatalogItem existing,
            string id,
            VersionRange versionRange = null,
            CancellationToken? cancel = null)
        {
            id = id.ToLowerInvariant();

            /*
             * If there's a version required of a package explicitly specified, then it
             * needs to be respected -- otherwise a newer version may satisfy this constraint
             * and break compatibility. Setups will install whatever 'newer' happens to be returned
             * with these requests.
             */
            if (versionRange == null)
                versionRange = CheckForExistingVersionConstraint(existing);

            else
                Logger?.LogInformation($"Previously required version constraint of {versionRange} is being applied to {id}.");

            var metadata = await GetPackageMetadataAsync(id, cancel).ConfigureAwait(false);

            if (metadata == null || metadata.Count < 1)
                return null;

            IPackageSearchMetadata searchMetadata;

            // A single result is taken only if it satisfies versionRange, when one is given.
            if (metadata.Count == 1)
                searchMetadata = versionRange == null || versionRange.Satisfies(metadata[0].Identity.Version)
                    ? metadata[0]
                    : null;

            else
            {
                var sorted = new SortedList<NuGetVersion, IPackageSearchMetadata>(metadata.Count);

                foreach (IPackageSearchMetadata m in metadata)
                {
                    if (m is PackageSearchMetadata search)
                    {
                        // SortedList.Add throws on a duplicate key, so two entries with the same
                        // version stop the lookup with an exception. Entries that are neither
                        // PackageSearchMetadata nor LocalPackageSearchMetadata are skipped and can
                        // never be picked.
                        sorted.Add(search.Version, m);
                    }

                    else if (m is LocalPackageSearchMetadata local)
                    {
                        sorted.Add(local.Identity.Version, m);
                    }
                }

                KeyValuePair<NuGetVersion, IPackageSearchMetadata> entry;

                // Only on the public nuget.org feed with a given range is the lowest matching
                // version taken. Every other feed, or no range, takes the highest one that
                // matches. The list is sorted ascending by NuGetVersion, so First means lowest and
                // Last means highest. With versions 1.0, 1.2 and 2.0 and a range of [1.0,2.0),
                // nuget.org gives 1.0 and other feeds give 1.2.
                if (URI.OriginalString.Equals("https://api.nuget.org/v3/index.json") && versionRange != null)
                    entry = sorted.FirstOrDefault(m => versionRange.Satisfies(m.Key));
                else
                    entry = sorted.LastOrDefault(m => versionRange?.Satisfies(m.Key) ?? true);

                searchMetadata = entry.Value;
            }

            if (searchMetadata == null)
                return null;

            TItem item = CreateCatalogItemFromMetadata(searchMetadata);

            // When the id is already cached, the existing instance is updated in place, so callers
            // holding it see the new version.
            if (!ItemCache.TryGetValue(id, out CatalogItem clone))
            {
                Logger?.LogInformation($"No previous version of {id} found. Adding to repo.");
                clone = item;
                Add(clone, true);
            }

            else
            {
                clone.Metadata = item.Metadata;
                Logger?.LogInformation($"Merging new version {item.Version} of {id} with {clone.Version}.");
                clone.Merge(item);
            }

            return clone;
        }

        /// <summary>
        /// Allows subclasses to check to see if this item already exists and has a version constraint
        /// that must be adhered to.
        /// </summary>
        /// <param name="item">The item to get a version constraint or null for.</param>
        /// <returns></returns>
        protected virtual VersionRange CheckForExistingVersionConstraint(CatalogItem item)
        {
            return null;
        }

        protected internal async Task<bool> DownloadPackageAsync(
            CatalogItem item,
            string destination,
            bool forceDownload,
            CancellationToken? cancel)
        {
            IPackageDownloader downloader = await _findPackageByIdResource.GetPackageDownloaderAsync(
                    (PackageIdentity)item, _sourceCacheContext, Logger, cancel ?? CancellationToken.None)
                .ConfigureAwait(false);

            if (downloader == null)
                return false;

            // Packages are laid out as id/version folders under the destination. The true argument
            // makes the folder names lower-case.
            var resolver = new VersionFolderPathResolver(destination, true);
            string installPath = resolver.GetInstallPath(item.Id, (NuGetVersion)item.Version);
            var extractionContext = new PackageExtractionContext(
                PackageSaveMode.Defaultv3, XmlDocFileSaveMode.None, null, Logger);

            // With forceDownload, any existing install folder is deleted first. If deletion fails,
            // extraction still goes ahead.
            if (forceDownload && Directory.Exists(installPath))
            {
                try
                {
                    Directory.Delete(installPath, true);
                }

                catch { }
            }

            await PackageExtractor.InstallFromSourceAsync(
                    (PackageIdentity)item,
                    downloader,
                    resolver, extractionContext,
                    cancel ?? CancellationToken.None)
                .ConfigureAwait(false);

            return true;
        }

        /// <summary>
        /// Finds an item in this repository.
        /// </summary>
        /// <param name="id">Command to find.</param>
        /// <param name="versionRange">The applicable version range constraint, if any.</param>
        /// <param name="cancel">A token that can be used to cancel the async operation.</param>
        /// <returns>The item if found, null otherwise.</returns>
        public override async Task<CatalogItem> FindAsync(
            string id,
            VersionRange versionRange = null,
            CancellationToken? cancel = null)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            if (TryGetCachedItem(id, versionRange, out CatalogItem item))
                return item;

            // Once a full listing has finished, a cache miss means the item is not there, so the
            // source is not queried.
            if (IsUpToDate)
                return null;

            var exists = await ContainsAsync(id, versionRange, cancel).ConfigureAwait(false);

            item = exists
                ? await GetInfoAsync(id, versionRange, cancel).ConfigureAwait(false)
                : null;

            return item;
        }

        /// <inheritdoc />
        public override async Task<ICataloguable> LoadAsync(
            string id,
            CancellationToken? cancel = null)
        {
            id = id?.ToLowerInvariant();
            // found may be null, in which case there is nothing to load.
            CatalogItem found = await FindAsync(id, null, cancel).ConfigureAwait(false);

            if (found == null)
                return null;

            if (!await EnsureAccessAsync().ConfigureAwait(false))
                return null;

            cancel?.ThrowIfCancellationRequested();

            PayloadCache.Add(found, true);

            // Download
            if (!await DownloadPackageAsync(found, PayloadCache.URI.OriginalString, false, cancel).ConfigureAwait(false))
                return null;

            var item = await PayloadCache.LoadAsync(id, cancel).ConfigureAwait(false);

            cancel?.ThrowIfCancellationRequested();

            return item;
        }

        /// <inheritdoc />
        public override async Task<bool> StoreAsync(
            CatalogItem item,
            IEnumerable<string> payloadFiles,
            bool overwrite = false,
            bool autoVersion = true,
            CancellationToken? cancel = null)
        {
            var success = false;

            if (!await EnsureAccessAsync().ConfigureAwait(false))
                return false;

            if (!CanPush)
                return false;

            if (payloadFiles == null)
                return false;

            var packageFiles = payloadFiles as string[] ?? payloadFiles.ToArray();

            Version currentVersion = await GetCurrentVersionAsync(item.Id, cancel ?? CancellationToken.None).ConfigureAwait(false);

            // With autoVersion the version is always bumped from the latest published one. Without
            // it, publishing a version equal to the current one is refused unless overwrite is
            // set.
            if (autoVersion)
                item.Version = GetNextVersion(item, currentVersion);

            else if (currentVersion != null && currentVersion.Equals(item.Version) && !overwrite)
                return false;

            string temp = string.Empty;
            try
            {
                temp = RENDALOR_InstallationPaths.GetUniqueTemporaryDirectory();

                string packagePath;

                // A single directory argument is packaged from that directory. A list of files is
                // packaged through the unique temporary directory.
                if (packageFiles.Length == 1 && Directory.Exists(packageFiles[0]))
                {
                    packagePath = Packager.Package(item, packageFiles[0], null, "nupkg");
                }
                else
                {
                    packagePath = Packager.Package(item, packageFiles, temp, null, "nupkg");
                }

                await _packagePusher.PushAsync(packagePath, cancel ?? CancellationToken.None).ConfigureAwait(false);
                Add(item as TItem, true);
                success = true;
            }
            catch
            {
                success = false;
            }
            finally
            {
                // The temporary directory is removed on every path. A failed delete is ignored so
                // that it cannot hide the result.
                if(!string.IsNullOrEmpty(temp))
                {
                    try
                    {
                        Directory.Delete(temp, true);
                    }
                    catch
                    {
                    }
                }
            }

            return success;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposeManagedResources)
        {
            // Removes the network handler so that the static NetworkChange event no longer holds
            // on to this instance.
            NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
            base.Dispose(disposeManagedResources);
        }
    }
}
