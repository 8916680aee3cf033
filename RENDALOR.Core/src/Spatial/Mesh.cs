using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using RENDALOR.Runtime;
using RENDALOR.Spatial.MeshAnalysis.ConvexHull;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;

namespace RENDALOR.Spatial
{
    [DataContract(Namespace = RendalorServices.ModelXmlNameSpace)]
    public partial class Mesh : VertexGeometryBase, ITransformable, IHAL_Transformable<Mesh, MatrixFrame, Vector3D, RotationMatrix>, ICloneable<Mesh>
    {
        public const string ConvexHullSuite = "{9A9D49D1-3B49-45A3-B845-572B0D1BC1ED}";
        public const string CreateMeshSuite = "{B994A60A-701F-4C81-99B5-4125E6519665}";
        public const string CreateBoxSet = "{DD894938-1E73-41C3-95B3-1DCD385C118C}";
        public const string CreateCylinderSet = "{043B9BF3-E989-4B9A-A904-4245DF1D440A}";

        /// <summary>
        /// Get the closest location on this mesh from a certain point
        /// </summary>
        /// <param name="point"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        public Vector3D ClosestPoint(Vector3D point, out m distance)
        {
            Triangle closest = null;
            var closestInPlane = Vector3D.Invalid;
            distance = double.MaxValue;

            // Get triangle closest to our point
            foreach (var triangle in this.Faces.Faces.Select(f => GetFaceTriangle(f)))
            {
                // The value is a squared distance; distance holds squared values until the square
                // root is taken after the loop.
                double newDistance = triangle.SquaredDistanceTo(point, out _, out var inPlane, true);

                // Collect the smallest distance
                if (newDistance < distance)
                {
                    distance = newDistance;
                    closestInPlane = inPlane;
                    closest = triangle;

                    // Leave early if 0
                    if (newDistance <= Length.DefaultEpsilonSquared)
                    {
                        break;
                    }
                }
            }

            distance = Math.Sqrt(distance.Value);

            // Return closest in-plane point
            return closest.PointAt(closestInPlane);
        }

        /// <summary>
        /// Returns the unsigned distance from the point to the nearest face, comparing squared
        /// values and taking one square root at the end.
        /// </summary>
        public m DistanceTo(Vector3D point)
        {
            m smallestSquaredDistance = double.MaxValue;
            // Early exit once a face lies within epsilon of the point; the returned distance is
            // then near zero.
            foreach (var triangle in this.Faces.Faces.Select(f => GetFaceTriangle(f)))
            {
                // Calc square distance
                var sqd = triangle.SquaredDistanceTo(point, out _, out _, true);

                // Leave early if 0
                if (sqd <= Length.DefaultEpsilonSquared)
                {
                    smallestSquaredDistance = sqd; break;
                }
                else if (sqd < smallestSquaredDistance)
                {
                    smallestSquaredDistance = sqd;
                }
            }
            return Math.Sqrt(smallestSquaredDistance.Value);
        }
        /// <summary>
        /// Checks every face of this mesh against every face of other, so the cost is the product
        /// of the two face counts. Other's triangles are built once up front rather than once per
        /// outer face.
        /// </summary>
        public m DistanceTo(Mesh other)
        {
            m smallestSquaredDistance = double.MaxValue;
            var tris = other.Faces.Faces.Select(f => other.GetFaceTriangle(f)).ToList();
            foreach (var otherTri in this.Faces.Faces.Select(f => GetFaceTriangle(f)))
            {
                foreach (var triangle in tris)
                {
                    var sqd = otherTri.SquaredDistanceTo(triangle, out var closest, out var otherClosest, true);

                    // The early-exit break leaves only the inner loop; the outer loop continues
                    // over the remaining faces.
                    if (sqd < smallestSquaredDistance)
                    {
                        smallestSquaredDistance = sqd;

                        // Leave early if 0
                        if (sqd <= Length.DefaultEpsilonSquared)
                        {
                            break;
                        }
                    }
                }
            }
            
            // Return closest
            return Math.Sqrt(smallestSquaredDistance.Value);
        }

