/*
 * Links cell catalog items to cell files through three pieces: a catalog over cell repositories, a
 * local cache under the user installation folder, and a NuGet-backed remote repository that
 * downloads into that cache. Each storage type keeps one lazily created shared default, and the
 * remote default is built on the cache default. When no payload is given, both storage types write
 * the item alone. They return deserialized results only when those results are Cells.
 */
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Objects.Cells;
using RENDALOR.Resources;
using System;
using System.IO;
using System.Threading.Tasks;

namespace RENDALOR.Catalogs
{
    /// <summary>
    /// Catalog of <see cref="CellCatalogItem"/>s
    /// </summary>
    public class CellCatalog : Catalog<CellCatalogItem, Cell>
    {
        internal CellCatalog(params CellRepository[] repositories) : base(repositories)
        { }
        /// <summary>
        /// Replaces the tag graph that the base catalog uses after construction. Because it is
        /// internal, only this assembly can swap it.
        /// </summary>
        internal void SetTagGraph(ITagGraph graph) => base.Tags = graph;

    }

    /// <summary>
    /// Local cache for project repo of <see cref="CellCatalogItem"/>s
    /// </summary>
    public class CellRepositoryCache : CatalogRepositoryCache<CellCatalogItem, Cell>
    {
        /// <summary>
        /// Shared default cache. It is created on the first read of Default and reused after that.
        /// </summary>
        static CellRepositoryCache _default;

        public CellRepositoryCache(string name, string uri, Permission access = Permission.ReadAndWrite) : base(name, uri, access) { }

        /// <summary>
        /// Any cache other than the shared default counts as a user repository.
        /// </summary>
        public override bool IsUserRepository => !this.Equals(_default);

        internal static new CellRepositoryCache Default => _default ?? (_default =
            new CellRepositoryCache(Folders.Cells, Path.Combine(RENDALOR_InstallationPaths.UserInstallationFolder, Folders.Cells)));

        protected override bool Serialize(string path, CatalogItem item, ICataloguable payload = null)
        {
            var cell = payload as Cell;
            // When a cell is given, it is written together with the item at the given path.
            return payload == null ? base.Serialize(path, item) :
                   base.Serialize(path, item, cell);
        }
        /// <summary>
        /// The base result is cast to Cell and returned only if it also fits T. Otherwise,
        /// including when the base returns null, the default of T is returned.
        /// </summary>
        protected override T Deserialize<T>(string path)
            => base.Deserialize<T>(path) as Cell is T cell ? cell : default;
    }

    /// <summary>
    /// Repository for <see cref="Cell"/> files
    /// </summary>
    public class CellRepository : NuGetCatalogRepository<CellCatalogItem, Cell>
    {
        static CellRepository _default;

        public CellRepository(string name,
                              string uri,
                              CellRepositoryCache downloadRepository,
                              string apiKey = null,
                              Permission access = Permission.ReadOnly)
                              : base(name, uri, downloadRepository, TypeTag.Cell, apiKey, access) { }
        public override bool IsUserRepository => !this.Equals(_default);
        /// <summary>
        /// Creates the remote default once, backed by the default cache, and awaits its setup
        /// before the first return. Later calls return the stored instance without running setup
        /// again.
        /// </summary>
        public static async new Task<CellRepository> GetDefaultAsync()
        {
            if (_default == null)
            {
                _default = new CellRepository("Remote" + Folders.Cells,
                                              @"https://packages.example/distribution/nuget/v3/index.json",
                                              CellRepositoryCache.Default);
                await _default.SetupAsync().ConfigureAwait(false);
            };
            return _default;
        }

        protected override bool Serialize(string path, CatalogItem item, ICataloguable payload = null)
        {
            var cell = payload as Cell;
            return payload == null ? base.Serialize(path, item) : base.Serialize(path, item, cell);
        }
        protected override T Deserialize<T>(string path)
            => base.Deserialize<T>(path) as Cell is T cell ? cell : default;

        /// <summary>
        /// Null metadata yields a null item instead of an exception.
        /// </summary>
        protected override CellCatalogItem CreateCatalogItemFromMetadata(NuGet.Protocol.Core.Types.IPackageSearchMetadata metadata)
            => metadata == null ? null : new CellCatalogItem(metadata);
    }
}
