/*
 * Specializes the generic object builder base for Procedures.Procedure, adding only constructors
 * that forward nothing, a document or a cluster to the base.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders
{
    public class GHC_ProcedureBuilder : GHC_ObjectBuilderBase<Procedures.Procedure>
    {
        #region Constructors
        public GHC_ProcedureBuilder() {}
        public GHC_ProcedureBuilder(GH_Document document) : base(document) {}
        public GHC_ProcedureBuilder(GH_Cluster cluster) : base(cluster) {}
        #endregion
    }
}