        /// <summary>
        /// Closest Vertices between the two meshes
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <param name="firstVertex"></param>
        /// <param name="secondVertex"></param>
        /// <returns></returns>
        public static m ClosestVertices(IEnumerable<Mesh> first, IEnumerable<Mesh> second, out Vector3D firstVertex, out Vector3D secondVertex)
        {
            var minimumDistanceFound = false;
            m minDist = double.MaxValue;
            var comparator = new object();
            // second is materialised once so each parallel worker can enumerate it without
            // re-running the source.
            var secondList = second?.ToList();
            var closestInFirst = new Vector3D();
            var closestInSecond = new Vector3D();

            if(first != null && second != null)
            {
                // Compare mesh against all other meshes
                Parallel.ForEach(first, DefaultSettings.Current.ParallelOptions, fMesh =>
                {
                    foreach (var other in secondList)
                    {
                        // This return ends only the current mesh's work item, not the whole
                        // Parallel.ForEach. Null meshes in first are skipped.
                        if (minimumDistanceFound || fMesh == null)
                        {
                            return;
                        }

                        // Find minimum distance
                        var dist = fMesh.ClosestVertices(other, out Vector3D firstVert, out Vector3D secondVert);

                        // This unlocked check is a cheap pre-filter. The same test is repeated
                        // inside the lock because another thread may have lowered minDist in the
                        // meantime.
                        if (dist > minDist)
                        {
                            continue;
                        }

                        lock (comparator)
                        {
                            if (dist > minDist)
                            {
                                continue;
                            }

                            // Store closest vertices
                            closestInFirst = firstVert;
                            closestInSecond = secondVert;
                            minDist = dist;

                            // Once a pair closer than epsilon is found, the flag makes the other
                            // workers stop comparing.
                            if (Length.DefaultEpsilon > minDist)
                            {
                                minimumDistanceFound = true;
                            }
                        }

                    }
                });

                firstVertex = closestInFirst;
                secondVertex = closestInSecond;
                return minDist;
            }
            
            firstVertex = Vector3D.Default;
            secondVertex = Vector3D.Default;
            return minDist;
        }

        /// <summary>
        /// Closest Vertices between the two meshes
        /// </summary>
        /// <param name="second"></param>
        /// <param name="firstVertex"></param>
        /// <param name="secondVertex"></param>
        /// <returns></returns>
        public m ClosestVertices(Mesh second, out Vector3D firstVertex, out Vector3D secondVertex)
        {
            var minimumDistanceFound = false;
            m minDist = double.MaxValue;
            var comparator = new object();
            Vector3D closestInFirst = default;
            Vector3D closestInSecond = default;

            // Compute closest in a against other meshes
            if (second != null)
            {
                Parallel.ForEach(this.Vertices.Vertices, DefaultSettings.Current.ParallelOptions, v =>
                {
                    foreach (var otherV in second.Vertices.Vertices)
                    {
                        // A return here ends only this vertex's work item, not the whole loop.
                        if (minimumDistanceFound)
                        {
                            return;
                        }

                        var dist = v.SquaredDistanceTo(otherV);
                        // This unlocked check lets most pairs skip the lock; it is repeated under
                        // the lock because minDist can change between the two checks.
                        if (dist > minDist)
                        {
                            continue;
                        }

                        lock (comparator)
                        {
                            if (dist > minDist)
                            {
                                continue;
                            }

                            // Store closest vertices and dist
                            closestInFirst = v;
                            closestInSecond = otherV;
                            minDist = dist;

                            if (Length.DefaultEpsilon > minDist)
                            {
                                minimumDistanceFound = true;
                            }
                        }
                    }
                });

                firstVertex = closestInFirst;
                secondVertex = closestInSecond;
                return Math.Sqrt(minDist.Value);
            }

            firstVertex = Vector3D.Default;
            secondVertex = Vector3D.Default;
            
            return minDist;
        }

        /// <summary>
        /// Returns a new instance of this Mesh, with zero edge length faces removed
        /// </summary>
        /// <returns></returns>
        public Mesh RemoveZeroEdgeLengthFaces(double tolerance = 0.000001)
        {
            var distanceSquared = tolerance * tolerance;
            var newFaces = new List<MeshFace>();
            var newVertices = new List<Vector3D>();
            var newIndices = new Dictionary<int, int>();

            var faces = Faces.Faces;

            for (var i = 0; i < faces.Length; i++)
            {
                var face = faces[i];

                var vA = Vertices.Vertices[face.A];
                var vB = Vertices.Vertices[face.B];
                var vC = Vertices.Vertices[face.C];

                if(vA.SquaredDistanceTo(vB) <= distanceSquared ||
                    vA.SquaredDistanceTo(vC) <= distanceSquared ||
                    vB.SquaredDistanceTo(vC) <= distanceSquared)
                {
                    // Zero edge length face, ignore
                    continue;
                }

                // newIndices maps old vertex indices to new ones, so a vertex shared by several
                // kept faces is added once. New indices follow the order of first use.
                var nA = 0;
                var check = !newIndices.TryGetValue(face.A, out nA);
                if (check)
                {
                    // First instance of the index
                    nA = newVertices.Count;
                    newVertices.Add(vA);
                    newIndices[face.A] = nA;
                }
                var nB = 0;
                if (!newIndices.TryGetValue(face.B, out nB))
                {
                    // First instance of the index
                    nB = newVertices.Count;
                    newVertices.Add(vB);
                    newIndices[face.B] = nB;
                }
                var nC = 0;
                if (!newIndices.TryGetValue(face.C, out nC))
                {
                    // First instance of the index
                    nC = newVertices.Count;
                    newVertices.Add(vC);
                    newIndices[face.C] = nC;
                }

                // Create new face
                newFaces.Add(new MeshFace(nA, nB, nC));
            }

            return new Mesh(newVertices.ToArray(), newFaces.ToArray(), this.DisplayStyle);
        }

