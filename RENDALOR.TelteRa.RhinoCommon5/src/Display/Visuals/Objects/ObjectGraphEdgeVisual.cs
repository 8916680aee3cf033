/*
 * Keeps endpoint visuals in step with an edge visual. When the edge is bound, and again when its
 * removal starts successfully, the code removes the visuals for the edge's source and target from
 * the mapper. It then expires the edge's cache and expires the session object graph from the
 * source, and adds both endpoint visuals back. A target that is a Placeholder gets one extra
 * remove-and-re-add before binding.
 */
using RENDALOR.Objects;
using RENDALOR.Runtime;
using RENDALOR.UI.Display;
using QuikGraph;
using Rhino.Display;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects
{
    public abstract class ObjectGraphEdgeVisual<T> : ObjectGraphEntityVisual<T>
        where T : class, IObjectGraphEdge
    {
        public override bool TrySetRepresentedObject(IVisualMapper mapper, T edge)
        {
            var targetIsPlaceholder = edge.Target is Placeholder;

            // All three must hold: the mapper already has a visual for this edge, that visual's
            // represented edge targets a Placeholder, and the incoming edge's target is also a
            // Placeholder.
            if (mapper.TryGetVisual(edge, out var visual) && visual?.Represented is IObjectGraphEdge { Target: Placeholder } visualEdge && targetIsPlaceholder)
            {
                mapper.Remove(visualEdge.Target);
                visualEdge.ExpireCache();
                mapper.Add(visualEdge.Target, true);
            }

            var success = base.TrySetRepresentedObject(mapper, edge);

            if (success)
            {
                RebuildNeighboringVisuals(mapper, edge);
            }

            return success;
        }

        public override bool InitializeRemoval()
        {
            var toReturn = base.InitializeRemoval();

            if (toReturn)
            {
                RebuildNeighboringVisuals(Mapper, Represented);
            }

            return toReturn;
        }

        /// <summary>
        /// The endpoints come out of the mapper before the edge cache and graph are expired, and go
        /// back in only afterwards.
        /// </summary>
        protected void RebuildNeighboringVisuals(IVisualMapper mapper, IObjectGraphEdge edge)
        {
            mapper.Remove(edge.Source);
            mapper.Remove(edge.Target);

            edge.ExpireCache();
            Session.Current.ObjectGraph.ExpireFrom(edge.Source);

            mapper.Add(edge.Source, true);
            mapper.Add(edge.Target, true);
        }
    }
}
