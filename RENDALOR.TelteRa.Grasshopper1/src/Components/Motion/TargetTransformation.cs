/*
 * Re-orients one chosen axis of a cloned motion target, either toward a fixed vector or toward the
 * tangent of a curve or the normal of a mesh or poly-surface at the closest point. Each public
 * method clones its input and replaces the alias only when a non-empty one is given. The
 * guide-based methods share a validation and setup helper. They then run a private per-frame
 * extension on every waypoint and finally on the main frame, collecting the closest guide point
 * and direction for each into parallel output lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Alerts;
using RENDALOR.Motion.Settings;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
// ReSharper disable PossibleNullReferenceException

namespace RENDALOR.TelteRa.Grasshopper1.Components.Motion
{
    using RENDALOR.Runtime.Converters;

    /// <summary>
    /// The public methods are exposed as transform components through the reflection attributes.
    /// The private extension helpers lower down can be called only from inside this class.
    /// </summary>
    public static class TargetTransformation
    {
        /// <summary>
        /// Used in place of a null Waypoints collection so the alignment loops run zero times
        /// instead of throwing.
        /// </summary>
        private static readonly IEnumerable<CompositeFrame> _noWaypoints = Enumerable.Empty<CompositeFrame>();
        
        #region Target(Parallel to Vector)

        /// <summary>
        /// All four public methods carry the same FunctionSuite id, which groups them into one
        /// suite; only this attribute declares the suite's name and description.
        /// </summary>
        [FunctionCategory("2c1ace9f-a7b3-4e68-8345-72af3bb9df29")]
        [FunctionSubcategory("cea176e0-4c43-45f7-ae14-63ab6f79009a")]
        [FunctionSet("d93aa582-1f30-4170-a33b-ff3015f854e5", "Align Parallel To Vector", "Parallel", "Aligns the specified axis of the target with the given direction vector.", 0, "", null)]
        [Function("{CBFDA331-5D92-4946-B416-379E7499BDAA}", "Parallel", "Parallel", "", 0, "", false, null)]
        [FunctionSuite("{32A226CB-45CA-447D-A5F8-3184954D3FF8}", "Transform Target", "Transform", "Modifies the position and/or orientation of a target.", -1, "Transform Target")]
        public static void ParallelTo(
            [Signature("Target", "Target", "", -1, "", false)] Target instance,
            [Default(null)] string alias,
            Rhino.Geometry.Vector3d direction,
            [Default(Axis.Z)] Axis axis,
            [Default(false)] bool flip,
            [Default(false)] bool project,

            [Rendered] out Target target)
        {
            // A null instance gives a null output and an early return with no error, unlike the
            // guide-based methods, which throw.
            target = instance?.Clone();

            if (target == null)
                return;

            // A null or empty alias keeps whatever alias the clone carried over.
            if (!string.IsNullOrEmpty(alias))
                target.Identity.Alias = alias;

            // The Rhino direction is converted to the library's vector type; axis, flip and
            // project are forwarded unchanged.
            target.AlignAxis(Converter<Spatial.Vector3D, Rhino.Geometry.Vector3d>.To(direction), axis, flip, project, true);
        }
        #endregion

        /// <summary>
        /// Shared setup for the guide-based transforms. It validates the input, clones it into
        /// target and allocates the two lists that callers fill in step, one point and one vector
        /// per aligned frame. instance is passed by ref but never reassigned here.
        /// </summary>
        private static void InitializeGuideBasedTransformation(ref Target instance, ref Target target, out List<Rhino.Geometry.Point3d> onGuide, out List<Rhino.Geometry.Vector3d> onGuideProperty)
        {
            // Throws ArgumentInvalidAlert for a null target, a missing frame or Cartesian frame,
            // or one whose IsValid is false. The closest-point lookups below need the frame's
            // Cartesian world location.
            if (instance?.Frame?.CartesianFrame == null || !instance.Frame.CartesianFrame.IsValid)
                throw new ArgumentInvalidAlert("The target cannot be transformed.", "The target is not specified in Cartesian space.");

            target = instance?.Clone();
            onGuide = new List<Rhino.Geometry.Point3d>();
            onGuideProperty = new List<Rhino.Geometry.Vector3d>();
        }

        #region Target(Target Tangent To Curve)
        [Function("{25FD3153-02E6-4BE1-A5F2-3ECD1C996F14}", "Tangent", "Tangent", "", 0, "", false, null)]
        [FunctionSuite("{32A226CB-45CA-447D-A5F8-3184954D3FF8}")]
        [FunctionSet("32dbc1e8-9834-466d-8e19-4380558389eb", "Align Tangent to Curve", "Tangent", "Aligns the specified axis of the target with the tangent of a given curve.", 1, "", null)]
        public static void TangentTo(
            [Signature("Target", "Target", "", -1, "", false)] Target instance,
            [Default(null)] string alias,
            Rhino.Geometry.Curve guide,
            [Default(Axis.Z)] Axis axis,
            [Default(false)] bool flip,
            [Default(false)] bool project,

            [Rendered] out Target target,
            out List<Rhino.Geometry.Point3d> onGuide,
            out List<Rhino.Geometry.Vector3d> tangent)
        {
            // The out parameter must be definitely assigned before it can be passed by ref to the
            // setup helper.
            target = null;

            InitializeGuideBasedTransformation(ref instance, ref target, out onGuide, out tangent);

            if (!string.IsNullOrEmpty(alias))
                target.Identity.Alias = alias;

            // Waypoints are aligned first and the main frame last, so each list holds one entry
            // per waypoint followed by the frame's entry. For two waypoints, both lists get three
            // items, and index 2 belongs to the frame.
            foreach (var wp in target.Waypoints ?? _noWaypoints)
            {
                wp.AlignAxisTangentTo(axis, flip, guide, project, out var tPoint, out var tangentVector);
                onGuide.Add(tPoint);
                tangent.Add(tangentVector);
            }

            // The frame's entry is always appended, so the lists have at least one item even when
            // there are no waypoints.
            target.Frame.AlignAxisTangentTo(axis, flip, guide, project, out var point, out var frameTangent);
            onGuide.Add(point);
            tangent.Add(frameTangent);
        }

        /// <summary>
        /// Finds the closest point on the curve to the frame's world position and the tangent
        /// there, then rotates the frame so the chosen axis follows that tangent. The point and
        /// tangent are returned so the caller can report them.
        /// </summary>
        private static void AlignAxisTangentTo(this CompositeFrame frame, Axis axis, bool flip, Rhino.Geometry.Curve curve, bool project,
            out Rhino.Geometry.Point3d point, out Rhino.Geometry.Vector3d tangent)
        {
            tangent = TelteRa.RhinoCommon5.Spatial.Helpers.PlaneHelpers.GetClosestTangent(
                Converter<Vector3D, Rhino.Geometry.Point3d>.From(frame.CartesianFrame.LocationInWorld().Position),
                curve, out point);

            frame.AlignAxis(axis, flip, Converter<Vector3D, Rhino.Geometry.Vector3d>.To(tangent), project, true);
        }
        #endregion

        #region Target(Normal To Mesh)

        [FunctionSet("c1b3e2f5-f42d-4465-bc48-fef9dc5ef35d", "Align Normal To Mesh", "Normal", "Aligns the specified axis of the target with the normal of a given mesh geometry.", 2, "", null)]
        [FunctionSuite("{32A226CB-45CA-447D-A5F8-3184954D3FF8}")]
        [Function("{4FD84E6F-BA6A-448F-87FA-4503593D481F}", "Normal", "Normal", "", 0, "", false, null)]
        public static void NormalTo(
            [Signature("Target", "Target", "", -1, "", false)] Target instance,
            [Default(null)] string alias,
            Rhino.Geometry.Mesh guide,
            [Default(Axis.Z)] Axis axis,
            [Default(false)] bool flip,
            [Default(false)] bool project,

            [Rendered] out Target target,
            out List<Rhino.Geometry.Point3d> onGuide,
            out List<Rhino.Geometry.Vector3d> normal)
        {
            target = null;

            // The setup helper throws on an invalid target, so target is non-null from here on.
            InitializeGuideBasedTransformation(ref instance, ref target, out onGuide, out normal);

            if (!string.IsNullOrEmpty(alias))
                target.Identity.Alias = alias;

            // Follows the same waypoints-then-frame order as the tangent variant, keeping both
            // output lists aligned by index.
            foreach (var wp in target.Waypoints ?? _noWaypoints)
            {
                wp.AlignAxisNormalTo(axis, flip, guide, project, out var intersection, out var normalVector);
                // The mesh lookup returns a MeshPoint, which Mesh.PointAt turns into a Rhino point
                // before it is recorded.
                onGuide.Add(guide.PointAt(intersection));
                normal.Add(normalVector);
            }

            target.Frame.AlignAxisNormalTo(axis, flip, guide, project, out var point, out var frameNormal);
            // The frame's MeshPoint is converted the same way, so onGuide holds plain points
            // throughout.
            onGuide.Add(guide.PointAt(point));
            normal.Add(frameNormal);
        }

        /// <summary>
        /// Mesh counterpart of the tangent helper. It uses the same world-position lookup, but the
        /// closest-normal helper on the mesh supplies the direction and a MeshPoint.
        /// </summary>
        private static void AlignAxisNormalTo(this CompositeFrame frame, Axis axis, bool flip, Rhino.Geometry.Mesh mesh, bool project,
            out Rhino.Geometry.MeshPoint point, out Rhino.Geometry.Vector3d normal)
        {
            normal = TelteRa.RhinoCommon5.Spatial.Helpers.PlaneHelpers.GetClosestNormal(
                Converter<Vector3D, Rhino.Geometry.Point3d>.From(frame.CartesianFrame.LocationInWorld().Position),
                mesh, out point);

            frame.AlignAxis(axis, flip, Converter<Vector3D, Rhino.Geometry.Vector3d>.To(normal), project, true);
        }
        #endregion

        #region Target(Normal To Surface)

        [FunctionSuite("{32A226CB-45CA-447D-A5F8-3184954D3FF8}")]
        [Function("{345A31BC-A2C1-46F9-BA6D-FD43A02248A8}", "Normal", "Normal", "", 0, "", false, null)]
        [FunctionSet("eed0f2f7-f564-4b3c-a0aa-6c947b77b755", "Align Normal To Surface", "Normal", "Aligns the specified axis of the target with the normal of a given poly-surface geometry.", 3, "", null)]
        public static void NormalTo(
            [Signature("Target", "Target", "", -1, "", false)] Target instance,
            [Default(null)] string alias,
            Rhino.Geometry.Brep guide,
            [Default(Axis.Z)] Axis axis,
            [Default(false)] bool flip,
            [Default(false)] bool project,

            [Rendered] out Target target,
            out List<Rhino.Geometry.Point3d> onGuide,
            out List<Rhino.Geometry.Vector3d> normal)
        {
            target = null;

            InitializeGuideBasedTransformation(ref instance, ref target, out onGuide, out normal);

            if (!string.IsNullOrEmpty(alias))
                target.Identity.Alias = alias;

            // Overload resolution on the Brep guide selects the poly-surface extension below
            // rather than the mesh one.
            foreach (var wp in target.Waypoints ?? _noWaypoints)
            {
                wp.AlignAxisNormalTo(axis, flip, guide, project, out var point, out var normalVector);
                onGuide.Add(point);
                normal.Add(normalVector);
            }

            target.Frame.AlignAxisNormalTo(axis, flip, guide, project, out var intersection, out var frameNormal);
            // Here the Brep lookup already yields a Point3d, so it is recorded directly without
            // conversion.
            onGuide.Add(intersection);
            normal.Add(frameNormal);
        }

        /// <summary>
        /// Poly-surface counterpart of the mesh helper. The closest point comes back as a Point3d,
        /// and the frame's chosen axis is aligned with the surface normal found there.
        /// </summary>
        private static void AlignAxisNormalTo(this CompositeFrame frame, Axis axis, bool flip, Rhino.Geometry.Brep brep, bool project,
            out Rhino.Geometry.Point3d point, out Rhino.Geometry.Vector3d normal)
        {
            normal = TelteRa.RhinoCommon5.Spatial.Helpers.PlaneHelpers.GetClosestNormal(
                Converter<Vector3D, Rhino.Geometry.Point3d>.From(frame.CartesianFrame.LocationInWorld().Position),
                brep, out point);

            frame.AlignAxis(axis, flip, Converter<Vector3D, Rhino.Geometry.Vector3d>.To(normal), project, true);
        }
        #endregion
    }
}
