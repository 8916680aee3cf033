/*
 * Local read-write store for part packages, kept under the user installation folder. It converts
 * part payloads with the part serialization helper before handing them to the base cache. The
 * default instance is the one PartRepository uses for downloads.
 */
using System.IO;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Resources;
using RENDALOR.Serialization;

namespace RENDALOR.Catalogs
{
    public class PartRepositoryCache : CatalogRepositoryCache<PartCatalogItem, Objects.Parts.Part>
    {
        #region Static Fields

        private static PartRepositoryCache _default;

        #endregion

        #region Constructors

        public PartRepositoryCache(string name, string uri, Permission access = Permission.ReadAndWrite) : base(name, uri, access) { }

        #endregion

        #region Properties - Accessors

        public override bool IsUserRepository => !Equals(_default);

        /// <summary>
        /// Created on first access with the parts folder name and path; later reads return the same
        /// instance.
        /// </summary>
        internal static PartRepositoryCache Default => _default ?? (_default = new PartRepositoryCache(Folders.Parts,
            Path.Combine(RENDALOR_InstallationPaths.UserInstallationFolder, Folders.Parts), Permission.ReadAndWrite));

        #endregion

        #region Methods - Overrides

        protected override bool Serialize(string path, CatalogItem item, ICataloguable payload = null)
        {
            if (!(payload is null))
            {
                var part = payload as Objects.Parts.Part;

                // A payload that is not a Part leaves the state null, so it is serialized as if no
                // payload were given.
                var state = part is null ? null : Serialization.Helpers.InitializePartSerialization(part);

                var result = base.Serialize(path, item, state);

                return result;
            }

            return base.Serialize(path, item);
        }

        #endregion
    }
}
