using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Alerts;
using RENDALOR.Units.Length;
using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Rhino.Runtime;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers
{
    using RENDALOR.Runtime.Converters;
    /// <summary>
    ///     Contains helper methods for <see cref="Rhino.Geometry.Mesh" />.
    /// </summary>
    public static class MeshHelpers
    {
        //-----------------
        #region Fields and Properties

        private static Length _defaultDeviationTolerance = new Length((m)(mm)0.4);

        #endregion


        #region Methods

        /// <summary>
        ///     Joins this sequence of <see cref="Mesh" />es into one, by the AppendMesh method.
        /// </summary>
        /// <param name="meshes">The meshes.</param>
        /// <returns>Mesh.</returns>
        public static Mesh Join(this IEnumerable<Mesh> meshes)
        {
            var result = new Mesh();

            // Appending in sequence order means later meshes get higher vertex and face indices;
            // an empty sequence yields an empty mesh.
            foreach (var mesh in meshes) result.Append(mesh);

            return result;
        }

        /// <summary>
        ///     Gets the closest point on the <see cref="Mesh" />.
        /// </summary>
        /// <param name="mesh">The mesh.</param>
        /// <param name="point"></param>
        /// <param name="meshPoint"></param>
        /// <param name="useSnaps"></param>
        /// <returns>System.Double[].</returns>
        /// <exception cref="ArgumentInvalidAlert"></exception>
        public static double[] ClosestPoint(this Mesh mesh, Point3d point, out MeshPoint meshPoint,
            bool useSnaps = true)
        {
            meshPoint = mesh.ClosestMeshPoint(point, 0);
            var result = new List<double>();

            var modelAidSettings = ModelAidSettings.GetCurrentState();

            // Edge snapping adds the edge parameter only when snapping is requested and the Rhino
            // object snap is on with the vertex mode set.
            var osnapFromEdge = useSnaps && modelAidSettings.Osnap &&
                                modelAidSettings.OsnapModes.HasFlag(OsnapModes.Vertex);

            // Snap radius of 1 mm converted into the model's working units.
            var distanceFilter = Converter<m, double>.From((m)0.001);

            // The result layout depends on the branch: a face index followed by four face
            // weights, an edge index and parameter, or a single index; GetNormal reads it by array
            // length.
            if (meshPoint.FaceIndex > -1)
            {
                /*
                    Snaps to Vertices on Mesh Faces.
                */
                if (useSnaps)
                {
                    var face = mesh.Faces[meshPoint.FaceIndex];
                    mesh.Faces.GetFaceVertices(meshPoint.FaceIndex, out var vertex1, out var vertex2,
                        out var vertex3, out var vertex4);
                    var faceVertices = new List<Point3d> {vertex1, vertex2, vertex3, vertex4};
                    // Quad faces have four vertices; a triangle repeats its third vertex as the
                    // fourth, so the nearest-point lookup still indexes four entries.
                    var vertexIndex = new PointCloud(faceVertices).ClosestPoint(point);
                    var vertex = faceVertices[vertexIndex];

                    result.Add(mesh.TopologyVertices.TopologyVertexIndex(new List<int> {face.A, face.B, face.C, face.D}[vertexIndex]));
                    // Far from the nearest vertex the face index and its four weights replace it;
                    // within the radius only the index is kept and meshPoint is moved onto that
                    // vertex.
                    if (vertex.DistanceTo(point) > distanceFilter)
                    {
                        result[0] = meshPoint.FaceIndex;
                        result.Add(meshPoint.T[0]);
                        result.Add(meshPoint.T[1]);
                        result.Add(meshPoint.T[2]);
                        result.Add(meshPoint.T[3]);
                    }
                    else
                    {
                        meshPoint = mesh.ClosestMeshPoint(vertex, 0);
                    }
                }
                else
                {
                    result.Add(meshPoint.FaceIndex);
                    result.Add(meshPoint.T[0]);
                    result.Add(meshPoint.T[1]);
                    result.Add(meshPoint.T[2]);
                    result.Add(meshPoint.T[3]);
                }
            }
            else if (meshPoint.EdgeIndex > -1)
            {
                /*
                    Snaps to Vertices and midpoints on Mesh Edges.
                */
                if (useSnaps)
                {
                    var edge = mesh.TopologyEdges.EdgeLine(meshPoint.ComponentIndex.Index);
                    var edgeVertices = new List<Point3d> {edge.From, edge.To};
                    var parameters = new List<double> {0.0, 1.0};
                    var index = new PointCloud(edgeVertices).ClosestPoint(point);
                    var vertex = edgeVertices[index];

                    // The edge index is followed by one parameter: inside the snap radius the end
                    // parameter 0 or 1, with meshPoint moved onto that vertex; outside it the edge
                    // parameter when edge snapping is on, else the nearer end's.
                    result.Add(meshPoint.ComponentIndex.Index);
                    if (vertex.DistanceTo(point) > distanceFilter) result.Add(osnapFromEdge ? meshPoint.EdgeParameter : parameters[index]);
                    else { result.Add(parameters[index]); meshPoint = mesh.ClosestMeshPoint(vertex, 0); }
                }
                else
                {
                    result.Add(meshPoint.ComponentIndex.Index);
                    result.Add(meshPoint.EdgeParameter);
                }
            }
            else
            {
                var componentIndexType = meshPoint.ComponentIndex.ComponentIndexType;
                switch (componentIndexType)
                {
                    case ComponentIndexType.MeshVertex:
                        /*
                            SNAPS TO MESH VERTICES
                         */
                        if (useSnaps)
                        {
                            result.Add(mesh.TopologyVertices.TopologyVertexIndex(meshPoint.ComponentIndex.Index));
                        }
                        else
                        {
                            // ComponentIndex refers to a vertex here, so a face around that vertex is used.
                            var faceIndex = mesh.TopologyVertices.ConnectedFaces(
                                mesh.TopologyVertices.TopologyVertexIndex(meshPoint.ComponentIndex.Index))[0];
                            var face = mesh.Faces[faceIndex];
                            mesh.Faces.GetFaceVertices(faceIndex, out var vertex1, out var vertex2,
                                out var vertex3, out var vertex4);

                            var faceVertices = new List<Point3d> {vertex1, vertex2, vertex3, vertex4};
                            var vertexIndex = new PointCloud(faceVertices).ClosestPoint(point);
                            var vertex = faceVertices[vertexIndex];

                            result.Add(mesh.TopologyVertices.TopologyVertexIndex(new List<int> {face.A, face.B, face.C, face.D}[vertexIndex]));

                            /*
                                Filters only point within distanceFilter of a vertex and replaces mesh point 
                                with a Vertex based mesh point
                             */
                            if (vertex.DistanceTo(point) < distanceFilter)
                                meshPoint = mesh.ClosestMeshPoint(vertex, 0);
                        }

                        break;
                    case ComponentIndexType.MeshTopologyVertex:
                        /*
                            SNAPS TO MESH TOPOLOGY VERTICES
                         */
                        result.Add(meshPoint.ComponentIndex.Index);
                        break;
                    case ComponentIndexType.MeshTopologyEdge:
                        /*
                            SNAPS TO MESH TOPOLOGY EDGES
                         */
                        var topologyEdgeLine = mesh.TopologyEdges.EdgeLine(meshPoint.ComponentIndex.Index);
                        var topologyEdgeVertices = new List<Point3d> {topologyEdgeLine.From, topologyEdgeLine.To};
                        var topologyEdgeParameters = new List<double> {0.0, 1.0};

                        var topologyEdgeVertexIndex = new PointCloud(topologyEdgeVertices).ClosestPoint(point);
                        var topologyEdgeVertex = topologyEdgeVertices[topologyEdgeVertexIndex];

                        result.Add(meshPoint.ComponentIndex.Index);
                        if (useSnaps && topologyEdgeVertex.DistanceTo(point) <
                            distanceFilter) result.Add(topologyEdgeParameters[topologyEdgeVertexIndex]);
                        else result.Add(topologyEdgeLine.ClosestParameter(point));
                        break;
                    case ComponentIndexType.BrepEdge:
                        /*
                            SNAPS TO BREP/MESH EDGES
                         */
                        var edgeLine = mesh.TopologyEdges.EdgeLine(meshPoint.ComponentIndex.Index);
                        var edgeVertices = new List<Point3d> {edgeLine.From, edgeLine.To};
                        var edgeParameters = new List<double> {0.0, 1.0};
                        var edgeVertexIndex = new PointCloud(edgeVertices).ClosestPoint(point);
                        var edgeVertex = edgeVertices[edgeVertexIndex];

                        /*
                            Filters only point within distanceFilter of a vertex and replaces mesh point 
                            with an Edge based mesh point
                         */
                        if (useSnaps && edgeVertex.DistanceTo(point) <
                            distanceFilter) result.Add(edgeParameters[edgeVertexIndex]);
                        else result.Add(mesh.TopologyVertices.TopologyVertexIndex(meshPoint.ComponentIndex.Index));
                        break;
                    // Any other component type cannot be turned into parameters, so the call
                    // fails.
                    default: throw new ArgumentInvalidAlert("Point on Mesh creation failed.", "component type");
                }
            }

            return result.ToArray();
        }

        #region Normal

        /// <summary>
        ///     Gets the normal of a mesh at a specified parameter.
        /// </summary>
        /// <param name="mesh">The mesh.</param>
        /// <param name="parameters"></param>
        /// <returns>Vector3d.</returns>
        public static Vector3d GetNormal(this Mesh mesh, params double[] parameters)
        {
            Vector3d? result = null;
            // One value is read as a topology vertex index, two as an edge, and five as a face
            // index with four weights; any other length leaves result null and Value throws.
            if (parameters.Length == 1)
                result = GetNormal(mesh,
                    mesh.TopologyVertices.ConnectedFaces(Convert.ToInt32(parameters[0])));
            else if (parameters.Length == 2)
                result = GetNormal(mesh, mesh.TopologyEdges.GetConnectedFaces(Convert.ToInt32(parameters[0])));
            else if (parameters.Length == 5)
                result = mesh.NormalAt(Convert.ToInt32(parameters[0]), parameters[1], parameters[2], parameters[3],
                    parameters[4]);
            return result.Value;
        }

        /// <summary>
        ///     Gets the normal of a mesh from the average of the vertices/faceindices given.
        /// </summary>
        /// <param name="mesh">The mesh.</param>
        /// <param name="faces">The faces.</param>
        /// <returns>Vector3d.</returns>
        public static Vector3d GetNormal(this Mesh mesh, IEnumerable<int> faces)
        {
            var result = Vector3d.Unset;

            // Face normals are computed only when none exist, so normals that are present but
            // stale are reused.
            if (mesh.FaceNormals.Count == 0) mesh.FaceNormals.ComputeFaceNormals();

            foreach (var meshFaceIndex in faces)
            {
                var normal = mesh.FaceNormals[meshFaceIndex];
                // Normals are summed unweighted and then unitized; with no faces Unitize fails on
                // the unset vector and it is returned as is.
                if (result == Vector3d.Unset) result = normal;
                else result += normal;
            }

            result.Unitize();

            return result;
        }

        #endregion

        /// <summary>
        ///     Repairs this mesh.
        /// </summary>
        /// <param name="mesh">The mesh.</param>
        /// <param name="maxFaces"></param>
        /// <param name="cap"></param>
        /// <returns>Mesh.</returns>
        public static Mesh Repair(this Mesh mesh, int maxFaces = 2000, bool cap = false)
        {
            var submeshes = mesh.SplitDisjointPieces();
            var newMesh = new Mesh();

            for (var j = 0; j < submeshes.Length; j++)
            {
                var broken = submeshes[j];
                // No copy is made, so reducing target also changes the split piece.
                var target = broken;
                // The face limit is tested against the whole input mesh, not the piece, so every
                // piece is reduced whenever the total is above the limit, and 0 or less turns
                // reduction off.
                if (maxFaces > 0 && mesh.Faces.Count > maxFaces)
                    target.Reduce(maxFaces, false, 10, true);

                newMesh.Append(target);
            }

            // Welds across edges whose faces meet at up to about 180 degrees, which makes almost
            // every shared edge smooth.
            newMesh.Weld(3.14);
            // Removes vertices left unused after the join and weld.
            newMesh.Compact();

            return newMesh;
        }

        public static Mesh Reduce(Mesh mesh, out double resultingRatio, double reductionIterationRatio = 0.3,
            Length deviationTolerance = null, double toleratedDeviatingPointsPercentage = 1)
        {
            var target = mesh.DuplicateMesh();
            var count = target.Faces.Count;
            // Starts at int.MaxValue so the first loop test sees a change and at least one quality
            // check runs on the unreduced copy.
            var previousCount = int.MaxValue;
            Mesh result = null;

            // keep reducing as long as the reduced mesh is acceptable and its face count changes
            while (ValidateQuality(mesh, target,
                       Converter<Length, double>.From(deviationTolerance ?? _defaultDeviationTolerance),
                       toleratedDeviatingPointsPercentage / 100, out _) && count != previousCount)
            {
                // Copy taken before reducing again, so a later pass that fails the check cannot
                // alter the returned mesh.
                result = target.DuplicateMesh();
                previousCount = count;

                // use reductionIterationRatio as percentage of current mesh to reduce
                var targetCount = (int) Math.Ceiling(count * (1 - reductionIterationRatio));

                // A failed reduction stops the loop and keeps the last accepted copy in result.
                if (!target.Reduce(targetCount, true, 10, false)) break;

                // stop once face count is stable
                count = target.Faces.Count;
                if (count == previousCount) break;
            }

            // If the first check already fails, result is still null and this line throws; an
            // empty input mesh divides by zero faces.
            resultingRatio = ((double) result.Faces.Count) / mesh.Faces.Count;

            return result;
        }

        /**
         * Checks if the reduced mesh is considered valid regarding vertex deviation and corner deviation
         */
        private static bool ValidateQuality(Mesh originalMesh, Mesh reducedMesh, double maxDeviation,
            double maxDeviationRatio, out double deviationRatio)
        {
            var critCount = 0;

            /*
             * compare corners
             */
            var originalCorners = originalMesh.GetBoundingBox(false).GetCorners();
            var reducedCorners = reducedMesh.GetBoundingBox(false).GetCorners();

            for (var i = 0; i < originalCorners.Length; i++)
            {
                var original = originalCorners[i];
                var reduced = reducedCorners[i];
                // Corners may move at most half the vertex tolerance, e.g. 0.2 mm when the
                // tolerance is 0.4 mm; corners are compared by index, so both boxes list them in
                // the same order.
                if (original.DistanceTo(reduced) > maxDeviation / 2)
                {
                    // One shifted corner is enough to reject the mesh, and deviationRatio then
                    // holds a count, not a ratio.
                    critCount = critCount + 1;
                    deviationRatio = critCount;
                    return false;
                }
            }

            /*
             * compare vertices
             */
            var reducedPoints = reducedMesh.Vertices.ToPoint3dArray();

            for (var i = 0; i < reducedPoints.Length; i++)
            {
                var reducedPoint = reducedPoints[i];
                // Each reduced vertex is measured to the nearest point on the original surface,
                // not to a matching original vertex.
                var correspondingOriginalPoint = originalMesh.ClosestPoint(reducedPoint);

                if (correspondingOriginalPoint.DistanceTo(reducedPoint) > maxDeviation)
                    critCount = critCount + 1;
            }

            // Share of reduced vertices beyond the tolerance, e.g. 3 of 500 gives 0.006, which
            // fails against the default 1 percent passed in as 0.01.
            deviationRatio = (double) critCount / reducedMesh.Vertices.Count;

            // Strict less-than, so a ratio of exactly the limit fails, and a limit of 0 rejects
            // every mesh.
            return deviationRatio < maxDeviationRatio;
        }

        /// <summary>
        ///     Transform mesh with healing on transformation failure.
        /// </summary>
        /// <param name="mesh">The mesh.</param>
        /// <param name="transform">The transform object.</param>
        /// <returns><c>true</c> if the mesh transformed successfully, <c>false</c> otherwise</returns>
        public static bool TransformAndHeal(this Mesh mesh, Transform transform)
        {
            // The result reports only the transform; the mesh may still be repaired below, and
            // that is not reflected in the return value.
            var result = mesh.Transform(transform);

            if (!mesh.IsValidWithLog(out _))
            {
                // Degenerate faces are removed before Compact so vertices they alone used are
                // dropped too.
                mesh.Faces.CullDegenerateFaces();
                mesh.Compact();
            }

            return result;
        }

        #endregion
    }
}