        /// <summary>
        /// Returns a new instance of this Mesh, with duplicate vertices joined.
        /// </summary>
        /// <returns>A new Mesh, with duplicate vertices joined.</returns>
        public Mesh RemoveDuplicateVertices()
        {
            var newFaces = new List<MeshFace>();
            var newVertices = new List<Vector3D>();

            var faces = Faces.Faces;

            for (var i = 0; i < faces.Length; i++)
            {
                var face = faces[i];

                // Get vertices
                var va = Vertices.Vertices[face.A];
                var vb = Vertices.Vertices[face.B];
                var vc = Vertices.Vertices[face.C];

                // Determine if any match
                var newA = newVertices.IndexOf(va);
                var newB = newVertices.IndexOf(vb);
                var newC = newVertices.IndexOf(vc);

                if(newA < 0)
                    {
                    newA = newVertices.Count;
                    newVertices.Add(va);
                    }
                if(newB < 0)
                    {
                    newB = newVertices.Count;
                    newVertices.Add(vb);
                    }
                if(newC < 0)
                    {
                    newC = newVertices.Count;
                    newVertices.Add(vc);
                    }

                // Create new face
                newFaces.Add(new MeshFace(newA, newB, newC));
            }
            
            // Build new mesh from new faces and vertices
            return new Mesh(newVertices.ToArray(), newFaces.ToArray(), this.DisplayStyle);
        }

        /// <summary>
        /// Returns a new instance of this Mesh, with duplicate vertices joined (Using Vector3D.SquaredDistanceTo).
        /// </summary>
        /// <returns>A new Mesh, with duplicate vertices joined.</returns>
        public Mesh RemoveDuplicateVertices(double tolerance)
        {
            if(tolerance <= 0)
            {
                return RemoveDuplicateVertices();
            }

            var newFaces = new List<MeshFace>();
            var newVertices = new List<Vector3D>();
            var dictionary = new Dictionary<int, int>();

            var faces = Faces.Faces;
            var toleranceSquared = tolerance * tolerance;

            for (var i = 0; i < faces.Length; i++)
            {
                var face = faces[i];

                // Get vertices
                var va = Vertices.Vertices[face.A];
                var vb = Vertices.Vertices[face.B];
                var vc = Vertices.Vertices[face.C];

                // Track Names
                int? newA = null, newB = null, newC = null;

                // Determine if any match
                if (dictionary.TryGetValue(face.A, out int nA))
                {
                    newA = nA;
                }
                else
                {
                    for (var nV = 0; nV < newVertices.Count; nV++)
                    {
                        // 0 Distance
                        if (va.SquaredDistanceTo(newVertices[nV]) <= toleranceSquared)
                        {
                            dictionary[face.A] = nV;
                            newA = nV;
                            break;
                        }
                    }
                    if(!newA.HasValue)
                    {
                        newA = newVertices.Count;
                        newVertices.Add(va);
                    }
                }
                if (dictionary.TryGetValue(face.B, out int nB))
                {
                    newB = nB;
                }
                else
                {
                    for (var nV = 0; nV < newVertices.Count; nV++)
                    {
                        // 0 Distance
                        if (vb.SquaredDistanceTo(newVertices[nV]) <= toleranceSquared)
                        {
                            dictionary[face.B] = nV;
                            newB = nV;
                            break;
                        }
                    }
                    if (!newB.HasValue)
                    {
                        newB = newVertices.Count;
                        newVertices.Add(vb);
                    }
                }
                if (dictionary.TryGetValue(face.C, out int nc))
                {
                    newC = nc;
                }
                else
                {
                    for (var nV = 0; nV < newVertices.Count; nV++)
                    {
                        // 0 Distance
                        if (vc.SquaredDistanceTo(newVertices[nV]) <= toleranceSquared)
                        {
                            dictionary[face.C] = nV;
                            newC = nV;
                            break;
                        }
                    }
                    if (!newC.HasValue)
                    {
                        newC = newVertices.Count;
                        newVertices.Add(vc);
                    }
                }

                // Create new face
                newFaces.Add(new MeshFace(newA.Value, newB.Value, newC.Value));
            }
            
            // Build new mesh from new faces and vertices
            return new Mesh(newVertices.ToArray(), newFaces.ToArray(), this.DisplayStyle);
        }

        public static void ConvexHull(Mesh input, out Mesh hull)
        {
            // Thin component wrapper that exposes the convex hull result through an out parameter.
            hull = input.CreateConvexHull();
        }

        public static void OffsetConvexHull(Mesh input, Length offset, out Mesh hull)
        {
            hull = input.CreateOffsetConvexHull(offset.Value, false);
        }

