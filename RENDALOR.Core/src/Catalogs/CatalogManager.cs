/*
 * Keeps one shared set of five catalogs (cells, controllers, mechanisms, parts and procedures)
 * that all use a single tag graph, and fills each catalog's list of repositories. GetInstanceAsync
 * creates the instance once. On each call it reloads the configuration file if it exists,
 * optionally adds default and configured repositories, and then adds the default caches and
 * updates the repositories. RegisterCompiledItems turns compiled types marked with catalog
 * attributes into catalog items in the matching default cache. IsDefaultRepository tells whether a
 * URI belongs to one of the default origins.
 */
using RENDALOR.Alerts;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Communication;
using RENDALOR.Control;
using RENDALOR.Helpers;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures;
using RENDALOR.Resources;
using NuGet.Common;
using NuGet.Protocol;
using NuGet.Protocol.Core.Types;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Catalogs.Items.Attributes.Tags;

namespace RENDALOR.Catalogs
{
    public class CatalogManager
    {
        /// <summary>
        /// Cloud repository address; IsDefaultRepository lists it with the default cache origins so
        /// it also counts as a default origin.
        /// </summary>
        internal const string CloudRepositoryUri = "https://pkgs.example/robotics-vendor/Distribution/_packaging/Catalog/nuget/v3/index.json";

        #region Properties

        /// <summary>
        /// The underlying <see cref="CatalogConfiguration"/> with global settings.
        /// </summary>
        public CatalogConfiguration Configuration { get; set; }

        /// <summary>
        /// The <see cref="TagGraph"/> associated with this <see cref="CatalogManager"/> and available
        /// for tagging catalog item definitions.
        /// </summary>
        public TagGraph Tags { get; }

        /// <summary>
        /// The <see cref="CellCatalog"/> on which the <see cref="CatalogManager"/> operates.
        /// </summary>
        public CellCatalog Cells { get; }

        /// <summary>
        /// The <see cref="ControllerCatalog"/> on which the <see cref="CatalogManager"/> operates.
        /// </summary>
        public ControllerCatalog Controllers { get; }

        /// <summary>
        /// The <see cref="MechanismCatalog"/> on which the <see cref="CatalogManager"/> operates.
        /// </summary>
        public MechanismCatalog Mechanisms { get; }

        /// <summary>
        /// The <see cref="PartCatalog"/> on which the <see cref="CatalogManager"/> operates.
        /// </summary>
        public PartCatalog Parts { get; }

        /// <summary>
        /// The <see cref="ProcedureCatalog"/> on which the <see cref="CatalogManager"/> operates.
        /// </summary>
        public ProcedureCatalog Procedures { get; }

        #endregion

        /// <summary>
        /// Private, so outside code gets the manager only through GetInstanceAsync. Each catalog
        /// starts with no repositories, and all five are then pointed at the same TagGraph, so one
        /// tag vertex is shared by every catalog kind.
        /// </summary>
        private CatalogManager()
        {
            Tags = new TagGraph { Identity = new Identifier("Tag Graph") };
            Cells = new CellCatalog(new CellRepository[] { });
            Controllers = new ControllerCatalog(new ControllerRepository[] { });
            Mechanisms = new MechanismCatalog(new MechanismRepository[] { });
            Parts = new PartCatalog(new PartRepository[] { });
            Procedures = new ProcedureCatalog(new ProcedureRepository[] { });
            Mechanisms.SetTagGraph(Tags);
            Cells.SetTagGraph(Tags);
            Controllers.SetTagGraph(Tags);
            Parts.SetTagGraph(Tags);
            Procedures.SetTagGraph(Tags);
        }

        private static CatalogManager _instance;

        /// <summary>
        /// Returns the singleton instance of <see cref="CatalogManager"/>.
        /// </summary>
        /// <param name="initializeRepositories">Whether or not to also initialize remote and local repositories.</param>
        internal static async Task<CatalogManager> GetInstanceAsync(bool initializeRepositories)
        {
            // Only the first call constructs the manager; later calls reuse it together with the
            // catalogs and repositories already added.
            if (_instance == null)
            {
                _instance = new CatalogManager();
            }

            // Checked on every call, so the configuration is re-read each time; if the file is
            // absent, Configuration keeps its previous value, which is null on the first call.
            if (File.Exists(Path.Combine(RENDALOR_InstallationPaths.SharedInstallationFolder, "Catalogs." + FileExt.InstallerConfiguration)))
            {
                _instance.Configuration = SerializationHelpers.DeserializeJson<CatalogConfiguration>(Path.Combine(RENDALOR_InstallationPaths.SharedInstallationFolder, "Catalogs." + FileExt.InstallerConfiguration));
            }

            if (initializeRepositories)
            {
                await _instance.InitializeRepositories().ConfigureAwait(false);
            }
            
            // Runs whether or not initializeRepositories is set, after any configured repositories
            // have been added, so they are included in the update pass.
            await _instance.InitializeRepositoryCaches().ConfigureAwait(false);

            return _instance;
        }

