/*
 * Keeps one in-memory record of installed extension items and repositories, loaded on first
 * request from a compressed JSON file in the shared installation folder. GetInstance reads that
 * file if it exists and otherwise starts empty. It then runs ValidateAsync, which matches the
 * record against disk: it drops items whose files are missing and adds items found in package
 * folders under the extensions directory. Any change is saved through WriteAsync, which refreshes
 * dependency references from the extension catalog before serializing. The client and dependency
 * queries walk the recorded items' dependency graphs to find loadable assemblies or items that no
 * client or extension needs.
 */
using RENDALOR.Catalogs.Items;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using NuGet.Common;
using NuGet.Packaging;
using NuGet.Protocol.Core.Types;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RENDALOR.Catalogs.Extensions
{
    /// <summary>
    /// Only the DataMember properties are serialized; their setters rebuild the backing sets from
    /// the deserialized collections.
    /// </summary>
    [DataContract]
    internal class RENDALOR_InstallationConfiguration
    {
        private static RENDALOR_InstallationConfiguration _instance;
        private HashSet<ExtensionItem> _components = new HashSet<ExtensionItem>();
        private HashSet<ExtensionRepository> _extensionRepositories = new HashSet<ExtensionRepository>();

        // prevent public construction
        private RENDALOR_InstallationConfiguration() { }

        [DataMember]
        public IReadOnlyCollection<ExtensionItem> Components
        {
            // Returns a fresh list, so callers can enumerate it while Add or Remove change the
            // underlying set, as ValidateAsync does.
            get => _components.ToList();
            // Duplicate entries collapse according to ExtensionItem equality.
            protected set => _components = new HashSet<ExtensionItem>(value);
        }
        [DataMember]
        protected internal IReadOnlyCollection<ExtensionRepository> Repositories
        {
            get => _extensionRepositories.ToList();
            set => _extensionRepositories = new HashSet<ExtensionRepository>(value);
        }

        #region Static ensure installation configuration singleton

        /// <summary>
        /// The first call builds the instance; later calls return the cached one without reading
        /// the file again.
        /// </summary>
        internal async static Task<RENDALOR_InstallationConfiguration> GetInstance()
        {
            if (_instance is null)
            {
                RENDALOR_InstallationConfiguration configuration = null;

                if (Directory.Exists(Resources.RENDALOR_InstallationPaths.SharedInstallationFolder))
                {
                    var path = System.IO.Path.Combine(Resources.RENDALOR_InstallationPaths.SharedInstallationFolder, "Extensions." + FileExt.InstallerConfiguration);
                    if (File.Exists(path))
                        configuration = DeserializeInstallationConfiguration(path);
                }

                // Validation runs before _instance is assigned, so any write it triggers here
                // skips the catalog refresh in WriteAsync.
                if (configuration is null)
                    configuration = new RENDALOR_InstallationConfiguration();
                else
                    await configuration.ValidateAsync();

                _instance = configuration;
            }
            return _instance;
        }

        public async Task<bool> ValidateAsync(string installationPath = null)
        {
            var changed = false;

            #region unset application configuration files

            var systemPath = installationPath;

            // A null or empty path falls back to the shared installation folder.
            if (String.IsNullOrEmpty(systemPath))
                systemPath = RENDALOR_InstallationPaths.SharedInstallationFolder;

            foreach (var c in Components.ToList())
            {
                // An item is dropped when it lists no files or when any listed file, resolved
                // against systemPath, is missing. For example, files [a.dll, b.dll] with only
                // a.dll present removes the item.
                if (c.Files == null || c.Files.Count == 0 || !c.Files.Select(file => Path.Combine(systemPath, file)).All(File.Exists))
                {
                    changed = true;
                    Remove(c);
                }
            }

            var metaDataPath = Path.Combine(systemPath, Folders.Extensions);

            if (Directory.Exists(metaDataPath))
            {
                // Ids already recorded, lowercased, so that their folders are skipped below.
                var hashSet = new HashSet<String>(Components.Select(c => c.Id.ToLowerInvariant()));

                foreach (string extensionPath in Directory.EnumerateDirectories(metaDataPath))
                {
                    var extensionId = Path.GetFileName(extensionPath);
                    if (hashSet.Contains(Path.GetFileName(extensionPath)))
                        continue;

                    // Version folders are ordered by name, descending, and the first one holding a
                    // .nupkg file is read as the package.
                    var versionPaths = Directory.EnumerateDirectories(extensionPath).ToList();
                    versionPaths.Sort(); versionPaths.Reverse();
                    string nuspecPath = versionPaths.FirstOrDefault(d => Directory.EnumerateFiles(d, "*.nupkg").Any());

                    if (nuspecPath is { } && new PackageFolderReader(nuspecPath) is { } reader && (ExtensionItem)reader.NuspecReader is { } extension)
                    {
                        // Files become paths relative to the installation folder, shaped as
                        // Folders.Extensions/id/version folder/package file.
                        extension.Files = reader.GetFiles().Select(f => $"{Folders.Extensions}/{extensionId}/{Path.GetFileName(nuspecPath)}/{f}").ToList();
                        changed = true;
                        extension.InstalledVersion = extension.Version;
                        Add(extension);
                    }
                    else if(versionPaths.Count >= 1 && Version.TryParse(Path.GetFileName(versionPaths[0]), out var version))
                    {
                        // accept incomplete extension item
                        Add(new ExtensionItem(new ItemIdentifier(extensionId, extensionId)) { InstalledVersion = version });
                    }                    
                }
            }
            #endregion

            // Only removals and package-based additions set changed. Items added from a bare
            // version folder name stay in memory and do not force a write on their own.
            if (changed)
                await WriteAsync();

            // True means the record already matched what is on disk.
            return !changed;

        }

        #endregion

        #region Repository management   

        public void Add(ExtensionRepository repository)
        {
            if (repository != null)
            {
                _extensionRepositories.Add(repository);
            }
        }

        public ExtensionRepository Remove(string repository)
        {
            if (repository is null)
                return null;
            // Matching relies on ExtensionRepository's Equals against the string. The first match
            // is removed and returned; null means nothing matched.
            if (_extensionRepositories.FirstOrDefault(repo => repo.Equals(repository)) is { } repo)
            {
                _extensionRepositories.Remove(repo);
                return repo;
            }
            return null;
        }

        public void Remove(ExtensionRepository repository)
        {
            if (repository != null)
            {
                _extensionRepositories.Remove(repository);
            }
        }
        #endregion

        #region Dependency management        

        /// <summary>
        /// Add an item to this installation configuration.
        /// </summary>
        /// <param name="component">Item to add to installation configuration.</param>
        internal void Add(ExtensionItem component)
        {
            _components.Add(component);
        }
        /// <summary>
        /// Remove an item from this installation configuration.
        /// </summary>
        /// <param name="component">Item to remove</param>
        internal void Remove(ExtensionItem component)
        {
            _components.Remove(component);
        }

        public List<ExtensionItem> GetRedundantDependencies()
        {
            var dependencies = new HashSet<ExtensionItem>();

            // Collects the dependency sets of every client or extension item into one shared set.
            foreach (var component in Components.Where(c => c.IsClient || c.IsExtension))
                component.CollectDependencies(ref dependencies);

            var rollingDependecyIds = dependencies.Select(d => d.Id.ToLowerInvariant()).ToHashSet();

            // Ids are compared lowercased, so an item is returned when no collected dependency has
            // the same id in any case.
            return Components.Where(c => !rollingDependecyIds.Contains(c.Id.ToLowerInvariant())).ToList();
        }



        #endregion
        #region Client Handling

        public HashSet<ExtensionItem> GetExtensions(string client = null)
        {
            var dependencies = new HashSet<ExtensionItem>();

            foreach (var installed in Components.Where(installed =>
            {
                // With a client given, a restricted extension is kept only if some restriction id
                // starts with that client name, ignoring case. For example, client "abc" matches
                // restriction "abcd". Without a client, every extension is kept.
                if (installed.IsExtension)
                {
                    //filter out client restricted entries which are having a client argument
                    if (installed.ClientRestrictions.Count >= 1 && !String.IsNullOrEmpty(client))
                        return installed.ClientRestrictions.Any(restriction => (restriction.Id.StartsWith(client, StringComparison.OrdinalIgnoreCase)));

                    return true;
                }
                return false;
            }))                
                    installed.CollectDependencies(ref dependencies);

            // Contains whatever CollectDependencies gathered for each kept extension, merged into
            // one set.
            return dependencies;
        }

        /// <summary>
        /// Takes the .dll entries, in any letter case, from those items' file lists. With
        /// absolutePaths set, each entry is joined to the shared installation folder.
        /// </summary>
        public List<string> GetLoadableExtensionFiles(string client = null, bool absolutePaths = true)
        {
            return GetExtensions(client)
                .Where(e => e?.Files != null)
                .SelectMany(e => e.Files)
                .Where(f => f.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                .Select(p => absolutePaths ? System.IO.Path.Combine(RENDALOR_InstallationPaths.SharedInstallationFolder, p) : p).ToList();
        }

        #endregion

        #region serialization

        internal async Task WriteAsync()
        {
            // The catalog refresh runs only once the singleton exists. The file is written to the
            // shared folder either way.
            if (_instance != null)
            {
                var catalog = await ExtensionCatalog.GetInstanceAsync();

                foreach (var component in Components)
                    await component.EnsureDependencyReferences(catalog);
            }

            SerializeInstallationConfiguration(Resources.RENDALOR_InstallationPaths.SharedInstallationFolder, this);
        }
        private static bool SerializeInstallationConfiguration(string path, RENDALOR_InstallationConfiguration configuration)
        {
            // Saves under the base name "Extensions" with the installer configuration extension,
            // the same path GetInstance reads from.
            return SerializationHelpers.SerializeJsonAndCompress("Extensions", path, configuration, FileExt.InstallerConfiguration);
        }
        private static RENDALOR_InstallationConfiguration DeserializeInstallationConfiguration(string path)
        {
            return SerializationHelpers.DeserializeCompressedJson<RENDALOR_InstallationConfiguration>(path);
        }


        #endregion
    }
}
