/*
 * Groups one or more procedure repositories into a single catalog of procedure items.
 */
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Procedures;

namespace RENDALOR.Catalogs
{
    public class ProcedureCatalog : Catalog<ProcedureCatalogItem, Procedure>
    {
        #region Constructors

        public ProcedureCatalog(params ProcedureRepository[] repositories) : base(repositories) { }

        #endregion

        #region Methods

        /// <summary>
        /// Internal, so only code in this assembly can swap the tag graph the catalog uses.
        /// </summary>
        internal void SetTagGraph(ITagGraph graph) { Tags = graph; }

        #endregion
    }
}
