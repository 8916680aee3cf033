/*
 * Toolbar proxy that specializes the base creation logic with ProcedureParameter as the output
 * type. A hovered or selected cluster with such an output, or a selected hook fed by one, yields a
 * GHC_ProcedureBuilder.
 */
using System;
using System.Linq;
using System.Windows;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.Extensibility;
using RENDALOR.UI.Primitives;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Programming;
using RENDALOR.TelteRa.Grasshopper1.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders
{
    internal class RENDALOR_ProcedureBuilderProxy : RENDALOR_ObjectBuilderProxyBase<ProcedureParameter>
    {
        /// <summary>
        /// Fixed identity passed to the base proxy as this component's Guid.
        /// </summary>
        internal static Guid Id = new Guid("{2FB01072-FCB1-4D57-B322-978E9D7230FF}");

        public RENDALOR_ProcedureBuilderProxy()
            : base(
                type: default,
                identity: Id,
                name: ToolbarManager.OrderName("Create Procedure Builder", 0),
                nickname: "Procedure",
                description: "Attempts to create a procedure builder from the selection. If dropped on a cluster, it will attempt to convert " +
                             "this cluster to a user-defined procedure builder.",
                category: RENDALOR.TelteRa.Grasshopper1.Resources.Toolbar.ToolbarName_Main,
                subcategory: RENDALOR.TelteRa.Grasshopper1.Resources.Toolbar.CategoryName_Programming)
        {
        }

        /// <summary>
        /// Builds the procedure builder from the cluster the base class chose.
        /// </summary>
        public override IGH_ObjectBuilder CreateFromCluster(GH_Cluster cluster) => new GHC_ProcedureBuilder(cluster);

        /// <summary>
        /// Builds from the whole document, used when the base class found a matching selected
        /// output hook.
        /// </summary>
        public override IGH_ObjectBuilder CreateFromDocument(GH_Document document) => new GHC_ProcedureBuilder(document);
    }
}
