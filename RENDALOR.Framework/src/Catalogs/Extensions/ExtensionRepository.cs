/*
 * Represents a NuGet-backed feed of extensions and keeps one shared instance each for the default,
 * NuGet home and debug feeds, each created on first request. Lookups lowercase the id and check
 * ItemCache first; on a miss, GetInfoAsync fetches the item, then the item is cached and added.
 * GetInfoAsync merges metadata and picks one dependency group by framework priority, plus the
 * all-frameworks group. It resolves each dependency through the shared ExtensionCatalog and may
 * recurse through that dependency's own repository. Storing prepares an Extension from the payload
 * and passes the result to the StoreAsync overload that takes strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NuGet.Common;
using NuGet.Frameworks;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;

using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Repositories;



namespace RENDALOR.Catalogs.Extensions
{
    /// <summary>
    /// A repository of RENDALOR extensions, either local or online.
    /// This expands the underlying NuGet repository concept from packages to RENDALOR extensions.
    /// </summary>
    [DataContract]
    public class ExtensionRepository :
        NuGetCatalogRepository<ExtensionItem, Extension>
    {
        /// <summary>
        /// The static constructor uses this feed as the default repository's location.
        /// </summary>
        internal static readonly string ClientRepositoryLocation  = "https://packages.example/Distribution/_packaging/Distribution/nuget/v3/index.json";
        internal const  string          NuGetRepositoryLocation   = "https://api.nuget.org/v3/index.json";
        /// <summary>
        /// Read once, when the type is initialized; if the variable is unset, the fixed local
        /// directory is used instead.
        /// </summary>
        internal static readonly string DebugRepositoryLocation   = System.Environment.GetEnvironmentVariable ("RENDALORDebugRepo") ?? @"C:\RENDALOR\DebugRepo";
        private static readonly  string _defaultExtensionRepositoryLocation;
        private static readonly  bool   _isDefaultDevelopment;

        /// <summary>
        /// GetRelevantDependencies drops these package ids, and any id starting with "runtime",
        /// only from the framework-specific group. The set uses the default comparer, so matching
        /// is case-sensitive.
        /// </summary>
        private static readonly HashSet <string> _discardedDependencies = new HashSet <string>
        {
            "NETStandard.Library",
            "Microsoft.CSharp",
            "System.Runtime",
            "Microsoft.NETCore.Platforms",
            "Microsoft.NETCore.Targets",
            "Microsoft.NETCore.App",
        };

        /// <summary>
        /// CreateDefault reads both fields below, so they must be set before its first call, which
        /// static initialization guarantees.
        /// </summary>
        static ExtensionRepository ()
        {
            _isDefaultDevelopment             = false;
            _defaultExtensionRepositoryLocation = ClientRepositoryLocation;
        }

        private static ExtensionRepository _default;
        private static ExtensionRepository _nuGetHome;

        /// <summary>
        /// Creates an ExtensionRepository referring to a specified source (e.g. local directory or http server).
        /// </summary>
        /// <param name="name">The name of this repository.</param>
        /// <param name="uri">The URI of this repository.</param>
        /// <param name="apiKey">The optional API key used for interacting with this repository.</param>
        /// <param name="access">The default permissions for accessing this repository.</param>
        [JsonConstructor]
        public ExtensionRepository (string name, string uri, string apiKey = null, Permission access = Permission.ReadOnly)
        : base (name, uri, null, null, apiKey, access)
        {
            // The configuration mirrors the constructor arguments and is always created enabled.
            Configuration = new CatalogRepositoryConfiguration {Alias = name, URI = uri, APIKey = apiKey, IsEnabled = true};
        }

        /// <summary>
        /// The repository's entry in the installation configuration.
        /// </summary>
        public CatalogRepositoryConfiguration Configuration { get; }



        /// <summary>
        /// Create the repository that is the default store for RENDALOR main-stream extensions.
        /// </summary>
        /// <returns>The RENDALOR default extension repository.</returns>
        internal static ExtensionRepository CreateDefault ()
        {
            // The first call creates the shared default instance and later calls return that same
            // instance. Any later change to the static location or development flag does not
            // affect an instance that already exists.
            var repo               = _default ?? new ExtensionRepository ("RENDALOR Extensions", _defaultExtensionRepositoryLocation) {IsDevelopmentRepository = _isDefaultDevelopment};
            _default               = repo;
            return repo;
        }

        /// <summary>
        /// Create a repository for the NuGet home feed.
        /// </summary>
        /// <returns>The NuGet home extension repository.</returns>
        internal static ExtensionRepository CreateNuGetHome ()
        {
            // Uses the same lazy single-instance pattern as CreateDefault, through a
            // null-coalescing assignment.
            return _nuGetHome ?? (_nuGetHome = new ExtensionRepository ("NuGet Home", NuGetRepositoryLocation));
        }



        /// <summary>
        /// A repository for debugging extensions in development.
        /// </summary>
        private static ExtensionRepository _debug;

        /// <summary>
        /// Creates the shared debug repository on first call and returns the same instance
        /// afterwards; it is always marked as a development repository.
        /// </summary>
        internal static ExtensionRepository CreateDebug ()
        {
            // The debug location can be overridden through the RENDALORDebugRepo environment
            // variable, read once when the class is first used.
            var repo = _debug ?? new ExtensionRepository ("Debug", DebugRepositoryLocation) {IsDevelopmentRepository = true};
            _debug   = repo;
            return repo;
        }

        /// <summary>
        /// Whether this is a user RENDALOR extension repository.
        /// </summary>
        public override bool IsUserRepository
        {
            // Compares only against the instances stored by CreateDefault and CreateNuGetHome; the
            // debug instance is not checked here.
            get { return !Equals (_default) && !Equals (_nuGetHome); }
        }

        /// <summary>
        /// Serialized with the data contract. CreateDebug sets it to true, and CreateDefault sets
        /// it from _isDefaultDevelopment.
        /// </summary>
        [DataMember]
        public bool IsDevelopmentRepository { get; set; }


        /// <summary>
        /// A null range places no version restriction on the lookup.
        /// </summary>
        public override async Task <bool> ContainsAsync (string id, CancellationToken? cancel = null)
        {
            return await ContainsAsync (id, null, cancel).ConfigureAwait (false);
        }

        /// <summary>
        /// Returns true when an item can be obtained. A miss here triggers a fetch, so the call
        /// also fills ItemCache and adds the item as a side effect.
        /// </summary>
        public override async Task <bool> ContainsAsync (string      id,
                                                         VersionRange versionRange,
                                                         CancellationToken? cancel = null)
        {
            // For now we'll treat an extension without sufficient payload as a non-entry.
            return await GetOrCacheItemAsync (id, versionRange, cancel).ConfigureAwait (false) != null;
        }

        private async  Task <ExtensionItem> GetOrCacheItemAsync (string       id,
                                                                 VersionRange versionRange = null,
                                                                 CancellationToken? cancel = null)
        {
            // Lowercasing makes cache keys case-insensitive; GetInstalledVersion normalizes ids
            // the same way.
            id = id.ToLowerInvariant ();
            // A cache hit is returned without checking versionRange, so a cached item answers any
            // requested range.
            if (ItemCache.TryGetValue (id, out var item)) return (ExtensionItem) item;

            // Resolves direct dependencies but not their own dependencies, because the recursive
            // flag is false.
            item = await GetInfoAsync (id, true, false, versionRange, cancel).ConfigureAwait (false);
            if (item == null) return null;

            // Only non-null results are cached, so a failed lookup is retried on the next call.
            ItemCache[id] = item;
            Add (item, true);
            return (ExtensionItem) item;
        }

        /// <summary>
        /// Asynchronously gather information about a specified item.
        /// </summary>
        /// <param name="versionRange">A restriction on which versions might be acceptable. May be null.</param>
        /// <param name="cancel">A token for cancelling the process.</param>
        public async  Task <ExtensionItem> GetInfoAsync (string                    id,
                                                         bool                      includeDependencies                  = true,
                                                         bool                      recursivelyIncludeDependencies       = true,
                                                         VersionRange              versionRange                         = null,
                                                         CancellationToken? cancel                               = null)
        {
            // Delegates to the base three-argument lookup; a result that is not an ExtensionItem
            // becomes null.
            var item = await GetInfoAsync (id, versionRange, cancel).ConfigureAwait (false) as ExtensionItem;
            if (item == null) return null;
            // We might already be fully loaded (e.g. from the cache).
            if (item.IsFullyLoaded && !includeDependencies) return item;

            if (includeDependencies)
            {
                // Metadata from the source is merged into the item before its dependency sets are
                // read below.
                item.Merge (await UpdateFromMetadataSourceAsync (item, item.Id, versionRange, cancel).ConfigureAwait (false));

                // Dependencies are computed only once; an existing list, for example on a cached
                // item, is kept.
                if (item.Dependencies == null)
                {
                    Logger?.LogInformation ($"Computing dependencies for {item.Id}");
                    var dependencyGroups = item.Metadata.DependencySets;
                    var relevantDependencies   = GetRelevantDependencies (dependencyGroups);
                    if (relevantDependencies != null)
                    {
                        item.Dependencies          = new List <ExtensionItem> ();
                        foreach (var dependency in relevantDependencies)
                        {
                            // The catalog-wide lookup lets a dependency come from any repository,
                            // not just this one, and constrains it by the package's version range.
                            var dependencyItem = (ExtensionItem) await (await ExtensionCatalog.GetInstanceAsync ())
                                                                       .FindAsync (dependency.Key.Id, dependency.Value)
                                                                       .ConfigureAwait (false);

                            var repository = dependencyItem?.Repository;
                            if (repository != null)
                            {
                                // Passes the recursive flag as both flags. With true, the whole
                                // dependency tree is loaded depth-first; with false, each
                                // dependency's info is merged without its own dependencies.
                                dependencyItem.Merge (await repository.GetInfoAsync (dependencyItem.Id,
                                                                                     recursivelyIncludeDependencies,
                                                                                     recursivelyIncludeDependencies,
                                                                                     dependency.Value,
                                                                                     cancel).ConfigureAwait (false));
                            }

                            if (dependencyItem == null)
                            {
                                Logger?.LogWarning ($"No info found for {dependency.Key.Id}. Ignored as a dependency.");
                                continue;
                            }

                            item.Dependencies.Add (dependencyItem);
                            // Stores the range on the dependency item so that
                            // CheckForExistingVersionConstraint can report it later.
                            dependencyItem.VersionConstraint = dependency.Value;
                        }
                    }
                    // Collect client restrictions.
                    item.ClientRestrictions.Clear ();
                    // Dependencies flagged IsClient become client restrictions; the list is
                    // cleared first so that recomputing does not add duplicates.
                    item.ClientRestrictions.AddRange (item.Dependencies?.Where (dep => dep.IsClient));
                }
            }
            // An empty list is normalized to null. If Dependencies is already null, the lifted
            // comparison null < 1 is false, so it stays null.
            if (item.Dependencies?.Count < 1)
            {
                item.Dependencies = null;
            }
            // Records whether this call loaded dependencies, which the early return above relies
            // on.
            item.IsFullyLoaded = includeDependencies;
            return item;
        }

        /// <summary>
        /// Computes an optional dependency constraint imposed by an extension item already loaded into a client.
        /// </summary>
        /// <param name="item">The item to test for constraints, generally ignored unless an ExtensionItem.</param>
        /// <returns>The version constraint on the extension, or null if none exists.</returns>
        protected override VersionRange CheckForExistingVersionConstraint (CatalogItem item)
        {
            // Reports the range that GetInfoAsync attached to a dependency; items that are not
            // ExtensionItems give null.
            return (item as ExtensionItem)?.VersionConstraint;
        }

        protected override ExtensionItem CreateCatalogItemFromMetadata (IPackageSearchMetadata metadata)
        {
            // Wraps search metadata in an ExtensionItem; null metadata yields no item.
            return metadata == null ? null : new ExtensionItem (metadata);
        }

        /// <summary>
        /// Builds a map from placeholder items, keyed by package id, to their allowed version
        /// ranges. One framework-specific group is chosen, and the all-frameworks group adds to it.
        /// </summary>
        private Dictionary <ExtensionItem, VersionRange> GetRelevantDependencies (IEnumerable <PackageDependencyGroup> dependencyGroups)
        {
            var dependencies = new Dictionary<ExtensionItem, VersionRange>();
            // The order of this list sets the priority used to choose a framework group.
            var targetFrameworks = ExtensionLoader.WindowsLongFormFrameworks;
            Logger.LogInformation ("Using dependencies from "+string.Join (", ", dependencyGroups.Select (d => $"{d.TargetFramework}")));
            var dependencyGroupsList = dependencyGroups.ToList ();
            // With no dependency groups, an empty map is returned and the item ends up with no
            // dependencies.
            if (dependencyGroupsList.Count < 1) return dependencies;
            PackageDependencyGroup depGroup;
            foreach (var framework in targetFrameworks)
            {
                // The first framework in priority order that has a group wins, and the break below
                // stops the search. For example, with priorities [A, B] and groups for B and A,
                // only A's packages are taken.
                var frameworkGroup = dependencyGroupsList.FirstOrDefault (depG => depG.TargetFramework.DotNetFrameworkName.Equals (framework));
                if (frameworkGroup != null)
                {
                    foreach (var package in frameworkGroup.Packages
                                                          .Where (p => !_discardedDependencies.Contains (p.Id) && !p.Id.StartsWith ("runtime")))
                    {
                        // Each key is a new item whose identifier uses the package id for both
                        // parts. Its Version is set to the range's minimum version.
                        dependencies.Add (new ExtensionItem (new ItemIdentifier (package.Id, package.Id)) {Version = (Version) package.VersionRange.MinVersion},
                                          package.VersionRange);
                    }
                    string dependencyIds = String.Join (", ",
                                                     dependencies.Select (d => d.Key.Id));
                    Logger.LogInformation ($"Using dependencies for {framework}: {dependencyIds}");

                    break;
                }
            }
            // The all-frameworks group is merged in after the framework-specific choice.
            depGroup = dependencyGroupsList.FirstOrDefault (depG => depG.TargetFramework.AllFrameworkVersions);
            if (depGroup != null)
            {
                // Skips ids already taken from the framework group; the comparison is
                // case-sensitive string equality.
                foreach (var package in depGroup.Packages
                                                 .Where (p => !dependencies.Any (d => d.Key.Id.Equals (p.Id))))
                {
                    dependencies.Add (new ExtensionItem (new ItemIdentifier (package.Id, package.Id)) {Version = (Version) package.VersionRange.MinVersion},
                                      package.VersionRange);
                }

                string dependencyIds = String.Join (", ",
                                                 dependencies.Select (d => d.Key.Id));
                // Logs only when at least one dependency was collected. The list includes ids from
                // the framework group as well.
                if (!String.IsNullOrEmpty (dependencyIds))
                {
                    Logger.LogInformation ($"Including dependencies for all frameworks: {dependencyIds}");
                }

            }

            return dependencies;
        }

        public Version GetInstalledVersion (string id)
        {
            // Uses the same lowercased key as GetOrCacheItemAsync; an id that is not cached gives
            // null.
            if (!ItemCache.TryGetValue (id.ToLowerInvariant (), out var item)) return null;

            var ext = (ExtensionItem) item;
            return ext?.InstalledVersion;
        }



        /// <summary>
        /// Not yet implemented!
        /// </summary>
        /// <param name="cancel"></param>
        public override Task <ICataloguable> LoadAsync (string id, CancellationToken? cancel = null)
        {
            // Always throws; installed extensions are loaded elsewhere.
            throw new NotImplementedException ("If the extension is installed it will automatically be loaded.");
        }

        /// <summary>
        /// Clear non installed items from the cache.
        /// </summary>
        public override void Clear ()
        {
            // Only uninstalled ExtensionItems are removed, so installed extensions stay in the
            // cache.
            Remove (ItemCache.Values.OfType <ExtensionItem> ().Where (i => !i.IsInstalled));
        }

        public async  Task <bool> StoreAsync (ExtensionItem item,
                                              IEnumerable <string> payloadFiles,
                                              Dictionary <string, IEnumerable <string>> clientSpecificFiles,
                                              bool overwrite = false,
                                              bool autoVersion = true,
                                              CancellationToken? cancel = null)
        {
            // Builds an Extension from the shared payload files and the per-client file lists. It
            // passes the single string returned by PrepareFiles as a one-element array to the
            // string-based StoreAsync overload.
            return await StoreAsync (item, new string[] {new Extension (payloadFiles, clientSpecificFiles).PrepareFiles()}, overwrite, autoVersion, cancel).ConfigureAwait (false);
        }

        public override async  Task <bool> StoreAsync (CatalogItem      item,
                                                       ICataloguable    payload,
                                                       bool             overwrite = false,
                                                       bool             incrementVersion = true,
                                                       CancellationToken? cancel          = null)
        {
            // The payload is cast to Extension and prepared in the same way as above;
            // incrementVersion is passed on unchanged.
            return await StoreAsync (item, new string[]{((Extension) payload)?.PrepareFiles()}, overwrite, incrementVersion, cancel).ConfigureAwait (false);
        }
    }
}
