using RENDALOR.Runtime;
using RENDALOR.Spatial;
using Rhino.Geometry;
using Mesh = Rhino.Geometry.Mesh;
// ReSharper disable StaticMemberInGenericType

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers {
    /// <summary>
    /// Contains the extension methods for RENDALOR.Spatial data models and operations.
    /// </summary>
    public static class PlaneHelpers {
        /// <summary>
        /// Calculates the transformation <see cref="Transform"/> between this and another <see cref="Plane"/>.
        /// </summary>
        /// <param name="from">The original <see cref="Plane"/>.</param>
        /// <param name="to">The target <see cref="Plane"/>.</param>
        /// <returns>The transformation</returns>
        public static Transform GetTransformTo(this Plane from, Plane to) {
            return GetTransform(from, to);
        }

        /// <summary>
        /// Returns a transform that maps geometry expressed in plane from onto plane to. Equality
        /// is exact component comparison, so planes that differ only by rounding still take the
        /// full path below.
        /// </summary>
        public static Transform GetTransform(Plane from, Plane to) {
            if (from == to) return Transform.Identity;
            Transform toWorld;
            // When one side is WorldXY, a single ChangeBasis call is enough; the general case
            // needs two.
            if (from == Plane.WorldXY) {
                if (to == Plane.WorldXY) return Transform.Identity;
                return Transform.ChangeBasis(to, Plane.WorldXY);
            }

            if (to == Plane.WorldXY) return Transform.ChangeBasis(Plane.WorldXY, from);
            // First maps from-plane coordinates into world coordinates.
            toWorld = Transform.ChangeBasis(Plane.WorldXY, from);
            // Matrix products apply right to left, so toWorld runs first and the change into plane
            // to runs second. Swapping the operands composes the two steps in the wrong order.
            return Transform.ChangeBasis(to, Plane.WorldXY) * toWorld;
        }

        /// <summary>
        /// Aligns an axis of this <see cref="Plane"/> to the specified direction vector.
        /// </summary>
        /// <param name="plane">The <see cref="Plane"/>.</param>
        /// <param name="axis">The axis alignment is to be done with.</param>
        /// <param name="flip">If this is true, the direction is reversed before the alignment.</param>
        /// <param name="direction">The direction to which the plane shall be aligned.</param>
        /// <param name="project">If this is true, the direction will be projected onto this <see cref="Plane"/> before the alignment.</param>
        /// <returns>The transformed <see cref="Plane"/>.</returns>
        public static Plane AlignAxis(this Plane plane, Axis axis, bool flip, Vector3d direction, bool project) {
            // Flipping happens before projection, so a flipped direction is projected with its
            // reversed sign.
            var alignedDirection = flip ? -direction : direction;
            var origin = new Point3d(plane.Origin);
            // Projection moves the origin by the direction, drops it back onto the plane and takes
            // the offset from the origin. A direction along the plane normal therefore becomes a
            // zero vector.
            if (project) {
                origin.Transform(Transform.Translation(alignedDirection));
                // For a plane at the origin with Z up, a direction (1, 0, 5) becomes (1, 0, 0).
                alignedDirection = plane.ClosestPoint(origin) - plane.Origin;
            }
            var result = new Plane(plane);
            // The plane normal is used as the second axis that fixes the rotation around the
            // aligned axis. A direction parallel to it cannot span a plane, so the parallel
            // branches build the frame from the direction alone.
            var reference = plane.ZAxis;
            switch (axis) {
                case Axis.X:
                    // IsParallelTo returns 1 or -1 for parallel and antiparallel vectors, and 0
                    // otherwise. Both nonzero cases take this branch.
                    if (reference.IsParallelTo(alignedDirection) != 0) {
                        var normal = new Plane(plane.Origin, alignedDirection);
                        result = new Plane(normal.Origin, normal.ZAxis, normal.YAxis);
                    }
                    else {
                        var aligned = new Plane(plane.Origin, alignedDirection, reference);
                        // Negating the aligned Z keeps the new frame right-handed with the
                        // direction as X.
                        result = new Plane(aligned.Origin, aligned.XAxis, -aligned.ZAxis);
                    }
                    break;
                case Axis.Y:
                    if (reference.IsParallelTo(alignedDirection) != 0) {
                        var normal = new Plane(plane.Origin, alignedDirection);
                        result = new Plane(normal.Origin, normal.XAxis, normal.ZAxis);
                    }
                    else {
                        var aligned = new Plane(plane.Origin, alignedDirection, reference);
                        // The axes are reordered so that the direction ends up as the Y axis of
                        // the result.
                        result = new Plane(aligned.Origin, aligned.ZAxis, aligned.XAxis);
                    }
                    break;
                case Axis.Z:
                    // For Z alignment the reference switches to the X axis, since the Z axis
                    // itself is what gets replaced.
                    reference = plane.XAxis;
                    if (reference.IsParallelTo(alignedDirection) != 0) {
                        result = new Plane(plane.Origin, alignedDirection);
                    }
                    else {
                        var aligned = new Plane(plane.Origin, alignedDirection, reference);
                        // The axes are reordered so that the direction ends up as the Z axis of
                        // the result.
                        result = new Plane(aligned.Origin, aligned.YAxis, aligned.ZAxis);
                    }
                    break;
            }
            // An Axis value without a case returns an unchanged copy of the input plane.
            return result;
        }

        /// <summary>
        /// Gets the closest tangent and the closest point to this <see cref="Point3d"/> on the specified <see cref="Curve"/>.
        /// </summary>
        /// <param name="point">This <see cref="Point3d"/>.</param>
        /// <param name="curve">The <see cref="Curve"/>.</param>
        /// <param name="closestPoint">The closest <see cref="Point3d"/> on the <see cref="Curve"/>.</param>
        /// <returns>The closest tangent to that <see cref="Point3d"/> on the <see cref="Curve"/>.</returns>
        public static Vector3d GetClosestTangent(this Point3d point, Curve curve, out Point3d closestPoint) {
            // The return value of ClosestPoint is ignored. If the search fails, uu keeps its
            // default of 0 and the start of the curve is used.
            curve.ClosestPoint(point, out var uu);
            closestPoint = curve.PointAt(uu);
            // The tangent is unit length, so project=false aligns to a unit direction.
            return curve.TangentAt(uu);
        }

        /// <summary>
        /// Aligns an axis of this <see cref="Plane"/> to the closest tangent <see cref="Vector3d"/> of the <see cref="Plane.Origin"/> to the <see cref="Curve"/>.
        /// </summary>
        /// <param name="plane">The <see cref="Plane"/>.</param>
        /// <param name="axis">The axis <see cref="Axis"/> to align.</param>
        /// <param name="flip">If this is true, the tangent is reversed before the alignment.</param>
        /// <param name="guide">The curve to align to.</param>
        /// <param name="project">If this is true, the tangent is projected onto this <see cref="Plane"/> before the alignment.</param>
        /// <param name="point">The closest point on the <see cref="Curve"/>.</param>
        /// <param name="tangent">The closest tangent on the <see cref="Curve"/>.</param>
        /// <returns>The transformed <see cref="Plane"/> that is <see cref="Axis"/> bin to the tangent of the <see cref="Curve"/>.</returns>
        public static Plane AlignAxisTangentTo(this Plane plane, Axis axis, bool flip, Curve guide, bool project, out Point3d point, out Vector3d tangent) {
            // Uses the plane origin, not any other point of the plane, as the query point on the
            // curve.
            tangent = GetClosestTangent(plane.Origin, guide, out point);
            return AlignAxis(plane, axis, flip, tangent, project);
        }

        /// <summary>
        /// Gets the closest normal and the closest point to this <see cref="Point3d"/> on the specified <see cref="Brep"/>.
        /// </summary>
        /// <param name="point">This <see cref="Point3d"/>.</param>
        /// <param name="brep">The <see cref="Brep"/>.</param>
        /// <param name="closestPoint">The closest <see cref="Point3d"/> on the <see cref="Brep"/>.</param>
        /// <returns>The closest normal to that <see cref="Point3d"/> on the <see cref="Brep"/>.</returns>
        public static Vector3d GetClosestNormal(this Point3d point, Brep brep, out Point3d closestPoint) {
            // Finds the nearest point first, then takes the normal there. This order makes the
            // normal belong to the returned point.
            closestPoint = brep.ClosestPoint(point);
            return brep.GetNormal(closestPoint);
        }

        /// <summary>
        /// Aligns an axis of this <see cref="Plane"/> to the closest normal of the <see cref="Plane.Origin"/> to the <see cref="Brep"/>.
        /// </summary>
        /// <param name="plane">The <see cref="Plane"/>.</param>
        /// <param name="axis">The axis <see cref="Axis"/> to align.</param>
        /// <param name="flip">If this is true, the normal is reversed before the alignment.</param>
        /// <param name="guide">The brep to align to.</param>
        /// <param name="project">If this is true, the normal is projected onto this <see cref="Plane"/> before the alignment.</param>
        /// <returns>The transformed <see cref="Plane"/> that is <see cref="Axis"/> bin to the normal of the <see cref="Brep"/>.</returns>
        public static Plane AlignAxisNormalTo(this Plane plane, Axis axis, bool flip, Brep guide, bool project) {
            return AlignAxisNormalTo(plane, axis, flip, guide, project, out _, out _);
        }

        /// <summary>
        /// Aligns an axis of this <see cref="Plane"/> to the closest normal of the <see cref="Plane.Origin"/> to the <see cref="Brep"/>.
        /// </summary>
        /// <param name="plane">The <see cref="Plane"/>.</param>
        /// <param name="axis">The axis <see cref="Axis"/> to align.</param>
        /// <param name="flip">If this is true, the normal is reversed before the alignment.</param>
        /// <param name="guide">The brep to align to.</param>
        /// <param name="project">If this is true, the normal is projected onto this <see cref="Plane"/> before the alignment.</param>
        /// <param name="point">The closest point on the <see cref="Brep"/>.</param>
        /// <param name="normal">The closest normal on the <see cref="Brep"/>.</param>
        /// <returns>The transformed <see cref="Plane"/> that is <see cref="Axis"/> bin to the normal of the <see cref="Brep"/>.</returns>
        public static Plane AlignAxisNormalTo(this Plane plane, Axis axis, bool flip, Brep guide, bool project, out Point3d point, out Vector3d normal) {
            normal = GetClosestNormal(plane.Origin, guide, out point);
            return AlignAxis(plane, axis, flip, normal, project);
        }

        /// <summary>
        /// Gets the closest normal and the closest point to this <see cref="Point3d"/> on the specified <see cref="Mesh"/>.
        /// </summary>
        /// <param name="point">This <see cref="Point3d"/>.</param>
        /// <param name="mesh">The <see cref="Mesh"/>.</param>
        /// <param name="closestPoint">The closest <see cref="MeshPoint"/> on the <see cref="Mesh"/>.</param>
        /// <returns>The closest normal to that <see cref="Point3d"/> on the <see cref="Mesh"/>.</returns>
        public static Vector3d GetClosestNormal(this Point3d point, Mesh mesh, out MeshPoint closestPoint) {
            // A max distance of 0 means no distance limit, so a point is found however far the
            // origin is from the mesh.
            closestPoint = mesh.ClosestMeshPoint(point, 0d);
            return mesh.NormalAt(closestPoint);
        }

        /// <summary>
        /// Aligns an axis of this <see cref="Plane"/> to the closest normal of the <see cref="Plane.Origin"/> to the <see cref="Mesh"/>.
        /// </summary>
        /// <param name="plane">The <see cref="Plane"/>.</param>
        /// <param name="axis">The axis <see cref="Axis"/> to align.</param>
        /// <param name="flip">If this is true, the normal is reversed before the alignment.</param>
        /// <param name="shape">The mesh to align to.</param>
        /// <param name="project">If this is true, the normal is projected onto this <see cref="Plane"/> before the alignment.</param>
        /// <returns>The transformed <see cref="Plane"/> that is <see cref="Axis"/> bin to the normal of the <see cref="Mesh"/>.</returns>
        public static Plane AlignAxisNormalTo(this Plane plane, Axis axis, bool flip, Mesh shape, bool project) {
            return AlignAxisNormalTo(plane, axis, flip, shape, project, out _, out _);
        }

        /// <summary>
        /// Aligns an axis of this <see cref="Plane"/> to the closest normal of the <see cref="Plane.Origin"/> to the <see cref="Mesh"/>.
        /// </summary>
        /// <param name="plane">The <see cref="Plane"/>.</param>
        /// <param name="axis">The axis <see cref="Axis"/> to align.</param>
        /// <param name="flip">If this is true, the normal is reversed before the alignment.</param>
        /// <param name="shape">The mesh to align to.</param>
        /// <param name="project">If this is true, the normal is projected onto this <see cref="Plane"/> before the alignment.</param>
        /// <param name="point">The closest point on the <see cref="Mesh"/>.</param>
        /// <param name="normal">The closest normal on the <see cref="Mesh"/>.</param>
        /// <returns>The transformed <see cref="Plane"/> that is <see cref="Axis"/> bin to the normal of the <see cref="Mesh"/>.</returns>
        public static Plane AlignAxisNormalTo(this Plane plane, Axis axis, bool flip, Mesh shape, bool project, out MeshPoint point, out Vector3d normal) {
            normal = GetClosestNormal(plane.Origin, shape, out point);
            return AlignAxis(plane, axis, flip, normal, project);
        }

        /// <summary>
        /// Creates a plane whose X axis is the Z axis and whose Y axis is the X axis of this plane.
        /// </summary>
        /// <param name="plane">This <see cref="Plane"/>.</param>
        /// <returns>A plane with the ZX alignment.</returns>
        public static Plane ToZX(this Plane plane) {
            // Rebuilding from ZAxis and XAxis gives a new normal of Z × X, which is the old Y
            // axis.
            plane = new Plane(plane.Origin, plane.ZAxis, plane.XAxis);
            return plane;
        }
    }
}
