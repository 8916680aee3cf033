/*
 * Connects the part catalog to a NuGet package feed and tags its items as parts. Before writing, a
 * part payload is turned into serialization state by a helper. A shared default repository is
 * created lazily, set up asynchronously, and uses the default part cache for downloads.
 */
using System;
using System.Threading.Tasks;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Objects.Parts;
using RENDALOR.Serialization;
using NuGet.Protocol.Core.Types;

namespace RENDALOR.Catalogs
{
    public class PartRepository : NuGetCatalogRepository<PartCatalogItem, Part>
    {
        #region Static Fields

        private static PartRepository _default;

        #endregion

        #region Constructors

        public PartRepository(string name, string uri, PartRepositoryCache downloadRepository, string apiKey = null,
            Permission access = Permission.ReadOnly)
            : base(name, uri, downloadRepository, Catalogs.Items.Attributes.Tags.TypeTag.Part, apiKey, access)
        {
        }

        #endregion

        #region Properties - Accessors

        /// <summary>
        /// Gives false only for the instance stored as the default; while no default exists, every
        /// instance counts as a user repository.
        /// </summary>
        public override bool IsUserRepository => !Equals(_default);

        #endregion

        #region Methods - Verbs

        public static async Task<PartRepository> GetDefaultAsync()
        {
            PartRepository def = null;
            if (_default is null)
            {
                def = new PartRepository("Remote" + Resources.Folders.Parts,
                    "https://packages.example/distribution/catalog/nuget/v3/index.json",
                    PartRepositoryCache.Default);

                // The instance is assigned to the static field only after setup finishes; if setup
                // throws, nothing is stored and the next call starts again.
                await def.SetupAsync().ConfigureAwait(false);

                _default = def;
            }

            def = _default;
            return def;
        }

        #endregion

        #region Methods - Overrides

        protected override bool Serialize(string path, CatalogItem item, ICataloguable payload = null)
        {
            if (!(payload is null))
            {
                var part = payload as Part;

                // For example, a non-Part payload gives null here and is written like a call with
                // no payload.
                var state = part is null ? null : Serialization.Helpers.InitializePartSerialization(part);

                var result = base.Serialize(path, item, state);

                return result;
            }

            return base.Serialize(path, item);
        }

        protected override PartCatalogItem CreateCatalogItemFromMetadata(IPackageSearchMetadata metadata)
        {
            // Null metadata gives a null item instead of throwing.
            return metadata is null ? null : new PartCatalogItem(metadata);
        }

        #endregion
    }
}
