/*
 * Links controller catalog items to controller files, following the same layout as the cell
 * catalog: a catalog over controller repositories, a local cache in the user installation folder,
 * and a NuGet-backed remote repository that downloads into it. When a controller payload is given,
 * both storage types first pass it through Serialization.Helpers.InitializeControllerSerialization
 * and write that result instead of the controller itself. Reading is left to the base classes. The
 * remote default is created lazily and set up once before it is returned.
 */
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Control;
using RENDALOR.Resources;
using RENDALOR.Serialization;
using System;
using System.IO;
using System.Threading.Tasks;

namespace RENDALOR.Catalogs
{
    /// <summary>
    /// Catalog of <see cref="ControllerCatalogItem"/>s
    /// </summary>
    public class ControllerCatalog : Catalog<ControllerCatalogItem, Controller>
    {
        internal ControllerCatalog(params ControllerRepository[] repositories) : base(repositories)
        { }
        /// <summary>
        /// Swaps the tag graph used by the base catalog after construction.
        /// </summary>
        internal void SetTagGraph(ITagGraph graph) => base.Tags = graph;

    }

    /// <summary>
    /// Local cache for project repo of <see cref="ControllerCatalogItem"/>s
    /// </summary>
    public class ControllerRepositoryCache : CatalogRepositoryCache<ControllerCatalogItem, Controller>
    {
        /// <summary>
        /// Lazily created shared default, which ControllerRepository's default also uses.
        /// </summary>
        static ControllerRepositoryCache _default;

        public ControllerRepositoryCache(string name, string uri, Permission access = Permission.ReadAndWrite) : base(name, uri, access) { }

        /// <summary>
        /// object.Equals treats a null _default as unequal. As a result, every cache reports itself
        /// as a user repository until Default is first read.
        /// </summary>
        public override bool IsUserRepository => !object.Equals(_default, this);

        internal static new ControllerRepositoryCache Default => _default ?? (_default =
            new ControllerRepositoryCache(Folders.Controllers, Path.Combine(RENDALOR_InstallationPaths.UserInstallationFolder, Folders.Controllers)));

        protected override bool Serialize(string path, CatalogItem item, ICataloguable payload = null)
        {
            var controller = payload as Controller;
            // With no payload, only the item is written. Otherwise the initialized form of the
            // controller is passed on instead of the controller itself.
            return payload == null
                 ? base.Serialize(path, item)
                 : base.Serialize(path, item, Serialization.Helpers.InitializeControllerSerialization(controller));
        }
    }

    /// <summary>
    /// Repository for <see cref="Controller"/> files
    /// </summary>
    public class ControllerRepository : NuGetCatalogRepository<ControllerCatalogItem, Controller>
    {
        static ControllerRepository _default;

        public ControllerRepository(string name, 
                                    string uri,
                                    ControllerRepositoryCache downloadRepository,
                                    string apiKey = null,
                                    Permission access = Permission.ReadOnly)
                                    : base(name, uri, downloadRepository, TypeTag.Controller, apiKey, access){ }
        public override bool IsUserRepository => !this.Equals(_default);
        /// <summary>
        /// SetupAsync is awaited only on the call that creates the default. The cache default is
        /// obtained first because the constructor needs it.
        /// </summary>
        public static async new Task<ControllerRepository> GetDefaultAsync()
        {
            if (_default == null)
            {
                _default = new ControllerRepository("Remote" + Folders.Controllers,
                                                    @"https://packages.example/distribution/nuget/v3/index.json",
                                                    ControllerRepositoryCache.Default);
                await _default.SetupAsync().ConfigureAwait(false);
            };
             return _default;
        }

        protected override bool Serialize(string path, CatalogItem item, ICataloguable payload = null)
        {
            var controller = payload as Controller;
            return payload == null ? base.Serialize(path, item) :
                   base.Serialize(path, item, Serialization.Helpers.InitializeControllerSerialization(controller));
        }

        /// <summary>
        /// Null metadata maps to a null item.
        /// </summary>
        protected override ControllerCatalogItem CreateCatalogItemFromMetadata(NuGet.Protocol.Core.Types.IPackageSearchMetadata metadata)
            => metadata == null ? null : new ControllerCatalogItem(metadata);
    }
}
