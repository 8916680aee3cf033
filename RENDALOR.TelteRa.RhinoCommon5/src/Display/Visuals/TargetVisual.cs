/*
 * Draws a target in the Rhino viewport as a coordinate frame, with a half-size frame for each of
 * its waypoints. Cache converts the target frame and its waypoints to world planes, and
 * EnsureCache first brings the visual of the host reference up to date. When that reference moves,
 * ReferenceMoved transforms the cached planes in place, or clears the cache if no transform is
 * given. The visual is registered in the mapper's referenced-visual table, keyed by the
 * reference's GUID, when its represented object is set, and is removed from it on removal.
 */
using RENDALOR.Motion.Settings;
using RENDALOR.Spatial;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Display;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals
{
    using RENDALOR.Runtime.Converters;
    [Visual(typeof(Target))]
    public class TargetVisual : LocatedVisual<Target>, IEquatable<IVisual>, IRhinoReferencedVisual
    {
        #region props

        private Plane _location;
        private List<Plane> _wayPoints;

        /// <summary>
        /// Host of the target's Cartesian frame; null if any link in that chain is null.
        /// </summary>
        public RENDALOR.Objects.Reference Reference => Represented?.Frame?.CartesianFrame?.Host;

        private bool HasWayPoints => Represented?.Waypoints?.Count > 0;

        #endregion

        #region visual

        public override Plane Location { get => _location; protected set => _location = value; }

        public override bool CanBeOptimized { get; protected set; }

        public override bool TrySetRepresentedObject(IVisualMapper mapper, Target represented)
        {
            var (set, frame) = (
                base.TrySetRepresentedObject(mapper, represented),  // set represented object.
                represented?.Frame?.CartesianFrame                  // get reference frame
                );

            // Registration happens only when the base accepted the object and a host reference
            // exists.
            if (set && Reference != null)                           // if represented and have reference
                ((RhinoVisualMapper)Mapper).ReferencedVisuals       // add to referenced visuals
                    .Add(Reference.Identity.GUID, this);            // using reference guid as key

            return set;
        }

        public override bool FinalizeRemoval()
        {
            VisualHelpers.FinalizeReferencedVisualRemoval(this);    // remove from referenced visuals if any
            return base.FinalizeRemoval();
        }

        #endregion

        #region cache

        public override void ClearCache()
        {
            base.ClearCache();
            _wayPoints = null;                          // reset waypoints.
        }

        public override bool EnsureCache()
        {
            if(Reference != null)
            {
                // The referenced visual is cached only when it is neither cached nor already
                // updating, so an update in progress is not re-entered.
                if (Mapper.TryGetVisual(Reference, out IVisual ref_visual)
                    && ref_visual is IRhinoLocatedVisual ref_located
                    && ((IRhinoVisual)ref_located).IsCached == false
                    && ((IRhinoVisual)ref_located).IsCacheUpdating == false)
                        ((IRhinoVisual)ref_located).EnsureCache();
            }
            return base.EnsureCache();                  // update location if need be.
        }

        public override bool Cache()
        {
            _location = Converter<MatrixFrame, Plane>.From(Represented.Frame.CartesianFrame.LocationInWorld(false));
            if (HasWayPoints)
                _wayPoints = Represented.Waypoints.Select(
                    waypoint => Converter<MatrixFrame, Plane>.From(waypoint.CartesianFrame.LocationInWorld(false)))
                .ToList();
            // A default plane counts as a failed cache.
            return _location != default(Plane);
        }

        #endregion

        #region mutation

        public void ReferenceMoved(RENDALOR.Objects.Reference reference, Transform? toNewReferenceLocation)
        {
            if(object.Equals(Reference, reference))
            {
                // An uncached visual has nothing to move; its next cache computes fresh positions.
                if (IsCached == false) return;                             // ignore if not cached.

                try
                {
                    // The finally block resets this flag on every exit, including the early return
                    // after ClearCache.
                    IsCacheUpdating = true;

                    if (toNewReferenceLocation.HasValue is false)          // clear cache if can't actually transform.
                    {
                        ClearCache();
                        return;
                    }

                    // _location is a field, so Transform changes the stored plane directly.
                    _location.Transform(toNewReferenceLocation.Value);   // move location

                    if(_wayPoints?.Count > 0)
                        for (int i = 0; i < _wayPoints.Count; i++)          // move waypoints
                        {
                            // Plane is a struct, so Transform alters only this copy; writing it
                            // back to the list keeps the change.
                            var waypoint = _wayPoints[i];
                            waypoint.Transform(toNewReferenceLocation.Value);
                            _wayPoints[i] = waypoint;
                        }
                }
                finally { IsCacheUpdating = false; }
            }
        }

        #endregion

        #region rendering

        protected override void RenderWireframe(DisplayPipeline pipeline)
        {
            // Selected targets draw axes twice as thick: 2 instead of 1.
            int diameter = IsSelected ? 2 : 1;
            double size = GetFrameSize();
            // Waypoint frames use half the frame size, e.g. a size of 10 gives waypoint axes of
            // length 5.
            if (_wayPoints?.Count > 0)
                foreach (Plane point in _wayPoints)
                    VisualHelpers.DrawFrameAxes(pipeline, point, size * 0.5, diameter, diameter, diameter,
                                                XColor, YColor, ZColor);
            
            // An invalid location, such as one left at its default, is not drawn.
            if (_location.IsValid)
                VisualHelpers.DrawFrameAxes(pipeline, _location, size, diameter, diameter, diameter,
                                            XColor, YColor, ZColor);
        }

        /// <summary>
        /// Reports meshes as rendered without drawing any, because targets only have a wireframe.
        /// </summary>
        public override bool TryRenderMeshes(DisplayPipeline pipeline, DisplayMaterial material = null) => 
            true;

        protected override void RenderMeshes(DisplayPipeline pipeline, DisplayMaterial material = null)
        { }

        #endregion
    }
}
