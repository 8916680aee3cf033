/*
 * Combines several member bodies into one body whose mesh lists hold copies of each member's
 * meshes, moved by that member's stored placement. Each of the three detail levels is built only
 * when its getter finds the cached list null. Adding or removing a member clears every cached
 * level and tree level, so the next getter call rebuilds from the current members.
 */
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Spatial
{
    public class BodyGroup : Body
    {
        public override IReadOnlyList<Mesh> Volumetric
        {
            get
            {
                if (DetailLevels[0] == null)
                    RefreshMeshes(RepresentationLevel.Volumetric);

                return DetailLevels[0];
            }
        }

        public override IReadOnlyList<Mesh> LowResolution
        {
            get
            {
                if (DetailLevels[1] == null)
                    RefreshMeshes(RepresentationLevel.Low);

                return DetailLevels[1];
            }
        }

        public override IReadOnlyList<Mesh> HighResolution
        {
            get
            {
                if (DetailLevels[2] == null)
                    RefreshMeshes(RepresentationLevel.High);

                return DetailLevels[2];
            }
        }

        private readonly Dictionary<Body, MatrixFrame> _relativeTransformations = new Dictionary<Body, MatrixFrame>();

        /// <summary>
        /// A body that is already present is ignored and keeps its first placement, so the cache
        /// stays valid.
        /// </summary>
        public void Add(Body body, MatrixFrame relativeLocation)
        {
            if (_relativeTransformations.TryGetValue(body, out _))
                return;

            _relativeTransformations[body] = relativeLocation;
            ClearCache();
        }

        public void Remove(Body body)
        {
            // The cache is cleared only when the body was actually a member.
            if (_relativeTransformations.Remove(body))
                ClearCache();
        }

        private void RefreshMeshes(RepresentationLevel level)
        {
            var i = (int) level;

            if (i > DetailLevels.Length - 1)
                return;

            // The existing list is reused and emptied, so callers holding it see the rebuilt
            // contents.
            if (DetailLevels[i] == null)
                DetailLevels[i] = new List<Mesh>();
            else
                DetailLevels[i].Clear();

            foreach (var pair in _relativeTransformations)
            {
                var body = pair.Key;
                var relativeLocation = pair.Value;

                // Each member's lazy getter builds its mesh list at this level if needed; a member
                // whose list is still null adds nothing here.
                var memberMeshes = level == RepresentationLevel.Volumetric ? body.Volumetric
                    : level == RepresentationLevel.Low ? body.LowResolution : body.HighResolution;
                if (memberMeshes == null)
                    continue;

                // Combines the member's placement with the group's Location, then expresses the
                // result relative to the member's own Location.
                var transformation = relativeLocation.Multiply(Location).RelativeTo(body.Location);

                DetailLevels[i].AddRange(memberMeshes.Select(m => m.Transform(transformation)));
            }

            // Called after the list is filled, so the tree for this level is built from the new
            // meshes.
            EnsureTree(level);
        }

        /// <summary>
        /// Clears the tree levels together with the meshes so a later build does not reuse trees
        /// made from old meshes.
        /// </summary>
        private void ClearCache()
        {
            DetailLevels[0] = null;
            DetailLevels[1] = null;
            DetailLevels[2] = null;

            NeutralTreeLevels[0] = null;
            NeutralTreeLevels[1] = null;
            NeutralTreeLevels[2] = null;
        }
    }
}