        /// <summary>
        /// Adds each catalog's default repository first, then one repository per enabled
        /// configuration entry and per repository kind that entry is flagged for.
        /// </summary>
        public async Task InitializeRepositories(CancellationToken? cancel = null)
        {
            Cells.Add(await CellRepository.GetDefaultAsync().ConfigureAwait(false));
            Mechanisms.Add(await MechanismRepository.GetDefaultAsync().ConfigureAwait(false));
            Parts.Add(await PartRepository.GetDefaultAsync().ConfigureAwait(false));
            Controllers.Add(await ControllerRepository.GetDefaultAsync().ConfigureAwait(false));
            Procedures.Add(await ProcedureRepository.GetDefaultAsync().ConfigureAwait(false));

            // With no configuration loaded, only the five default repositories are added.
            if (Configuration == null)
            {
                return;
            }

            var repositories = Configuration.Repositories.Where(r => r.IsEnabled);

            // The flags are not exclusive: an entry marked as both a part and a procedure
            // repository yields one PartRepository and one ProcedureRepository with the same
            // alias, URI and API key, each backed by its own kind's default cache and given
            // read-write permission.
            foreach (var configuration in repositories)
            {
                if (configuration.IsCellRepository)
                {
                    var repository = new CellRepository(configuration.Alias, configuration.URI, CellRepositoryCache.Default, configuration.APIKey, Permission.ReadAndWrite);

                    // Setup is awaited before Add, so a catalog only receives repositories whose
                    // setup completed; entries are handled one at a time, so an exception here
                    // stops the loop and later entries are not added.
                    await repository.SetupAsync().ConfigureAwait(false);

                    Cells.Add(repository);
                }

                if (configuration.IsMechanismRepository)
                {
                    var repository = new MechanismRepository(configuration.Alias, configuration.URI, MechanismRepositoryCache.Default, configuration.APIKey, Permission.ReadAndWrite);

                    await repository.SetupAsync().ConfigureAwait(false);

                    Mechanisms.Add(repository);
                }

                if (configuration.IsPartRepository)
                {
                    var repository = new PartRepository(configuration.Alias, configuration.URI, PartRepositoryCache.Default, configuration.APIKey, Permission.ReadAndWrite);

                    await repository.SetupAsync().ConfigureAwait(false);

                    Parts.Add(repository);
                }

                if (configuration.IsProcedureRepository)
                {
                    var repository = new ProcedureRepository(configuration.Alias, configuration.URI, ProcedureRepositoryCache.Default, configuration.APIKey, Permission.ReadAndWrite);

                    await repository.SetupAsync().ConfigureAwait(false);

                    Procedures.Add(repository);
                }

                if (configuration.IsControllerRepository)
                {
                    var repository = new ControllerRepository(configuration.Alias, configuration.URI, ControllerRepositoryCache.Default, configuration.APIKey, Permission.ReadAndWrite);

                    await repository.SetupAsync().ConfigureAwait(false);

                    Controllers.Add(repository);
                }
            }
        }

        /// <summary>
        /// Does an exact, case-insensitive string comparison against each default cache's original
        /// URI string and the cloud constant, with no URI normalization. For example, the same
        /// address in capital letters matches, but the same address with a trailing slash does not.
        /// </summary>
        public bool IsDefaultRepository(string uri)
        {
            var defaultRepositoryOrigins = new List<string>
            {
                CellRepositoryCache.Default.URI.OriginalString,
                ControllerRepositoryCache.Default.URI.OriginalString,
                MechanismRepositoryCache.Default.URI.OriginalString,
                PartRepositoryCache.Default.URI.OriginalString,
                ProcedureRepositoryCache.Default.URI.OriginalString,
                CloudRepositoryUri
            };

            bool defaultOriginExists = defaultRepositoryOrigins.Any(p => string.Equals(p, uri,
                StringComparison.InvariantCultureIgnoreCase));

            return defaultOriginExists;
        }

