/*
 * Connects the mechanism catalog to a NuGet package feed, tagging items as mechanisms and passing
 * payloads through the mechanism serialization helpers when writing and reading. A shared default
 * instance is built on first request, set up asynchronously, and uses the default mechanism cache
 * as its download repository.
 */
using System;
using System.Threading.Tasks;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Serialization;

namespace RENDALOR.Catalogs
{
    public class MechanismRepository : NuGetCatalogRepository<MechanismCatalogItem, Mechanism>
    {
        #region Static Fields

        private static MechanismRepository _default;

        #endregion

        #region Constructors

        public MechanismRepository(string name, string uri, MechanismRepositoryCache downloadRepository, string apiKey = null,
            Permission access = Permission.ReadOnly)
            : base(name, uri, downloadRepository, Catalogs.Items.Attributes.Tags.TypeTag.Mechanism, apiKey, access)
        {
        }

        #endregion

        #region Properties - Accessors

        /// <summary>
        /// False only for the instance held as the default; until a default exists, each instance
        /// is compared with null and counts as a user repository.
        /// </summary>
        public override bool IsUserRepository => !Equals(_default);

        public static async Task<MechanismRepository> GetDefaultAsync()
        {
            MechanismRepository def = null;
            if (_default is null)
            {
                def = new MechanismRepository("Remote" + Resources.Folders.Mechanisms,
                    "https://packages.example/distribution/catalog/nuget/v3/index.json",
                    MechanismRepositoryCache.Default);

                // Setup is awaited before the field is assigned, so the field holds only a
                // repository whose setup has completed.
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
                var mech = payload as Mechanism;

                // A payload that is not a Mechanism gives a null state, so base serialization runs
                // as if no payload had been passed.
                var state = mech is null ? null : Serialization.Helpers.InitializeMechanismSerialization(mech);

                var result = base.Serialize(path, item, state);

                Serialization.Helpers.TerminateMechanismSerialization(state);

                return result;
            }

            return base.Serialize(path, item);
        }

        protected override T Deserialize<T>(string path)
        {
            // The loaded value is cast to Mechanism, or null if it is not one, and run through the
            // terminate helper; that helper's result is returned only if it is a T, otherwise
            // default(T).
            return Serialization.Helpers.TerminateMechanismSerialization(base.Deserialize<T>(path) as Mechanism) is T mechanism ? mechanism : default;
        }

        protected override MechanismCatalogItem CreateCatalogItemFromMetadata(NuGet.Protocol.Core.Types.IPackageSearchMetadata metadata)
        {
            return metadata is null ? null : new MechanismCatalogItem(metadata);
        }

        #endregion
    }
}
