/*
 * Local read-write store for procedure packages under the user installation folder. Procedure
 * payloads pass through the procedure serialization helper before the base cache writes them. The
 * default instance serves as the download repository of the default ProcedureRepository.
 */
using System.IO;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Resources;
using RENDALOR.Serialization;

namespace RENDALOR.Catalogs
{
    public class ProcedureRepositoryCache : CatalogRepositoryCache<ProcedureCatalogItem, Procedures.Procedure>
    {
        #region Static Fields

        private static ProcedureRepositoryCache _default;

        #endregion

        #region Constructors

        public ProcedureRepositoryCache(string name, string uri, Permission access = Permission.ReadAndWrite) : base(name, uri, access) { }

        #endregion

        #region Properties - Accessors

        public override bool IsUserRepository => !Equals(_default);

        /// <summary>
        /// Built lazily on first access using the procedures folder name and path; every later read
        /// returns that same object.
        /// </summary>
        internal static ProcedureRepositoryCache Default => _default ?? (_default = new ProcedureRepositoryCache(Folders.Procedures,
            Path.Combine(RENDALOR_InstallationPaths.UserInstallationFolder, Folders.Procedures), Permission.ReadAndWrite));

        #endregion

        #region Methods - Overrides

        protected override bool Serialize(string path, CatalogItem item, ICataloguable payload = null)
        {
            if (!(payload is null))
            {
                var procedure = payload as Procedures.Procedure;

                // When the payload is not a Procedure, the state is null and the item is written
                // without payload data.
                var state = procedure is null ? null : Serialization.Helpers.InitializeProcedureSerialization(procedure);

                var result = base.Serialize(path, item, state);

                return result;
            }

            return base.Serialize(path, item);
        }

        #endregion
    }
}