        /// <summary>
        /// Adds each catalog's default cache and then updates a chosen set of repositories in
        /// sequence, passing cancel through to every UpdateAsync call.
        /// </summary>
        private async Task InitializeRepositoryCaches(CancellationToken? cancel = null)
        {
            Cells.Add(CellRepositoryCache.Default);
            Controllers.Add(ControllerRepositoryCache.Default);
            Mechanisms.Add(MechanismRepositoryCache.Default);
            Parts.Add(PartRepositoryCache.Default);
            Procedures.Add(ProcedureRepositoryCache.Default);

            // Every cell repository is included here, remote or not. For the other four kinds only
            // non-remote repositories are added, so remote mechanism, part, controller and
            // procedure repositories are not updated in this pass.
            var cells = Cells.Repositories.ToList<IRepository>();

            cells.AddRange(Mechanisms.Repositories.Where(r => !r.IsRemote));
            cells.AddRange(Parts.Repositories.Where(r => !r.IsRemote));
            cells.AddRange(Controllers.Repositories.Where(r => !r.IsRemote));
            cells.AddRange(Procedures.Repositories.Where(r => !r.IsRemote));

            foreach (var repository in cells)
            {
                await repository.UpdateAsync(cancel).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads compiled type-to-attribute pairs, checks each type, resolves its tags and adds a
        /// new catalog item to the default cache that matches the attribute's kind.
        /// </summary>
        internal void RegisterCompiledItems()
        {
            foreach (var pair in Runtime.Client.Instance.Content.CompiledCatalogItems)
            {
                var type = pair.Key;

                var attribute = pair.Value;

                // The first invalid type throws and stops registration of the remaining pairs;
                // items already added to caches stay there.
                if (!typeof(ICataloguable).IsAssignableFrom(type))
                {
                    throw new CorruptedApiAlert(AlertLevel.Error, "Compiled catalog item registration failed.", $"The marked type does not implement {nameof(ICataloguable)}: {type}");
                }

                // Requires a parameterless instance constructor, public or non-public; a type with
                // only parameterized constructors is rejected.
                if (type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, new Type[0], null) == null)
                {
                    throw new CorruptedApiAlert(AlertLevel.Error, "Compiled catalog item registration failed.", $"The marked type is missing an empty constructor: {type}");
                }

                // Stays null when the attribute has no tags, so items then receive a null tag
                // array rather than an empty one.
                List<Tag> tags = null;

                if (attribute.Tags?.Count > 0)
                {
                    tags = new List<Tag>();

                    // Each attribute tag is replaced by the equal vertex in the client's catalog
                    // tag graph, and tags with no match are dropped silently. For example, three
                    // tags with one missing from the graph give a two-element array.
                    tags.AddRange(attribute.Tags.Select(tag =>
                    {
                        return Runtime.Client.Instance.Catalogs.Tags.Vertices
                            .FirstOrDefault(t => t.Equals(tag));

                    }).Where(match => match != null));
                }

                // These checks are independent rather than else-if, so an attribute matching
                // several kinds is added to several caches. An attribute matching none is
                // validated but not added anywhere.
                if (attribute is CatalogedCellAttribute)
                {
                    CellRepositoryCache.Default.Add(new CellCatalogItem(attribute, type, tags?.ToArray()), true, null);
                }

                if (attribute is CatalogedControllerAttribute)
                {
                    ControllerRepositoryCache.Default.Add(new ControllerCatalogItem(attribute, type, tags?.ToArray()), true, null);
                }

                // Sensor, robot and positioner attributes all produce mechanism items in the
                // mechanism cache.
                if (attribute is CatalogedSensorAttribute || attribute is CatalogedRobotAttribute || attribute is CatalogedPositionerAttribute)
                {
                    MechanismRepositoryCache.Default.Add(new MechanismCatalogItem(attribute, type, tags?.ToArray()), true, null);
                }

                if (attribute is CatalogedPartAttribute)
                {
                    PartRepositoryCache.Default.Add(new PartCatalogItem(attribute, type, tags?.ToArray()), true, null);
                }

                if (attribute is CatalogedProcedureAttribute)
                {
                    ProcedureRepositoryCache.Default.Add(new ProcedureCatalogItem(attribute, type, tags?.ToArray()), true, null);
                }
            }
        }
    }
}
