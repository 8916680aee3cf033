/*
 * Connects the procedure catalog to a NuGet package feed and tags its items as procedures.
 * Procedure payloads are converted by a serialization helper before the base class writes them. A
 * shared default repository is created on first request, set up asynchronously, and downloads into
 * the default procedure cache.
 */
using System;
using System.Threading.Tasks;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Procedures;
using RENDALOR.Serialization;
using NuGet.Protocol.Core.Types;

namespace RENDALOR.Catalogs
{
    public class ProcedureRepository : NuGetCatalogRepository<ProcedureCatalogItem, Procedure>
    {
        #region Static Fields

        private static ProcedureRepository _default;

        #endregion

        #region Constructors

        public ProcedureRepository(string name, string uri, ProcedureRepositoryCache downloadRepository, string apiKey = null,
            Permission access = Permission.ReadOnly)
            : base(name, uri, downloadRepository, Catalogs.Items.Attributes.Tags.TypeTag.Procedure, apiKey, access)
        {
        }

        #endregion

        #region Properties - Accessors

        /// <summary>
        /// Returns false only for the stored default instance; if no default has been made yet, the
        /// comparison is with null and every instance reports true.
        /// </summary>
        public override bool IsUserRepository => !Equals(_default);

        #endregion

        #region Methods - Verbs

        public static async Task<ProcedureRepository> GetDefaultAsync()
        {
            ProcedureRepository def = null;
            if (_default is null)
            {
                def = new ProcedureRepository("Remote" + Resources.Folders.Procedures,
                    "https://packages.example/distribution/catalog/nuget/v3/index.json",
                    ProcedureRepositoryCache.Default);

                // Awaiting setup before assigning the field means callers never receive a default
                // that has not finished setup.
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
                var procedure = payload as Procedure;

                // Payloads of another type produce a null state and are serialized the same as a
                // call with no payload.
                var state = procedure is null ? null : Serialization.Helpers.InitializeProcedureSerialization(procedure);

                var result = base.Serialize(path, item, state);

                return result;
            }

            return base.Serialize(path, item);
        }

        protected override ProcedureCatalogItem CreateCatalogItemFromMetadata(IPackageSearchMetadata metadata)
        {
            // Returns null when no metadata is given.
            return metadata is null ? null : new ProcedureCatalogItem(metadata);
        }

        #endregion
    }
}
