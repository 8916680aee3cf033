/*
 * Keeps a concurrent dictionary from reference Guids to sets of visuals. Callers register a visual
 * under an id, look up every visual for an id, and unregister a visual from one id or from all of
 * them.
 */
#region Using Directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Unity;

#endregion

namespace RENDALOR.UI.Display
{
    // == Referenced Visual Management ==
    public class ReferencedVisualManager
    {
        #region Properties

        public IVisualMapper Mapper { get; protected set; }
        /// <summary>
        /// Each key owns one HashSet, and a key is dropped only when Remove is given that key and
        /// its set becomes empty.
        /// </summary>
        protected internal ConcurrentDictionary<Guid, HashSet<IReferencedVisual>> Register { get; } = new ConcurrentDictionary<Guid, HashSet<IReferencedVisual>>();

        #endregion

        #region Methods

        public void Add(Guid referenceId, IReferencedVisual visual)
        {
            if (Register.TryGetValue(referenceId, out var visuals))
            {
                // Removing first makes the set keep this instance rather than an earlier visual
                // that compares equal, because HashSet.Add leaves an existing equal element in
                // place.
                visuals.Remove(visual);
                visuals.Add(visual); return;
            }
            Register[referenceId] = new HashSet<IReferencedVisual> { visual };
        }
        public void Remove(IReferencedVisual visual, Guid? referenceId = null)
        {
            if (referenceId != null)
            {
                if (Register.TryGetValue(referenceId.Value, out var visuals))
                {
                    visuals.Remove(visual);
                    if (visuals.Count > 0) return;
                    Register.TryRemove(referenceId.Value, out _);
                    return;
                }
            }
            // A null id, or an id that is not registered, falls through to here, and the visual is
            // removed from every set.
            foreach (var visuals in Register.Values) visuals.Remove(visual);
        }
        public bool TryGetReferencedVisuals(Guid referenceId, out HashSet<IReferencedVisual> visuals) => Register.TryGetValue(referenceId, out visuals);

        #endregion
    }
}