        /// <summary>
        /// Makes the given part's body volumetric in place and returns the same instance, not a
        /// copy. A null offset is treated as 0, and a null input is passed through as null.
        /// </summary>
        public static void OffsetConvexHull(
             RENDALOR.Objects.Parts.Part input,
            [Reflection.Attributes.Default(null)] Length offset,
            out RENDALOR.Objects.Parts.Part hull
            )
        {
            if(input != null)
            {
                input.Body?.EnsureVolumetric(offset?.Value ?? 0, true);
            }
            
            hull = input;
        }

        public static void Cylinder(
            MatrixFrame location, 
            Length length,
            Length radius,
            [Reflection.Attributes.Default(8)] int edgeSegments,
            [Reflection.Attributes.Default(true)] bool cap,
            [Reflection.Attributes.Default(false)] bool circumscribe,
            out Mesh mesh
            )
        {
            mesh = CreateCylinder(location, length, radius, edgeSegments, cap, circumscribe);
        }

        public static void Pipe(
            List<Vector3D> polyline,
            Length radius,
            [Reflection.Attributes.Default(8)] int edgeSegments,
            [Reflection.Attributes.Default(true)] bool cap,
            [Reflection.Attributes.Default(false)] bool circumscribe,
            [Reflection.Attributes.Default(1.0)] double xScale,
            [Reflection.Attributes.Default(1.0)] double yScale,
            out Mesh mesh,
            out DynamicMeshPipe creator
            )
        {
            // Z scale is fixed at 1, so xScale and yScale change only the ring's cross-section.
            mesh = CreatePipe(polyline, radius, edgeSegments, cap, circumscribe, out creator, new Vector3D(xScale, yScale, 1));
        }

        public static void AppendPipe(
            DynamicMeshPipe creator,
            List<Vector3D> polyline,
            out Mesh mesh,
            out DynamicMeshPipe c
            )
        {
            // Appends to a clone of the given creator rather than to the creator itself, so the
            // caller's instance is left as it was.
            c = creator.Clone();
            c.Append(polyline.ToArray());

            mesh = c.Output;
        }

        public static void AlignedBox(
            [Reflection.Attributes.Default(null)]
            MatrixFrame location, 
            Length length,
            Length width,
            Length height,
            out Mesh mesh)
        {
            // A null location means the box is built at the global origin, using the identity
            // frame.
            mesh = CreateBox(location ?? MatrixFrame.Identity, length, width, height);
        }

        public static void Box(
            [Reflection.Attributes.Default(null)]
            MatrixFrame location,
            Length length,
            Length width,
            Length height,
            out Mesh mesh)
        {
            mesh = CreateCenterBox(location ?? MatrixFrame.Identity, length, width, height);
        }

        public static void TruncatedBox(
            [Reflection.Attributes.Default(null)]
            MatrixFrame location,
            Length length,
            Length width,
            Length height,
            out Mesh mesh,
            out Mesh truncation)
        {
            mesh = CreateTruncatedCenterBox(location ?? MatrixFrame.Identity, length, width, height, out truncation);
        }

        #region Properties

        [DataMember]
        public FaceTable Faces { get; }

        #endregion
        #region Properties
        [DataMember]
        public Display.MeshDisplayStyle DisplayStyle { get; set; }
        #endregion


        public Mesh Clone()
        {
            // Vertex and face arrays are copied, but the DisplayStyle instance is shared with this
            // mesh.
            return new Mesh((Vector3D[])Vertices.Vertices.Clone(), (MeshFace[])Faces.Faces.Clone(), DisplayStyle);
        }

        public Vector3D GetFaceCentroid(MeshFace face)
        {
            return Vector3D.Average(Vertices[face.A], Vertices[face.B], Vertices[face.C]);
        }

        public Vector3D GetFaceCentroid(int index)
        {
            return this.GetFaceCentroid(Faces[index]);
        }

        public Vector3D[] GetFaceVertices(MeshFace face)
        {
            return new Vector3D[] { Vertices[face.A], Vertices[face.B], Vertices[face.C] };
        }

        public Vector3D[] GetFaceVertices(int index)
        {
            return this.GetFaceVertices(Faces[index]);
        }

        /// <summary>
        /// A null transformation, which is the default, returns the face in mesh coordinates
        /// without transforming it.
        /// </summary>
        public Triangle GetFaceTriangle(MeshFace face, MatrixFrame transformation = default)
        {
            // The default MatrixFrame value is null, so this branch runs only when a frame is
            // actually supplied.
            if (transformation != null)
            {
                var a = Vertices[face.A];
                a = a.Transform(transformation);
                var b = Vertices[face.B];
                b = b.Transform(transformation);
                var c = Vertices[face.C];
                c = c.Transform(transformation);

                return new Triangle(a, b, c);
            }

            return new Triangle(Vertices[face.A], Vertices[face.B], Vertices[face.C]);
        }

        public Triangle GetFaceTriangle(int index, MatrixFrame transformation = default)
        {
            return this.GetFaceTriangle(Faces[index], transformation);
        }

