/*
 * Base visual for located graph vertices that keeps the Rhino mapper's ReferencedVisuals registry
 * in step with the vertex's parents. Setting the represented object records a Reference parent
 * from the in-edges and registers this visual under each mapped parent's GUID. ParentChanged
 * events from a represented Reference update that registry. RefreshChildrenLocation sends real
 * transforms to registered dependents, and removal and disposal take this visual out again.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.UI.Display;
using RENDALOR.Objects;
using RENDALOR.Runtime;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects
{
    public abstract class ObjectGraphVertexVisual<T> : ObjectGraphEntityVisual<T>, IRhinoLocatedVisual, IRhinoReferencedVisual
            where T : class, IObjectGraphVertex, ILocatable
    {
        /// <summary>
        /// Set after every refresh call, even when no children were notified.
        /// </summary>
        public Plane? LastLocationKnownByChildren { get; protected set; }
        
        public Reference Reference { get; protected set; }

        public abstract void ReferenceMoved(Reference reference, Transform? toNewReferenceLocation);

        public override bool TrySetRepresentedObject(IVisualMapper mapper, T represented)
        {
            // Unhook the old Reference first so its events stop reaching this visual.
            if (Represented != null
                    && Represented is Reference reference)
            {
                reference.ParentChanged -= OnParentChanged;
            }
            // Vertices outside the session graph are rejected without calling the base.
            if (!Session.Current.ObjectGraph.ContainsVertex(represented))
                return false;
            if (base.TrySetRepresentedObject(mapper, represented))
            {
                if (Represented is Reference r)
                {
                    // Removing before adding keeps one subscription when the same Reference is set
                    // twice.
                    r.ParentChanged -= OnParentChanged;
                    r.ParentChanged += OnParentChanged;
                }
                // Cleared so a vertex without a Reference parent keeps no stale value; with
                // several Reference sources, the last one wins.
                Reference = null;
                if (Session.Current.ObjectGraph.TryGetInEdges(represented, out var connections))
                {
                    foreach (var connection in connections)
                    {
                        if (connection.Source is Reference referenceParent)
                            Reference = referenceParent;
                        // A source is registered only if the mapper already has a visual for it.
                        if (mapper.TryGetVisual(connection.Source, out var parentVisual))
                            ((RhinoVisualMapper)mapper).ReferencedVisuals.Add(connection.Source.Identity.GUID, this);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves this visual's registry entries from old parents to non-null new parents, then
        /// clears the cache; the finally resets IsCacheUpdating even if a step throws.
        /// </summary>
        protected void OnParentChanged(object sender, VertexParentsChangedArguments e)
        {
            try
            {
                IsCacheUpdating = true;
                var mapper = (RhinoVisualMapper)Mapper;
                foreach (var oldParent in e.OldParents)
                {
                    mapper.ReferencedVisuals.Remove(this, oldParent.Identity.GUID);
                }
                foreach (var newParent in e.NewParents.Where((np) => np != null))
                {
                    mapper.ReferencedVisuals.Add(newParent.Identity.GUID, this);
                }
                ClearCache();
            }
            finally
            {
                IsCacheUpdating = false;
            }
        }

        public void RefreshChildrenLocation(System.Nullable<Transform> transformation)
        {
            HashSet<IReferencedVisual> referencedVisuals;
            // Identity and Unset count as no movement, so children are notified only of a real
            // transform and only if some are registered.
            if (transformation is Transform transform
                    && !transformation.Equals(Transform.Identity)
                    && !transformation.Equals(Transform.Unset)
                    && ((RhinoVisualMapper)Mapper).ReferencedVisuals.TryGetReferencedVisuals(Represented.Identity.GUID, out referencedVisuals))
            {
                // Loops over a copy, so changes to the set during ReferenceMoved don't affect
                // iteration; the argument is null unless this vertex is a Reference.
                foreach (var v in referencedVisuals.OfType<IRhinoReferencedVisual>().ToList())
                {
                    v.ReferenceMoved(Represented as Reference, transformation);
                }
            }
            LastLocationKnownByChildren = Location;
        }

        public override bool FinalizeRemoval()
        {
            VisualHelpers.FinalizeReferencedVisualRemoval(this);
            return base.FinalizeRemoval();
        }

        public override void Dispose()
        {
            var referenceRep = Represented as Reference;
            if (referenceRep is Reference reference)
            {
                reference.ParentChanged -= OnParentChanged;
                // Registry removal is skipped while IsBeingRemoved is set.
                if (!IsBeingRemoved)
                {
                    ((RhinoVisualMapper)Mapper).ReferencedVisuals.Remove(this, referenceRep.Identity.GUID);
                }
            }
            base.Dispose();
        }
    }
}
