/*
 * Groups one or more part repositories into a single catalog of part items.
 */
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Objects.Parts;

namespace RENDALOR.Catalogs
{
    public class PartCatalog : Catalog<PartCatalogItem, Part>
    {
        #region Constructors

        public PartCatalog(params PartRepository[] repositories) : base(repositories) { }

        #endregion

        #region Methods

        /// <summary>
        /// Internal, so only this assembly can replace the catalog's tag graph after construction.
        /// </summary>
        internal void SetTagGraph(ITagGraph graph) { Tags = graph; }

        #endregion
    }
}