        public void RelocateSelf(MatrixFrame reference, MatrixFrame target)
        {
            Vertices.RelocateSelf(reference, target);
        }

        public void RotateSelf(RotationMatrix rotation)
        {
            Vertices.RotateSelf(rotation);
        }

        /// <summary>
        /// Transforms a geometry using the ray and angle specified to rotate about.
        /// The ray base-point is used as the pivot/anchor point, the angle is specified in radians, with usual right
        /// hand convention applied.
        /// Note - this mutates the underlying vertices.
        /// </summary>
        /// <param name="frame">The frame to represent the Z axis about which the vertex positions will be rotated.</param>
        /// <param name="angle">The angle in radians.</param>
        public void RotateSelf(MatrixFrame frame, rad angle)
        {
            Vertices.RotateSelf(frame, angle);
        }

        public void TranslateSelf(Vector3D vector)
        {
            Vertices.TranslateSelf(vector);
        }

        /// <summary>
        /// Translates the mesh via a vector from the provided matrix frame, and a given distance.
        /// </summary>
        /// <param name="frame">The frame to represent the vector.</param>
        /// <param name="distance">The distance of translation along the provided frame's Z vector.</param>
        public void TranslateSelf(MatrixFrame frame, m distance)
        {
            Vertices.TranslateSelf(frame, distance);
        }

        public void TransformSelf(MatrixFrame transformation)
        {
            Vertices.TransformSelf(transformation);
        }

        /// <summary>
        /// Creates new instance of the Geometry that is relocated when compared to a provided reference.  The result is
        /// fresh geometry and a distinct internal representation of vertices.
        /// </summary>
        /// <param name="reference">The frame of reference to adapt the geometry from (often GlobalFrame).</param>
        /// <param name="target">The frame of reference to adapt the geometry to.</param>
        public Mesh Relocate(MatrixFrame reference, MatrixFrame target)
        {
            return CloneToNewVertices(Vertices.Relocate(reference, target));
        }

        public Mesh Rotate(RotationMatrix rotation)
        {
            return CloneToNewVertices(Vertices.Rotate(rotation));
        }

        /// <summary>
        /// Creates new instance of the Geometry that is rotated when compared to its previous representation.  The
        /// result is fresh geometry and a distinct internal representation of vertices.
        /// The rotation is perform about a line that pierces the parameter frame's Z axis.
        /// </summary>
        public Mesh Rotate(MatrixFrame frame, rad angle)
        {
            return CloneToNewVertices(Vertices.Rotate(frame, angle));
        }

        public Mesh Translate(Vector3D vector)
        {
            return CloneToNewVertices(Vertices.Translate(vector));
        }

        /// <summary>
        /// Creates new instance of the Geometry that is translated when compared to its previous representation.  The
        /// result is fresh geometry and a distinct internal representation of vertices.  The translation is in the
        /// Z direction of the provided frame.
        /// </summary>
        public Mesh Translate(MatrixFrame frame, m distance)
        {
            return CloneToNewVertices(Vertices.Translate(frame, distance));
        }

        public Mesh Transform(MatrixFrame transformation)
        {
            return CloneToNewVertices(Vertices.Transform(transformation));
        }

        #region Mesh Creation
        /// <summary>
        /// The face array is copied so the new mesh does not share faces with this one. The vertex
        /// array passed in is used as given. DisplayStyle is cloned here, whereas Clone() passes
        /// the same DisplayStyle reference.
        /// </summary>
        private Mesh CloneToNewVertices(Vector3D[] vertices)
        {
            var faces = new MeshFace[Faces.Faces.Length];
            Array.Copy(this.Faces.Faces, faces, faces.Length);

            return new Mesh(vertices, faces, DisplayStyle?.Clone());
        }

        /// <summary>
        /// The box has one corner at the frame origin and extends +length along X, +width along Y
        /// and +height along Z. The frame transform is applied last.
        /// </summary>
        public static Mesh CreateBox(MatrixFrame frame, m length, m width, m height)
        {
            var v = new Vector3D[8]
            {
                //                                0: Front/Left/Lower
                new Vector3D(0, 0, 0),
                //                                1: Front/Right/Lower
                new Vector3D(length, 0, 0),
                //                                2: Rear/Right/Lower
                new Vector3D(length, width, 0),
                //                                3: Rear/Left/Lower
                new Vector3D(0, width, 0),

                //                                4: Front/Left/Upper
                new Vector3D(0, 0, height),
                //                                5: Front/Right/Upper
                new Vector3D(length, 0, height),
                //                                6: Rear/Right/Upper
                new Vector3D(length, width, height),
                //                                7: Rear/Left/Upper
                new Vector3D(0, width, height)
            };
            var f = new MeshFace[12]
            {
                //                                Lower Quad
                new MeshFace(2, 1, 0),
                new MeshFace(0, 3, 2),
                //                                Left Quad
                new MeshFace(0, 1, 4),
                new MeshFace(1, 5, 4),
                //                                Front Quad
                new MeshFace(1, 2, 5),
                new MeshFace(2, 6, 5),
                //                                Right Quad
                new MeshFace(2, 3, 6),
                new MeshFace(3, 7, 6),
                //                                Rear Quad
                new MeshFace(3, 0, 7),
                new MeshFace(0, 4, 7),
                //                                Upper Quad
                new MeshFace(4, 5, 6),
                new MeshFace(6, 7, 4)
            };
            

            // The vertices are built in local coordinates first, so TransformSelf places the whole
            // box in one step.
            var result = new Mesh(v, f);
            result.TransformSelf(frame);
            return result;
        }

