/*
 * Represents a positioned solid that can carry up to three mesh representations (volumetric, low
 * and high resolution), stored by index in DetailLevels, and answers distance, containment,
 * closest-point and intersection queries against them. Each query picks a level by fidelity and
 * delegates to the AABB tree cached for that level, passing a transform that relates the two
 * bodies' frames. Those trees are built lazily by EnsureTree in body-local coordinates, so most
 * queries return a fallback (false or a centre-to-centre distance) until the trees exist. The
 * static methods wrap these operations as commands that return every result through out
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial.Curves;
using RENDALOR.Spatial.Intersections;
using Length = RENDALOR.Units.Length;

namespace RENDALOR.Spatial
{
    [DataContract]
    public partial class Body:IBody,ICloneable<Body>
    {
        #region Update commands

        private const string GetTreeBoxSuite = "{E8869014-15A6-49D2-AF69-1D0E1C44E626}";

        private const string CreateBodySuite = "{72E7E7BB-CFE6-442F-A553-F4AEF6A7ECE3}";

        private const string TestIntersection = "{E26757C7-462F-4EC7-BB00-410A84C027D0}";

        #endregion

        #region valid update commands (init)

        /// <summary>
        /// Builds a body from up to three mesh lists and returns the neutral trees already cached
        /// on it, one slot per representation level.
        /// </summary>
        public static void Create(
            MatrixFrame location, 
            [Default(null)]List<Mesh> volumetric, 
            [Default(null)]List<Mesh> lowRes, 
            [Default(null)]List<Mesh> highRes, 
            out Body body,
            out List<AABBTree> neutralTrees)
        {
            body = new Body(location, highRes, lowRes, volumetric);
            neutralTrees = body.NeutralTreeLevels.ToList();
        }

        /// <summary>
        /// Wraps the given bodies in a BodyGroup placed at location. Each child is added with its
        /// own location expressed relative to the group, so moving the group later carries the
        /// children with it.
        /// </summary>
        public static void Create(MatrixFrame location, List<Body> bodies, out Body body, out List<AABBTree> neutralTrees)
        {
            BodyGroup bodyGroup = new BodyGroup();

            bodyGroup.Relocate(location);

            foreach (Body bod in bodies)
            {
                bodyGroup.Add(bod, bod.Location.RelativeTo(location));
            }

            body = bodyGroup;

            // Each populated representation is read and the result discarded. The getters are
            // virtual, so whatever they do on access runs before the tree levels are copied out
            // below.
            if(body.HasHighResolutionRepresentation)
                _ = body.HighResolution;
            if (body.HasLowResolutionRepresentation)
                _ = body.LowResolution;
            if (body.HasVolumetricRepresentation)
                _ = body.Volumetric;

            neutralTrees = body.NeutralTreeLevels.ToList();
        }

        public static void ClosestPoint(Body body, Vector3D point, out Vector3D closestPoint, out double distance)
        {
            // The closest point is taken on the highest-fidelity representation; the Length.m
            // distance is unwrapped to a plain double.
            closestPoint = body.ClosestPoint(point, out Length.m d);
            distance = d.Value;
        }

        public static void ContainsPoint(Body body, Vector3D point, out bool inside)
        {
            inside = body.Contains(point);
        }

        public static void DistanceTo(Body bodyA, Body bodyB, [Default(false)]bool approximate, out double distance)
        {
            // When approximate is true, the lowest-fidelity representations are compared instead
            // of the highest.
            distance = approximate ?
                bodyA.ApproximateDistanceTo(bodyB).Value :
                bodyA.DistanceTo(bodyB).Value;
        }

        public static void ApproximateDistanceTo(Body bodyA, Body bodyB, out double distance)
        {
            distance = bodyA.ApproximateDistanceTo(bodyB).Value;
        }

        public static void DistanceTo(Mesh meshA, Mesh meshB, out double distance)
        {
            distance = meshA.DistanceTo(meshB).Value;
        }

        public static void DistanceTo(Mesh a, int indexA, Mesh b, int indexB, 
            out Vector3D closestPointOnA, out Vector3D closestPointOnB, out double distance)
        {
            // Measures only the single pair of faces at indexA and indexB, not the whole meshes.
            Triangle triangleA = a.GetFaceTriangle(indexA);
            Triangle triangleB = b.GetFaceTriangle(indexB);

            // SquaredDistanceTo returns a squared length, so the square root gives the true
            // distance. For example, a value of 9 gives 3.
            distance = Math.Sqrt(
                triangleA.SquaredDistanceTo(
                    triangleB,
                    out closestPointOnA,
                    out closestPointOnB).Value);
        }

        public static void SetLocation(Body body, MatrixFrame location,
            out Body relocatedBody, out List<Mesh> highRes, out List<Mesh> lowRes)
        {
            // Relocates the body in place. The same instance is returned, with its meshes already
            // moved to the new location.
            body.Relocate(location);

            relocatedBody = body;
            highRes = relocatedBody.HighestResolution.ToList();
            lowRes = relocatedBody.LowestResolution.ToList();
        }

        public static void GetOctree(Mesh mesh, 
            out List<Vector3D> centers, out List<Vector3D> extents, out AABBTree tree)
        {
            // Builds an AABBTree over the mesh. Centers and extents are listed in tree.Boxes
            // order, so index i in both lists describes the same box.
            tree = new AABBTree(mesh);

            centers = tree.Boxes.Select(b => b.Center).ToList();
            extents = tree.Boxes.Select(b => b.Extents).ToList();
        }

        public static void Intersect(AABBTree treeA, AABBTree treeB, out List<Intersection> intersections, out List<Line> lines, out List<Vector3D> points)
        {
            // Null results are dropped. Each remaining result lands in lines or points according
            // to its type, and a result that is neither type appears only in intersections.
            intersections = treeA.Intersect(treeB).Where(r => r != null).ToList();
            lines = intersections.Select(r => r.Result).OfType<Line>().ToList();
            points = intersections.Select(r => r.Result).OfType<Vector3D>().ToList();
        }

        public static void TestIntersect(AABBTree tree, Mesh mesh, out bool intersect)
        {
            intersect = tree.Intersects(mesh);
        }

        public static void TestIntersect(AABBTree treeA, AABBTree treeB, out bool intersect)
        {
            intersect = treeA.Intersects(treeB);
        }

        public static void TestIntersect(Body bodyA, Body bodyB, out bool intersect)
        {
            // Both bodies must build their trees first, because Intersects returns false for any
            // level whose tree has not been built.
            bodyA.EnsureAllTrees();
            bodyB.EnsureAllTrees();

            intersect = bodyA.Intersects(bodyB);
        }

        public static void TestApproximateIntersect(Body bodyA, Body bodyB, out bool intersect)
        {
            bodyA.EnsureAllTrees();
            bodyB.EnsureAllTrees();

            intersect = bodyA.ApproximateIntersects(bodyB);
        }

        #endregion

        #region Ignore these methods (testing commands)

        /// <summary>
        /// Returns a view of the AABBTree, used for debugging.
        /// </summary>
        public static void ViewBox(AABBTree tree, 
            out List<Vector3D> centers, out List<Vector3D> extents, out List<Mesh> meshes)
        {
            // Returns one center and one extent per box, in tree.Boxes order, together with the
            // meshes the tree was built from.
            centers = tree.Boxes.Select(box => box.Center).ToList();
            extents = tree.Boxes.Select(box => box.Extents).ToList();
            meshes = tree.Meshes.ToList();
        }

        public static void ViewBox(AABBTree tree, int boxIndex,
            out Vector3D center, out Vector3D extents, out List<int> faceIndices, out List<Vector3D> faceVertices)
        {
            // BoxToIndex gives the position in IndexList where this box's entry starts. That slot
            // holds the face count, and the face indices follow it. For example, if
            // IndexList[start] is 3, the faces are read from start+1 to start+3.
            var start = tree.BoxToIndex[boxIndex];
            var finish = tree.IndexList[start];
            faceIndices = new List<int>();
            for (int f = 1; f <= finish; f++)
            {
                faceIndices.Add(tree.IndexList[start + f]);
            }
            var box = tree.Boxes[boxIndex];
            center = box.Center;
            extents = box.Extents;

            // Each flat face index is resolved to its owning mesh and local face index, and a
            // Vector3D is built from that face's A, B and C members.
            faceVertices = faceIndices.Select(
                fI => tree.GetMeshFromFaceIndex(in fI, out int faceIndex).Faces[faceIndex])
                .Select(f => new Vector3D(f.A, f.B, f.C))
                .ToList();
        }

        /// <summary>
        /// Returns the three verticies of the triangle denoted by faceIndex.
        /// </summary>
        public static void GetFaceTriangle(AABBTree tree, int faceIndex,
            out Vector3D a, out Vector3D b, out Vector3D c, out Triangle tri)
        {
            // Translates the tree-wide face index into a mesh and a local index, then reads the
            // triangle from that mesh.
            GetFaceTriangle(tree.GetMeshFromFaceIndex(faceIndex, out int index), index, out a, out b, out c, out tri);
        }

        public static void GetFaceTriangle(Mesh mesh, int faceIndex, 
            out Vector3D a, out Vector3D b, out Vector3D c, out Triangle tri)
        {
            tri = mesh.GetFaceTriangle(faceIndex);

            a = tri[0];
            b = tri[1];
            c = tri[2];
        }

        /// <summary>
        /// Creates an aligned bounding box in 3 dimensions, for the triangles.
        /// </summary>
        public static void CreateBoundingBox(List<Triangle> triangles, out Vector3D center, out Vector3D extents)
        {
            // Starts from the first triangle's box, so the list must hold at least one triangle.
            // Each later triangle's box is then merged in with Contain.
            AxisAlignedBox box = AxisAlignedBox.CreateBoundingBox(triangles[0].Vertices);

            for (int i = 1; i < triangles.Count; i++)
            {
                box.Contain(AxisAlignedBox.CreateBoundingBox(triangles[i].Vertices));
            }

            center = box.Center;
            extents = box.Extents;
        }

        #endregion

        /// <summary>
        /// A default body sits at the identity frame with no meshes, so IsValid is false until
        /// representations are assigned.
        /// </summary>
        public Body() : this(MatrixFrame.Identity, null, null, null)
        {
        }

        /// <summary>
        /// Holds one mesh list per representation level, indexed by VolumetricIndex, LowIndex and
        /// HighIndex. The code casts RepresentationLevel values to int to index this array, so each
        /// enum value must match its index constant.
        /// </summary>
        [DataMember]
        protected internal readonly List<Mesh>[] DetailLevels;

        /// <summary>
        /// Holds the cached tree for each level, built from the meshes transformed by the inverse
        /// of Location. It is not a data member, so trees are never serialized and must be rebuilt
        /// through EnsureTree.
        /// </summary>
        protected readonly AABBTree[] NeutralTreeLevels;

        protected const int VolumetricIndex = 0;

        protected const int LowIndex = 1;

        protected const int HighIndex = 2;

        [DataMember]
        public MatrixFrame Location { get; private set; }

        [DataMember]
        public MatrixFrame CenterOfMass { get; protected set; }

        #region Propoerties

        public virtual IReadOnlyList<Mesh> Volumetric => DetailLevels[VolumetricIndex];

        public virtual IReadOnlyList<Mesh> LowResolution => DetailLevels[LowIndex];

        public virtual IReadOnlyList<Mesh> HighResolution => DetailLevels[HighIndex];

        /// <summary>
        /// Returns the mesh list of the level chosen by LowestFidelity, or null when the body has
        /// no non-empty representation.
        /// </summary>
        public virtual IReadOnlyList<Mesh> LowestResolution
        {
            get
            {
                RepresentationLevel? lowestFidelity = LowestFidelity;
                if (!lowestFidelity.HasValue)
                    return null;

                return DetailLevels[(int)lowestFidelity.Value];
            }
        }

        public virtual IReadOnlyList<Mesh> HighestResolution
        {
            get
            {
                if (!HighestFidelity.HasValue)
                    return null;

                return DetailLevels[(int)HighestFidelity.Value];
            }
        }

        /// <summary>
        /// These checks read DetailLevels directly rather than the virtual properties, so a
        /// subclass override of the properties does not change them.
        /// </summary>
        protected bool HasVolumetricRepresentation =>
            DetailLevels[VolumetricIndex] != null && DetailLevels[VolumetricIndex].Count > 0;

        protected bool HasLowResolutionRepresentation =>
            DetailLevels[LowIndex] != null && DetailLevels[LowIndex].Count > 0;
        protected bool HasHighResolutionRepresentation =>
            DetailLevels[HighIndex] != null && DetailLevels[HighIndex].Count > 0;

        public bool IsValid => HasVolumetricRepresentation || HasLowResolutionRepresentation || HasHighResolutionRepresentation;

        #endregion

        /// <summary>
        /// With relative set, the new frame is composed from the current Location and
        /// transformation; otherwise transformation is cloned and becomes the absolute frame.
        /// </summary>
        public void Relocate(MatrixFrame transformation, bool relative = false)
        {
            var transform = relative ?
                Location.Multiply(transformation) :
                transformation.Clone();
            // This maps the old frame onto the new one. For example, moving from a translation of
            // (1,0,0) to a translation of (3,0,0) gives a translation of (2,0,0).
            var relativeTransform = transform.Multiply(Location.Inverse());

            // The meshes are moved in place by the difference transform. The trees stay in
            // body-local coordinates, so they remain consistent without being rebuilt.
            Location = transform;

            if (HasVolumetricRepresentation)
                Relocate(Volumetric, relativeTransform);
            if (HasLowResolutionRepresentation)
                Relocate(LowResolution, relativeTransform);
            if (HasHighResolutionRepresentation)
                Relocate(HighResolution, relativeTransform);
        }

        /// <summary>
        /// Transforms each mesh in place and skips null entries, so a list with gaps is tolerated.
        /// </summary>
        private void Relocate(IEnumerable<Mesh> meshes, MatrixFrame transformation)
        {
            if (meshes == null)
                return;

            foreach (Mesh m in meshes)
            {
                if (m == null)
                    continue;

                m.TransformSelf(transformation);
            }
        }

        /// <summary>
        /// Returns the distance between two bodies, based on the highest fidelity
        /// representation of each body.
        /// </summary>
        /// <param name="body">The other body to measure from this one.</param>
        /// <param name="minimumDistance">If two bodies are closer than this distance, stop testing, return minimumDistance</param>
        public Length.m DistanceTo(Body body, Length.Length minimumDistance = null, MatrixFrame relativeTransformation = null)
        {
            // A null body, or a body without representations on either side, yields a sentinel or
            // centre-to-centre value rather than a surface distance.
            if(body == null)
                return double.MaxValue;

            RepresentationLevel? fidelity = HighestFidelity;
            RepresentationLevel? otherFidelity = body.HighestFidelity;

            if (!fidelity.HasValue)
                return Location.Position.DistanceTo(body.Location.Position);

            if (!otherFidelity.HasValue)
                return body.Location.Position.DistanceTo(Location.Position);

            // Both bodies use their highest-fidelity level, which may differ between the two. For
            // example, one body may use High while the other uses Volumetric.
            return DistanceTo(
                fidelity.Value, 
                body,
                otherFidelity.Value,
                minimumDistance,
                relativeTransformation);
        }

        /// <summary>
        /// Returns the fastest and least accurate distance between two bodies, based on the lowest fidelity
        /// representation of each body.
        /// </summary>
        public Length.m ApproximateDistanceTo(Body body, Length.Length minimumDistance = null, MatrixFrame relativeTransformation = null)
        {
            if (body == null)
                return double.MaxValue;

            RepresentationLevel? fidelity = LowestFidelity;
            RepresentationLevel? otherFidelity = body.LowestFidelity;

            if (!fidelity.HasValue)
                return Location.Position.DistanceTo(body.Location.Position);

            if (!otherFidelity.HasValue)
                return body.Location.Position.DistanceTo(Location.Position);

            return DistanceTo(
                fidelity.Value,
                body,
                otherFidelity.Value,
                minimumDistance,
                relativeTransformation);
        }

        /// <summary>
        /// Trees are not built here. If either tree is missing, the distance falls back to the
        /// other tree's nearest face from this body's position, or to the distance between
        /// positions when both are missing.
        /// </summary>
        protected virtual Length.m DistanceTo(RepresentationLevel thisLevel, Body body, RepresentationLevel otherLevel, Length.Length minimumDistance = null, MatrixFrame relativeTransformation = null)
        {
            Length.m distance = double.MaxValue;

            if (body == null)
                return double.MaxValue;

            AABBTree a = NeutralTreeLevels[(int)thisLevel];
            AABBTree b = body.NeutralTreeLevels[(int)otherLevel];

            if (a == null)
            {
                if (b == null)
                    return Location.Position.DistanceTo(body.Location.Position);

                // The transform relates the two frames so that a point in one frame can be queried
                // against the other body's local tree.
                b.NearestFace(Location.Position, out distance, out _, true, double.MaxValue, Location.RelativeTo(body.Location));
                return distance;
            }

            if (b == null)
            {
                a.NearestFace(body.Location.Position, out distance, out _, true, double.MaxValue, body.Location.RelativeTo(Location));
                return distance;
            }

            // Given a minimumDistance, the method becomes a threshold test. It returns
            // minimumDistance when the trees come within it, and double.MaxValue otherwise, never
            // the exact distance.
            if (minimumDistance != null)
            {
                if (a.WithinDistance(b, minimumDistance.Value, minimumDistance.Value, relativeTransformation ?? body.Location.RelativeTo(Location)))
                    return minimumDistance.Value;

                return double.MaxValue;
            }

            //we calculate this in reverse because our
            //NeutralTrees are relative to our own body, not the others, to make better use
            //of cached trees, so we must translate the transform appropriately

            return a.MinimumDistance(b, out int[] _, double.MaxValue, relativeTransformation ?? body.Location.RelativeTo(Location));
        }

        /// <summary>
        /// Builds the tree for the highest-fidelity level if needed. Location is passed so the
        /// query runs against the local tree while the point stays in world coordinates. Without
        /// any representation, the body's own position is returned as the closest point.
        /// </summary>
        public Vector3D ClosestPoint(Vector3D point, out Length.m distance)
        {
            Vector3D closestPoint;

            RepresentationLevel? thisFidelity = HighestFidelity;

            if (thisFidelity.HasValue)
            {
                EnsureTree(thisFidelity.Value);
                NeutralTreeLevels[(int)thisFidelity.Value].NearestFace(point, out distance, out closestPoint, false, double.MaxValue, Location);
                return closestPoint;
            }
            else
            {
                closestPoint = Location.Position;
                distance = point.DistanceTo(Location.Position);
                return Location.Position;
            }
        }

        /// <summary>
        /// Determines whether a point is contained within a body, returning true if it is, false if not.
        /// </summary>
        public bool Contains(Vector3D point)
        {
            return Contains(point, HighestFidelity);
        }

        /// <summary>
        /// Determines whether a point is contained within a body, using the lowest resolution mesh to
        /// trade accuraccy for speed, returning true if it is, false if not.
        /// </summary>
        public bool ApproximateContains(Vector3D point)
        {
            return Contains(point, LowestFidelity);
        }

        /// <summary>
        /// Returns false when the level is absent or its tree has not been built, so callers must
        /// run EnsureTree first to get a real answer.
        /// </summary>
        protected bool Contains(Vector3D point, RepresentationLevel? level)
        {
            if (!level.HasValue)
                return false;

            AABBTree a = NeutralTreeLevels[(int)level.Value];

            if (a == null)
                return false;

            return a.Contains(point, Location);
        }

        /// <summary>
        /// Returns false when either body has no representation, even if their positions coincide.
        /// </summary>
        public bool Intersects(Body body, MatrixFrame relativeTransformation = null)
        {
            if (body == null)
                return false;

            RepresentationLevel? fidelity = HighestFidelity;
            RepresentationLevel? otherFidelity = body.HighestFidelity;

            if (!fidelity.HasValue)
                return false;

            if (!otherFidelity.HasValue)
                return false;

            return Intersects(
                fidelity.Value,
                body,
                otherFidelity.Value,
                relativeTransformation);
        }

        /// <summary>
        /// Determines whether a body intersects another body, returning true if it does, false if not.
        /// Uses the lowest resolution mesh (if cached), for speed, at the cost of accuraccy.
        /// </summary>
        public bool ApproximateIntersects(Body body, MatrixFrame relativeTransformation = null)
        {
            if (body == null)
                return false;

            RepresentationLevel? fidelity = LowestFidelity;
            RepresentationLevel? otherFidelity = body.LowestFidelity;

            if (!fidelity.HasValue)
                return false;

            if (!otherFidelity.HasValue)
                return false;

            return Intersects(
                fidelity.Value,
                body,
                otherFidelity.Value,
                relativeTransformation);
        }

        /// <summary>
        /// A missing tree on either side gives false rather than an error. Without an explicit
        /// transform, the other body's location relative to this one is used to bring its local
        /// tree into this body's frame.
        /// </summary>
        protected virtual bool Intersects(RepresentationLevel thisLevel, Body body, RepresentationLevel otherLevel, MatrixFrame relativeTransformation = null)
        {
            if (body == null)
                return false;

            AABBTree a = NeutralTreeLevels[(int)thisLevel];
            AABBTree b = body.NeutralTreeLevels[(int)otherLevel];

            if (a == null)
                return false;

            if (b == null)
                return false;

            return a.Intersects(b, relativeTransformation ?? body.Location.RelativeTo(Location));
        }

        public virtual void EnsureAllTrees()
        {
            EnsureTree(RepresentationLevel.Volumetric);
            EnsureTree(RepresentationLevel.Low);
            EnsureTree(RepresentationLevel.High);
        }

        /// <summary>
        /// Skips a level whose mesh list is null and keeps any tree already cached. A tree is
        /// rebuilt only after something clears its slot, as EnsureVolumetric does.
        /// </summary>
        public virtual void EnsureTree(RepresentationLevel level)
        {
            int l = (int) level;

            //nothing cached
            if (DetailLevels[l] == null)
                return;

            //tree already cached
            if (NeutralTreeLevels[l] != null)
                return;

            var inverseLocation = Location.Inverse();

            // The meshes are transformed by the inverse location so the tree is expressed in
            // body-local coordinates. This lets relocation leave the tree valid.
            NeutralTreeLevels[l] = new AABBTree(DetailLevels[l].Select(m => m.Transform(inverseLocation)), true);
        }

        public void EnsureVolumetric(Length.m offset, bool force = false)
        {
            // Unless forced, an existing non-empty volumetric level is kept.
            if (!force && Volumetric?.Count > 0)
                return;

            // Low resolution is preferred as the source, and high resolution is used only when low
            // is empty. With neither present, nothing changes.
            IReadOnlyList<Mesh> source = LowResolution?.Count > 0 ? LowResolution : HighResolution?.Count > 0 ? HighResolution : null;
            if (source == null)
                return;

            List<Mesh> volumetrics = new List<Mesh>();

            foreach (Mesh m in source)
            {
                try
                {
                    // Meshes whose offset convex hull is null, or whose hull creation throws, are
                    // skipped. If every mesh fails, the volumetric level becomes an empty list and
                    // HasVolumetricRepresentation stays false.
                    var volume = m.CreateOffsetConvexHull(offset);
                    if (volume == null)
                        continue;
                    volumetrics.Add(volume);
                }
                catch
                {
                    continue;
                }
            }

            DetailLevels[VolumetricIndex] = volumetrics;
            // Clears the cached volumetric tree so the next EnsureTree call rebuilds it from the
            // new hulls.
            NeutralTreeLevels[VolumetricIndex] = null;
        }

        #region Clone methods
        public virtual Body Clone()
        {
            return new Body(this);
        }

        /// <summary>
        /// Returns a body at a cloned location. It deep-copies the mesh lists from the
        /// maximumFidelity index down to index 0. For example, Low copies indices 1 and 0 and
        /// leaves high resolution unset; a null maximumFidelity copies no meshes.
        /// </summary>
        internal virtual Body Clone(RepresentationLevel? maximumFidelity, bool ensureGeometricRepresentation = false)
        {
            Body bod = new Body(Location.Clone());

            if (!maximumFidelity.HasValue)
                return bod;

            for (int l = (int)maximumFidelity.Value; l >= 0; l--)
            {
                // Each mesh is cloned, so the copy can be relocated without moving the source
                // body. No trees are copied, so the clone must build its own trees.
                bod.DetailLevels[l] = DetailLevels[l]?.Select(m => m.Clone()).ToList();
            }

            return bod;
        }

        #endregion

        /// <summary>
        /// Checks levels from high to volumetric and returns the first non-empty one, or null when
        /// all are empty.
        /// </summary>
        private RepresentationLevel? HighestFidelity
        {
            get
            {
                if (HighResolution != null && HighResolution.Count > 0)
                    return RepresentationLevel.High;

                if (LowResolution != null && LowResolution.Count > 0)
                    return RepresentationLevel.Low;

                if (Volumetric != null && Volumetric.Count > 0)
                    return RepresentationLevel.Volumetric;

                return null;
            }
        }

        /// <summary>
        /// Checks levels in the reverse order of HighestFidelity, volumetric first, so approximate
        /// queries use the cheapest available mesh.
        /// </summary>
        private RepresentationLevel? LowestFidelity
        {
            get
            {
                if (Volumetric != null && Volumetric.Count > 0)
                    return RepresentationLevel.Volumetric;

                if (LowResolution != null && LowResolution.Count > 0)
                    return RepresentationLevel.Low;

                if (HighResolution != null && HighResolution.Count > 0)
                    return RepresentationLevel.High;

                return null;
            }
        }
    }
}
