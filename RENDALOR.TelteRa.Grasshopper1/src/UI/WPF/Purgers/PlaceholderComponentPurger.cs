/*
 * Removes placeholder components from a Grasshopper document and, recursively, from the documents
 * of the clusters it contains. The placeholder type is looked up by name through reflection, and
 * only on Grasshopper 7 or later; without it nothing is done. A top-level document is backed up
 * first, and the purge stops if that backup fails. Solutions stay off during removal and are
 * turned back on only if they were on before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

using RENDALOR.TelteRa.Grasshopper1.Components;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Purgers
{
    class PlaceholderComponentPurger
    {
        public PlaceholderComponentPurger()
        {
        }
        public void Purge(GH_Document document, bool isCluster)
        {
            if (!TryGetPlaceholderType(out Type placeholderType)) return;

            List<IGH_DocumentObject> PlaceHolders = document.Objects?.Where(o => o.GetType() == placeholderType).ToList();
            List<GH_Cluster> ChildClusters = document.Objects?.OfType<GH_Cluster>().ToList();

            if (PlaceHolders.Count < 1 && ChildClusters.Count < 1) return;

            // Only the top-level call saves a backup; nested cluster documents recurse with
            // isCluster set to true.
            if (!isCluster && !new GH_DocumentIO(document).SaveBackup()) return;

            bool enable = GH_Document.EnableSolutions;
            try
            {
                GH_Document.EnableSolutions = false;
                document.RemoveObjects(PlaceHolders, false);

                Dictionary<Guid, GH_Cluster> Clusters = new Dictionary<Guid, GH_Cluster>();

                // Only the first cluster seen for each DocumentId is kept, so each cluster
                // document is purged once.
                foreach (GH_Cluster cluster in ChildClusters)
                {
                    if (!Clusters.ContainsKey(cluster.DocumentId)) Clusters[cluster.DocumentId] = cluster;
                }

                foreach (KeyValuePair<Guid, GH_Cluster> cluster in Clusters)
                {
                    // The nested call reads EnableSolutions while it is already false, so its
                    // finally leaves it off and only the outermost call restores it.
                    Purge(cluster.Value.GetDocument(), true);
                }
            }
            finally
            {
                if (enable)
                {
                    GH_Document.EnableSolutions = true;
                }
            }
        }

        private bool TryGetPlaceholderType(out Type placeholderType)
        {
            placeholderType = null;
            try
            {
                Assembly assembly = Assembly.GetAssembly(typeof(GH_Document));
                if (assembly.GetName().Version.Major >= 7)
                {
                    // Any lookup failure, including an exception swallowed below, leaves the type
                    // null and makes this return false.
                    placeholderType = Type.GetType("Grasshopper.Kernel.Components.GH_PlaceholderComponent, " + assembly.FullName);
                }
            }
            catch (Exception)
            {
            }

            return placeholderType != null;
        }
    }
}