        /// <summary>
        /// Same vertex and face layout as CreateBox, but centred on the frame origin, so each axis
        /// runs from -half to +half.
        /// </summary>
        public static Mesh CreateCenterBox(MatrixFrame frame, m length, m width, m height)
        {
            var lenOver2 = length / 2;
            var widthOver2 = width / 2;
            var heightOver2 = height / 2;

            var v = new Vector3D[8]
            {
                //                                0: Front/Left/Lower
                new Vector3D(-lenOver2, -widthOver2, -heightOver2),
                //                                1: Front/Right/Lower
                new Vector3D(lenOver2, -widthOver2, -heightOver2),
                //                                2: Rear/Right/Lower
                new Vector3D(lenOver2, widthOver2, -heightOver2),
                //                                3: Rear/Left/Lower
                new Vector3D(-lenOver2, widthOver2, -heightOver2),

                //                                4: Front/Left/Upper
                new Vector3D(-lenOver2, -widthOver2, heightOver2),
                //                                5: Front/Right/Upper
                new Vector3D(lenOver2, -widthOver2, heightOver2),
                //                                6: Rear/Right/Upper
                new Vector3D(lenOver2, widthOver2, heightOver2),
                //                                7: Rear/Left/Upper
                new Vector3D(-lenOver2, widthOver2, heightOver2)
            };
            var f = new MeshFace[12]
            {
                //                                Lower Quad
                new MeshFace(2, 1, 0),
                new MeshFace(0, 3, 2),
                //                                Left Quad
                new MeshFace(0, 1, 4),
                new MeshFace(1, 5, 4),
                //                                Front Quad
                new MeshFace(1, 2, 5),
                new MeshFace(2, 6, 5),
                //                                Right Quad
                new MeshFace(2, 3, 6),
                new MeshFace(3, 7, 6),
                //                                Rear Quad
                new MeshFace(3, 0, 7),
                new MeshFace(0, 4, 7),
                //                                Upper Quad
                new MeshFace(4, 5, 6),
                new MeshFace(6, 7, 4)
            };
            
            var result = new Mesh(v, f);
            result.TransformSelf(frame);
            return result;
        }

        /// <summary>
        /// Builds a centred box whose upper rear edge (original vertices 6 and 7) is cut off by a
        /// sloped face. The cut-away piece is returned separately as truncation. Both meshes are
        /// built untransformed and then moved by frame.
        /// </summary>
        public static Mesh CreateTruncatedCenterBox(MatrixFrame frame, m length, m width, m height, out Mesh truncation)
        {
            // First create *nondistorted* center box
            var box = CreateCenterBox(MatrixFrame.Identity, length, width, height);
            var v = box.Vertices.Vertices.ToList(); // Turn into a dynamic-sized list

            // Keeps only the two lower and two left triangles of the box; every other face is
            // rebuilt around the cut.
            var f = box.Faces.Faces.Take(4).ToList();
            f.Add(new MeshFace(0, 4, 3));

            // Captures the two removed corner vertices before RemoveRange. In truncation they
            // become indices 0 and 1, and the four new vertices become 2 to 5.
            var rmndr = new List<Vector3D>(v.Skip(6));
            // After this removal, indices 0 to 5 keep their box meaning and the four cut vertices
            // appended below take indices 6 to 9. The face indices that follow depend on this
            // layout.
            v.RemoveRange(6, 2); // Remove 2 vertices which will just become triangles
            var lv = length / 2;
            var wv = width / 2;
            var hv = height / 2;
            // The cut depth comes from a new unseeded Random, so each call gives a different
            // truncation. nh falls in [0, width/2) and nw in [0, height/2).
            var rnd = new Random();
            var nh = wv * rnd.NextDouble();
            var nw = hv * rnd.NextDouble();
            var nv = new Vector3D[4] { 
                new Vector3D(lv, nh, hv),
                new Vector3D(-lv, nh, hv),
                new Vector3D(-lv, wv, nw),
                new Vector3D(lv, wv, nw) 
            };

            // Add new vertices for truncated faces
            rmndr.AddRange(nv);
            v.AddRange(nv);

            f.Add(new MeshFace(2, 3, 9));
            f.Add(new MeshFace(3, 4, 8));
            f.Add(new MeshFace(8, 4, 7));

            f.Add(new MeshFace(1, 2, 5));
            f.Add(new MeshFace(5, 2, 6));
            f.Add(new MeshFace(4, 5, 7));

            f.Add(new MeshFace(5, 6, 7));
            f.Add(new MeshFace(7, 6, 8));
            f.Add(new MeshFace(6, 2, 9));

            f.Add(new MeshFace(8, 6, 9));
            f.Add(new MeshFace(8, 9, 3));
            var result = new Mesh(v.ToArray(), f.ToArray());
            result.TransformSelf(frame);

            // Display Nondistorted remaining geometry of the box
            truncation = new Mesh(rmndr.ToArray(), (new MeshFace[] { new MeshFace(3, 1, 4), new MeshFace(0, 2, 5), new MeshFace(1, 0, 4), new MeshFace(4, 0, 5), new MeshFace(4, 5, 3), new MeshFace(5, 2, 3), new MeshFace(2, 1, 3), new MeshFace(0, 1, 2) }));
            truncation.TransformSelf(frame);

            return result;
        }

