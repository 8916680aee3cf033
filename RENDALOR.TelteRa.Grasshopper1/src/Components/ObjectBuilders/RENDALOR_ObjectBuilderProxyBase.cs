/*
 * Chooses what a builder is created from when the toolbar object is placed. It takes the cluster
 * under the canvas cursor, or else a single selected cluster, and builds from that cluster if any
 * of its outputs is a T. Failing that, it builds from the whole document when some selected
 * cluster output hook's first source is a T. Subclasses supply both construction methods, and a
 * GHC_Dummy is returned when neither source applies.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using Grasshopper;
using Grasshopper.Kernel;
using RENDALOR.Extensibility;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders.Inputs;
using Cluster = Grasshopper.Kernel.Special.GH_Cluster;

namespace RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders
{
    internal abstract class RENDALOR_ObjectBuilderProxyBase<T> : RENDALOR_Proxy where T: IGH_Param
    {
        public abstract IGH_ObjectBuilder CreateFromCluster(Grasshopper.Kernel.Special.GH_Cluster cluster);

        public abstract IGH_ObjectBuilder CreateFromDocument(GH_Document document);

        /// <summary>
        /// The type argument is not used; the base receives null in its place.
        /// </summary>
        public RENDALOR_ObjectBuilderProxyBase(
          Type type, Guid identity, string name, string nickname, string description, string category,
          string subcategory, GH_Exposure exposure = GH_Exposure.hidden, bool isObsolete = false)
          : base(null, identity, name, nickname, description, category, subcategory, exposure, isObsolete)
        {
        }

        public override IGH_DocumentObject CreateInstance()
        {
            // If we're in a cluster, provide some context about that
            System.Drawing.PointF? cursorPosition = Instances.ActiveCanvas?.CursorCanvasPosition;
            IGH_DocumentObject instance = null;
            IGH_DocumentObject hovered = null;
            GH_Document document = Instances.ActiveCanvas?.Document;

            // Check whether or not the cursor hovers over a cluster
            if (cursorPosition.HasValue && document != null)
            {
                // TopLevelObject maps a hit inside nested content to the object that sits directly
                // in the document.
                var relevant = document.RelevantObjectAtPoint(cursorPosition.Value, GH_RelevantObjectFilter.ClustersOnly);
                hovered = relevant == null ? null : relevant.TopLevelObject;
            }

            Cluster selectedCluster;

            if (hovered != null)
            {
                // A hovered object wins over the selection; if it is not a cluster this gives null
                // and the selection is not checked for a cluster.
                selectedCluster = hovered as Cluster;
            }
            else if (document?.SelectedObjects()?.Count == 1)
            {
                selectedCluster = document?.SelectedObjects()?.
                    OfType<Cluster>().FirstOrDefault();
            }
            else
            {
                selectedCluster = null;
            }

            if (selectedCluster != null && selectedCluster.Params.Output.Any(output => output is T))
            {
                instance = CreateFromCluster(selectedCluster);
            }
            // There is no usable cluster. Look whether we have a matching cluster output selected
            else if (document != null && document.SelectedCount > 0)
            {
                GH_ClusterOutputHook selectedHook = null;

                foreach (var selected in document.SelectedObjects())
                {
                    var hook = selected as GH_ClusterOutputHook;
                    // Only each hook's first source is tested, and the loop stops at the first
                    // match.
                    if (hook != null && hook.Sources.FirstOrDefault() is T)
                    {
                        selectedHook = hook;
                        break;
                    }
                }

                // The matching hook only gates creation; the builder receives the whole document,
                // not the hook.
                if (selectedHook != null)
                    instance = CreateFromDocument(document);
            }
            
            // GHC_Dummy keeps the return value non-null when no cluster or hook qualified.
            return instance ?? new GHC_Dummy();
        }
    }
}