        public static Mesh CreatePipe(List<Vector3D> polyline, m radius, int edgeSegments, bool cap, bool circumscribe, out DynamicMeshPipe constructor, Vector3D? scale = null)
        {
            // A pipe needs at least two points to give one segment; shorter input throws before
            // any geometry is built.
            if (polyline.Count < 2)
            {
                throw new ArgumentException($"Cannot create a pipe with fewer than 2 points but {polyline.Count} were provided.");
            }

            constructor = new DynamicMeshPipe(polyline, radius, edgeSegments, cap, circumscribe, scale);
            return constructor.Output;
        }

        internal static List<Vector3D> GetRingVertices(MatrixFrame frame, m radius, int edgeSegments, bool circumscribe, Vector3D? scale = null)
        {
            return GetRingVertices(radius, edgeSegments, circumscribe, scale).Select(v => v.Transform(frame)).ToList();
        }

        /// <summary>
        /// Builds an edgeSegments-sided polygon in the local XY plane, centred on the origin, with
        /// its first vertex on +X. The step between vertices is 2*PI/edgeSegments.
        /// </summary>
        internal static List<Vector3D> GetRingVertices(m radius, int edgeSegments, bool circumscribe, Vector3D? scale = null)
        {
            var result = new List<Vector3D>(edgeSegments);
            var incrementAngle = Math.PI / edgeSegments;
            var twoIncrementAngle = incrementAngle * 2;

            // Ensure that after scaling point is at radius if NOT circumscribed
            if (!circumscribe)
            {
                radius /= Math.Cos(incrementAngle);
            }

            for (var i = 0; i < edgeSegments; ++i)
            {
                var angle = twoIncrementAngle * i;
                var x = radius * Math.Cos(angle);
                var y = radius * Math.Sin(angle);
                // Scale is applied after the radius correction, so only X and Y are stretched. A
                // non-uniform scale gives an elliptical ring.
                if (scale.HasValue)
                {
                    x *= scale.Value.X;
                    y *= scale.Value.Y;
                }
                result.Add(new Vector3D(x, y, 0));
            }

            return result;
        }

        /// <summary>
        /// Retrieves a series of connecting faces representing a face loop (pseudo circle).
        /// </summary>
        /// <param name="edgeSegments">Number of circumferentrial segments in the pseudo circle</param>
        /// <param name="firstRingStartingIndex">Value representing the first face loop starting index.</param>
        /// <param name="secondRingStartingIndex">Value representing the second face loop starting index.</param>
        /// <returns></returns>
        internal static List<MeshFace> GetRingConnectingFaces(int edgeSegments, int firstRingStartingIndex,
            int secondRingStartingIndex)
        {
            var result = new List<MeshFace>(edgeSegments * 2);
            for (var i = 0; i < edgeSegments; ++i)
            {
                var primaryIndex = firstRingStartingIndex + i;
                var secondaryIndex = secondRingStartingIndex + i;

                // Wraps the last segment back to index 0 so the band closes on itself. Both rings
                // must hold edgeSegments vertices in the same angular order.
                var nextIndex = i + 1;

                if (nextIndex >= edgeSegments)
                {
                    nextIndex = 0;
                }

                var nextIndexA = firstRingStartingIndex + nextIndex;
                var nextIndexB = secondRingStartingIndex + nextIndex;

                // Each segment becomes two triangles that together make the quad between ring i
                // and ring i+1. Their winding decides which way the band's faces point.
                result.Add(new MeshFace(primaryIndex, nextIndexA, secondaryIndex));
                result.Add(new MeshFace(nextIndexB, secondaryIndex, nextIndexA));
            }

            return result;
        }

        /// <summary>
        /// Retrieves a series of connecting faces representing a face circle about a center point.
        /// </summary>
        /// <param name="edgeSegments">Number of circumferentrial segments in the pseudo circle</param>
        /// <param name="ringStartingIndex">Value representing the face loop starting index.</param>
        /// <param name="capCenterIndex">Index of the cap's center vertex.</param>
        /// <param name="flip">Whether to flip the orientation of the cap faces.</param>
        /// <returns></returns>
        internal static List<MeshFace> GetRingCapFaces(int edgeSegments, int ringStartingIndex, int capCenterIndex,
            bool flip = false)
        {
            var result = new List<MeshFace>(edgeSegments);
            for (var i = 0; i < edgeSegments; ++i)
            {
                var primaryIndex = ringStartingIndex + i;

                // Wraps the last segment back to the first ring vertex so the fan closes.
                var nextIndex = i + 1;

                if (nextIndex >= edgeSegments)
                {
                    nextIndex = 0;
                }

                var nextIndexA = ringStartingIndex + nextIndex;

                // flip swaps the last two indices and so reverses the winding. This lets the caps
                // at the two ends of a pipe or cylinder face opposite ways.
                result.Add(flip ? new MeshFace(primaryIndex, nextIndexA, capCenterIndex) :
                    new MeshFace(primaryIndex, capCenterIndex, nextIndexA));
            }

            return result;
        }
        #endregion

        #region Convex Hull
        /// <summary>
        /// Creates a convex mesh around the outer bounds of the vertices provided.
        /// </summary>
        /// <returns>A new Mesh representing the smallest volume containing all points with only planar faces.</returns>
        public Mesh CreateConvexHull()
        {
            return CreateConvexHull(this);
        }

        /// <summary>
        /// Creates a convex mesh around the outer bounds of the vertices provided.
        /// </summary>
        /// <returns>A new Mesh representing the smallest volume containing all points with only planar faces.</returns>
        public static Mesh CreateConvexHull(IEnumerable<Vector3D> points)
        {
            // The hull is built from the vertices alone; faces play no part, and unused vertices
            // still count.
            var convexHull = new ConvexHullAlgorithm(points, -1d);
            return convexHull.GetConvexHull();
        }

        /// <summary>
        /// Creates a convex hull from a mesh.
        /// </summary>
        /// <param name="mesh">The mesh to evaluate.</param>
        /// <returns>A mesh  convex hull from a mesh.</returns>
        public static Mesh CreateConvexHull(Mesh mesh)
        {
            return CreateConvexHull(mesh.Vertices.Vertices);
        }

        /// <summary>
        /// Creates a convex hull from the combined vertices of a set of provided meshes.
        /// </summary>
        /// <param name="meshes">The meshes to evaluate.</param>
        /// <returns>A mesh  convex hull from a mesh.</returns>
        public static Mesh CreateConvexHull(IEnumerable<Mesh> meshes)
        {
            // All meshes' vertices are pooled into one point set, producing a single hull around
            // every mesh.
            return CreateConvexHull(meshes.SelectMany(m => m.Vertices.Vertices));
        }

        /// <summary>
        /// Attempts to create a convex hull from a mesh.
        /// Returns original mesh instance if an error occurs.
        /// </summary>
        /// <param name="mesh">The mesh to evaluate.</param>
        /// <returns>A mesh  convex hull from a mesh.</returns>
        public static Mesh TryCreateConvexHull(Mesh mesh, bool returnSelfOnFailure  = true)
        {
            try
            {
                return CreateConvexHull(mesh);
            }
            catch
            {
                // On failure, returns a copy of the input rather than the input itself, or null
                // when returnSelfOnFailure is false.
                return returnSelfOnFailure ? mesh.Clone() : null;
            }
        }

        /// <summary>
        /// Attempts to create a convex hull from a mesh.
        /// Returns original mesh instance if an error occurs.
        /// </summary>
        /// <param name="meshes">The meshes to evaluate.</param>
        /// <returns>A mesh  convex hull from a mesh.</returns>
        public static Mesh TryCreateConvexHull(IEnumerable<Mesh> meshes, bool returnSelfOnFailure = true)
        {
            try
            {
                return CreateConvexHull(meshes);
            }
            catch
            {
                // The fallback copy exists only when the sequence holds a single mesh; an empty
                // sequence gives null.
                return returnSelfOnFailure && !meshes.Skip(1).Any() ? meshes.SingleOrDefault()?.Clone() : null;
            }
        }

        /// <summary>
        /// Creates a convex mesh around the outer bounds of the vertices provided, attempting to offset it by
        /// the input offset.
        /// </summary>
        /// <returns>A new Mesh representing the smallest volume containing all points with only planar faces.</returns>
        public Mesh CreateOffsetConvexHull(m offset, bool createInitialHull = true)
        {
            // Passes this mesh as the source; createInitialHull is forwarded unchanged.
            return CreateOffsetConvexHull(this, offset, createInitialHull);
        }
        #endregion
    }
}
