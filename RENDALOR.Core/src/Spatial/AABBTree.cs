/*
 * Builds a hierarchy of axis-aligned boxes over the faces of one or more meshes, then answers
 * intersection, ray-hit and nearest-distance queries against it. All faces share one global
 * numbering across the meshes in order, and GetMeshFromFaceIndex maps that number back to a mesh
 * and a local face. Build sorts face centroids into leaves and internal nodes recursively, then
 * packs them into the flat Boxes, BoxToIndex and IndexList lists, leaves first. Each query wraps
 * its test in a TreeTraversal or MultiTreeTraversal object: its ShouldDescend prunes boxes and its
 * Evaluate handles faces, and the private Traverse methods walk the packed lists and stop once
 * IsComplete is set. Build must have run before any query, either through the constructor or
 * explicitly.
 */
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using RENDALOR.Spatial.Intersections;
using System;
using System.Collections.Generic;
using System.Linq;
using Length = RENDALOR.Units.Length;

namespace RENDALOR.Spatial
{
    public partial class AABBTree : ICloneable<AABBTree>
    {
        /// <summary>
        /// Wraps the single mesh in a one-element list, so global face indices equal its own face
        /// indices.
        /// </summary>
        public AABBTree(Mesh mesh, bool autoBuild = true)
            : this(new List<Mesh> { mesh }, autoBuild) { }

        /// <summary>
        /// A span becomes a leaf only when it has fewer faces than this value, so with the default
        /// of 4 a leaf holds at most 3 faces. It is read during Build only, so a change needs a
        /// rebuild to take effect.
        /// </summary>
        public int MaxLeafCount = 4;
        /// <summary>
        /// Length of the leaf section at the front of IndexList. Any BoxToIndex value below it
        /// points at a leaf record, and any other value points at an internal node record. It stays
        /// -1 until Build runs.
        /// </summary>
        private int _trianglesEnd = -1;
        /// <summary>
        /// Position in Boxes of the root box, or -1 before Build.
        /// </summary>
        private int _rootIndex = -1;

        /// <summary>
        /// Leaf boxes in the order they were created, followed by internal node boxes. A box's
        /// position here is its box index throughout the class.
        /// </summary>
        public List<AxisAlignedBox> Boxes;
        /// <summary>
        /// Leaf records come first as [count, face, face, ...]. Internal node records follow as
        /// [left + 1, right + 1], where left and right are box indices.
        /// </summary>
        internal List<int> IndexList;
        /// <summary>
        /// Maps each box index to the start of its record in IndexList.
        /// </summary>
        internal List<int> BoxToIndex;

        /// <summary>
        /// Records cumulative face counts, so two meshes with 10 and 5 faces give {10, 15}. Global
        /// faces 0 to 9 then belong to mesh 0, and faces 10 to 14 to mesh 1.
        /// </summary>
        public AABBTree(IEnumerable<Mesh> meshes, bool autoBuild = true)
        {
            Meshes = meshes.ToList();
            _meshFaceRootIndices = new int[Meshes.Count];
            var currentIndex = 0;
            for (int i = 0; i < Meshes.Count; i++)
            {
                currentIndex += Meshes[i].Faces.Faces.Length;
                _meshFaceRootIndices[i] = currentIndex;
            }
                
            // With autoBuild false, Boxes stays null and _rootIndex stays -1 until Build is
            // called.
            if (autoBuild)
            {
                Build();
            }
        }

        /// <summary>
        /// The mesh list is shared with the clonee, while boxes and index lists are copied so that
        /// the copies can diverge. The clonee must already be built, because Select on a null Boxes
        /// list throws.
        /// </summary>
        protected AABBTree(AABBTree clonee)
        {
            Meshes = clonee.Meshes;
            MaxLeafCount = clonee.MaxLeafCount;
            Boxes = clonee.Boxes.Select(b => b.Clone()).ToList();
            _meshFaceRootIndices = clonee._meshFaceRootIndices.ToArray();

            IndexList = clonee.IndexList.ToList();
            BoxToIndex = clonee.BoxToIndex.ToList();
            _trianglesEnd = clonee._trianglesEnd;
            _rootIndex = clonee._rootIndex;
        }

        public IReadOnlyList<Mesh> Meshes { get; }
        /// <summary>
        /// Exclusive end of each mesh's range of global face indices; this is what
        /// GetMeshFromFaceIndex searches.
        /// </summary>
        private int[] _meshFaceRootIndices { get; }

        public void Build()
        {
            BuildTopDown();
        }

        /// <summary>
        /// Recursively splits the faces, then merges the separately collected leaf and internal
        /// node sets into the packed lists. Leaves go first, so that one comparison against
        /// _trianglesEnd separates the two kinds of record.
        /// </summary>
        private void BuildTopDown(bool useMedianSplits = true)
        {
            // The position in this array is the global face index, because faces are listed mesh
            // by mesh in Meshes order.
            Vector3D[] triangleCenters = Meshes.SelectMany(m => m.Faces.Faces.Select(f => m.GetFaceCentroid(f))).ToArray();
            
            // Travels alongside the centres during sorting, so each centre keeps its original
            // global face index.
            int[] triangleIndices = Enumerable.Range(0, triangleCenters.Length).ToArray();

            BoxSet triangleBoxes = new BoxSet();
            BoxSet nodeBoxes = new BoxSet();
            // The result is encoded: -(leaf number + 1) for a leaf, or +(node number + 1) for an
            // internal node.
            int rootIndex = SplitTriangleSetMidPoint(triangleIndices, triangleCenters, 0, triangleCenters.Length, 0, triangleBoxes, nodeBoxes, useMedianSplits, out AxisAlignedBox wholeBox);

            BoxToIndex = triangleBoxes.BoxToIndex;
            Boxes = triangleBoxes.Boxes;
            IndexList = triangleBoxes.IndexList;

            // Only leaf records exist in IndexList at this point, so its length marks where
            // internal node records will begin.
            _trianglesEnd = IndexList.Count;
            // One less than the number of leaves. Adding it to a node's returned value (node
            // number + 1) gives the node's box index, since node boxes come after all leaf boxes.
            int nodeListOffset = BoxToIndex.Count - 1;
            int nodeIndexOffset = _trianglesEnd;
            Boxes.AddRange(nodeBoxes.Boxes);
            foreach (int boxToIndex in nodeBoxes.BoxToIndex)
            {
                // Node record offsets were counted within the node set alone, so they shift past
                // the leaf section.
                BoxToIndex.Add(boxToIndex + nodeIndexOffset);
            }
            foreach (int indexList in nodeBoxes.IndexList)
            {
                // Converts each child code to box index + 1. With 3 leaves, the leaf code -2
                // becomes 1 + 1 = 2, and the node code 1 becomes (1 + 2) + 1 = 4, which is box 3.
                // Traverse subtracts the 1 again.
                IndexList.Add((indexList < 0 ? -indexList - 1 : indexList + nodeListOffset) + 1);
            }

            // A negative root code means the whole tree is a single leaf, and that leaf is box 0.
            if (rootIndex < 0)
            {
                if (nodeListOffset != -1)
                {
                    _rootIndex = 0;
                }
            }
            else
            {
                // Node code n refers to node n - 1, whose box index is (leaf count) + n - 1; for
                // example, with 3 leaves the code 1 gives box 3.
                _rootIndex = rootIndex + nodeListOffset;
            }
        }

        /// <summary>
        /// Builds the subtree for triangleIndices[spanStart .. spanStart + spanCount) and returns
        /// its encoded index. The box output receives the subtree's bounds, and the caller grows
        /// that same box object into the parent box.
        /// </summary>
        private int SplitTriangleSetMidPoint(int[] triangleIndices, Vector3D[] triangleCenters, int spanStart, int spanCount, int currentDepth, BoxSet triangleBoxes, BoxSet nodeBoxes, bool useMedianSplits, out AxisAlignedBox box)
        {
            // A span of zero faces also ends up here, and in that case box stays null.
            if (spanCount < MaxLeafCount)
            {
                // time to make a leaf
                box = null;
                triangleBoxes.BoxToIndex.Add(triangleBoxes.IndexList.Count);
                // The leaf record starts with its face count, and the global face indices follow
                // it.
                triangleBoxes.IndexList.Add(spanCount);
                for (int i = 0; i < spanCount; i++)
                {
                    int triangleIndex = triangleIndices[spanStart + i];
                    // Bounds of a single face, found through its mesh and the face index local to
                    // that mesh.
                    AxisAlignedBox triBox =  AxisAlignedBox.CreateBoundingBox(GetMeshFromFaceIndex(in triangleIndex, out int remappedIndex), remappedIndex);

                    if (i == 0)
                    {
                        box = triBox;
                    }
                    else
                    {
                        // Grows the first face's box in place, so the leaf box is the union of all
                        // its faces.
                        box?.Contain(triBox);
                    }
                    triangleBoxes.IndexList.Add(triangleIndex);
                }
                triangleBoxes.Boxes.Add(box);
                // Returns -(number of leaves so far); the first leaf gives -1.
                return -triangleBoxes.BoxToIndex.Count;
            }
            else
            {
                // The axis cycles x, y, z with depth; for example, depth 4 splits on axis 1.
                int splitDimension = currentDepth % 3;
                int median;
                if (useMedianSplits)
                {
                    Vector3D.AxisComparer comp = new Vector3D.AxisComparer((Axis)splitDimension);
                    // Sorts the centres of this span along the axis and reorders the face indices
                    // in step, so each half covers a contiguous range.
                    Array.Sort(triangleCenters, triangleIndices, spanStart, spanCount, comp);
                    // For spanCount 7 this gives median 3, so the left half holds 3 faces and the
                    // right half 4.
                    median = spanCount / 2;
                }
                else
                {
                    // Midpoint mode scans the span without sorting, and both bounds start at zero.
                    double boundMin = 0;
                    double boundMax = 0;
                    for (int i = 0; i < spanCount; i++)
                    {
                        boundMin = Math.Min(triangleCenters[spanStart + i][splitDimension], boundMin);
                        boundMax = Math.Max(triangleCenters[spanStart + i][splitDimension], boundMax);
                    }

                    double splitPoint = (boundMin + boundMax) / 2;
                    // When the extent is within the length tolerance, the span falls back to an
                    // even count split.
                    if (Math.Abs(boundMin - boundMax) <= Length.Length.EpsilonTolerance.Max.Value)
                    {
                        median = spanCount / 2;
                    }
                    else
                    {
                        median = 0;
                        // Median ends at the position of the last leading centre that is at or
                        // below splitPoint, before the first centre that lies beyond it.
                        for (int i = 0; i < spanCount; i++)
                        {
                            if (triangleCenters[spanStart + i][splitDimension] > splitPoint)
                            {
                                break;
                            }
                            median = i;
                        }
                    }
                }

                // The left call fills box, and the right call fills box2. The union then becomes
                // this node's box.
                int leftChild = SplitTriangleSetMidPoint(triangleIndices, triangleCenters, spanStart, median, currentDepth + 1, triangleBoxes, nodeBoxes, useMedianSplits, out box);
                int rightChild = SplitTriangleSetMidPoint(triangleIndices, triangleCenters, spanStart + median, spanCount - median, currentDepth + 1, triangleBoxes, nodeBoxes, useMedianSplits, out AxisAlignedBox box2);

                box.Contain(box2);
                // An internal record holds two child codes, which BuildTopDown rewrites into box
                // index + 1.
                nodeBoxes.BoxToIndex.Add(nodeBoxes.IndexList.Count);
                nodeBoxes.IndexList.Add(leftChild);
                nodeBoxes.IndexList.Add(rightChild);
                nodeBoxes.Boxes.Add(box);
                // Returns +(number of nodes so far), which tells the caller this is an internal
                // node.
                return nodeBoxes.BoxToIndex.Count;
            }
        }

        protected enum MeshElement { Vertex, Edge, Face }

        /// <summary>
        /// Walks this tree and OtherTree together, descending into one of them at each step. Boxes
        /// of this tree stay in its own frame, and OtherTree's boxes are moved by
        /// RelativeTransformation. It returns early once the operator sets IsComplete.
        /// </summary>
        private void Traverse(int boxIndex, int otherBoxIndex, int depth, MultiTreeTraversal traversalOperator)
        {
            int firstIndex = this.BoxToIndex[boxIndex];
            int secondIndex = traversalOperator.OtherTree.BoxToIndex[otherBoxIndex];
            // Each tree is checked against its own _trianglesEnd, because record offsets are local
            // to each tree.
            bool secondIsLeaf = secondIndex < traversalOperator.OtherTree._trianglesEnd;

            if (firstIndex < _trianglesEnd && secondIsLeaf)
            {
                // both are leaves: evaluate every pair of faces
                int firstCount = IndexList[firstIndex];
                // Leaf counts sit at the record start, so the faces are at offsets 1 through
                // count.
                for (int i = 1; i <= firstCount; i++)
                {
                    int i0 = IndexList[firstIndex + i];
                    for (int j = 1; j <= traversalOperator.OtherTree.IndexList[secondIndex]; j++)
                    {
                        int i1 = traversalOperator.OtherTree.IndexList[secondIndex + j];
                        traversalOperator.Evaluate(i0, i1);
                        if (traversalOperator.IsComplete)
                        {
                            return;
                        }
                    }
                }
                return;
            }

            // When this node is a leaf, the other tree is split. When both nodes are internal,
            // even depths split the other tree and odd depths split this one. If the other node is
            // a leaf, this tree is always split.
            bool splitOther = firstIndex < _trianglesEnd || depth % 2 == 0;
            if (secondIsLeaf)
            {
                splitOther = false;
            }

            if (!splitOther)
            {
                // The other tree's node box is transformed and cached, while this tree's child
                // boxes are read untransformed.
                AxisAlignedBox secondBox = traversalOperator.GetBox(otherBoxIndex, false, true);
                int left0 = IndexList[firstIndex];
                // Stored child codes are box index + 1 and always positive, so the first branch
                // applies, which subtracts 1.
                left0 = left0 >= 0 ? left0 - 1 : -left0 - 1;
                int right0 = IndexList[firstIndex + 1] - 1;
                if (traversalOperator.ShouldDescend(traversalOperator.GetBox(left0, true, false), secondBox))
                {
                    Traverse(left0, otherBoxIndex, depth + 1, traversalOperator);
                }

                // The left subtree may already have finished the query, so the right one is not
                // visited.
                if (traversalOperator.IsComplete)
                {
                    return;
                }

                if (traversalOperator.ShouldDescend(traversalOperator.GetBox(right0, true, false), secondBox))
                {
                    Traverse(right0, otherBoxIndex, depth + 1, traversalOperator);
                }
            }
            else
            {
                // This tree's box is untransformed, while the other tree's child boxes come back
                // transformed by RelativeTransformation.
                AxisAlignedBox firstBox = traversalOperator.GetBox(boxIndex, true, false);
                int left1 = traversalOperator.OtherTree.IndexList[secondIndex];
                left1 = left1 >= 0 ? left1 - 1 : -left1 - 1;
                int right1 = traversalOperator.OtherTree.IndexList[secondIndex + 1] - 1;

                if (traversalOperator.ShouldDescend(traversalOperator.GetBox(left1, false, true), firstBox))
                {
                    Traverse(boxIndex, left1, depth + 1, traversalOperator);
                }

                if (traversalOperator.IsComplete)
                {
                    return;
                }

                Traverse(boxIndex, right1, depth + 1, traversalOperator);
            }
        }

        /// <summary>
        /// Depth-first walk of this tree alone. Leaf faces go to Evaluate, children are entered
        /// when ShouldDescend accepts their box, and the walk stops as soon as IsComplete is set.
        /// </summary>
        private void Traverse(int boxIndex, TreeTraversal traversalOperator)
        {
            int boxIdx = BoxToIndex[boxIndex];

            // Leaf records are stored before _trianglesEnd, and node records after it.
            if (boxIdx < _trianglesEnd) // then we have a leaf
            {
                int numFacesInLeaf = IndexList[boxIdx];
                for (int i = 1; i < numFacesInLeaf + 1; i++)
                {
                    // evaluate faces
                    int faceIndex = IndexList[boxIdx + i];
                    traversalOperator.Evaluate(faceIndex);
                    if (traversalOperator.IsComplete)
                    {
                        return;
                    }
                }
                return;
            }
            else // then its an internal node ie we recurse on left/right childs 
            {
                // Decodes box index + 1 back into a box index, as in the two-tree walk.
                int child0 = IndexList[boxIdx];
                child0 = child0 >= 0 ? child0 - 1 : -child0 - 1;
                int child1 = IndexList[boxIdx + 1] - 1;
                if (traversalOperator.ShouldDescend(Boxes[child0]))
                {
                    Traverse(child0, traversalOperator);
                }

                if (traversalOperator.IsComplete)
                {
                    return;
                }

                if (traversalOperator.ShouldDescend(Boxes[child1]))
                {
                    Traverse(child1, traversalOperator);
                }
            }
        }

        /// <summary>
        /// Checks if this tree intersects a given mesh.
        /// </summary>
        public virtual bool Intersects(Mesh testMesh, bool bBoundsCheck = true, MatrixFrame relativeTransformation = null)
        {
            // A quick rejection: if the transformed bounds of the mesh miss the root box, no face
            // can intersect.
            if (bBoundsCheck)
            {
                // The mesh's own box is transformed as a box, which yields new axis-aligned bounds
                // around the moved corners.
                AxisAlignedBox meshBox = AxisAlignedBox.CreateBoundingBox(
                        AxisAlignedBox.CreateBoundingBox(testMesh), relativeTransformation);
                if (!Boxes[_rootIndex].Intersects(meshBox))
                {
                    return false;
                }
            }
            // Any stops at the first face of testMesh that hits the tree.
            return testMesh.Faces.Faces.Any(f =>
            {
                Triangle tri = testMesh.GetFaceTriangle(f, relativeTransformation);
                return Intersects(in tri);
            });
        }

        /// <summary>
        /// Runs a single-tree walk that finishes at the first face intersecting the triangle.
        /// IsComplete is therefore the answer.
        /// </summary>
        private bool Intersects(in Triangle triangle)
        {
            IntersectionTraversal intersectTraversal = new IntersectionTraversal(this, triangle) { FirstOnly = true, CalculateIntersections = false };
            Traverse(_rootIndex, intersectTraversal);
            return intersectTraversal.IsComplete;
        }

        /// <summary>
        /// Single-tree operator that tests one fixed triangle against the tree's faces.
        /// </summary>
        internal class IntersectionTraversal : TreeTraversal
        {
            public IntersectionTraversal(AABBTree tree, Triangle triangle)
            {
                ThisTree = tree;
                this.Triangle = triangle;
            }
            public Triangle Triangle { get; }

            public bool FirstOnly { get; set; }
            public bool CalculateIntersections { get; set; }
            public List<Intersection> Intersections { get; } = new List<Intersection>(); // only valid if required to do so

            /// <summary>
            /// A node is entered only if its box overlaps the bounding box of the query triangle.
            /// </summary>
            public override bool ShouldDescend(AxisAlignedBox box)
            {
                return box.Intersects(AxisAlignedBox.CreateBoundingBox(Triangle.Vertices));
            }

            /// <summary>
            /// Tree faces are taken untransformed, so the query triangle must already be in the
            /// tree's frame.
            /// </summary>
            public override void Evaluate(int faceIndex)
            {
                var triangle = ThisTree.GetMeshFromFaceIndex(in faceIndex, out int remappedIndex).GetFaceTriangle(remappedIndex, null);
                if (CalculateIntersections)
                {
                    foreach(var intersection in Triangle.Intersect(triangle))
                    {
                        Intersections.Add(intersection);
                        if(FirstOnly)
                        {
                            IsComplete = true;
                            return;
                        }
                    }
                }
                else
                {
                    // A hit sets IsComplete, which makes Traverse stop. A miss leaves it false and
                    // the walk continues.
                    IsComplete = Triangle.Intersects(in triangle);
                }
            }
        }

        /// <summary>
        /// A yes/no test that stops at the first pair of intersecting triangles, without computing
        /// the intersection geometry.
        /// </summary>
        public virtual bool Intersects(AABBTree otherTree, MatrixFrame relativeTransformation = null)
        {
            TreeIntersectionTraversal traversal = new TreeIntersectionTraversal(this, otherTree, relativeTransformation) { FirstOnly = true, CalculateIntersections = false };
            Traverse(_rootIndex, otherTree._rootIndex, 0, traversal);
            return traversal.IsComplete;
        }

        /// <summary>
        /// With firstOnly false, IsComplete is never set, so every overlapping leaf pair is visited
        /// and all intersections are collected.
        /// </summary>
        public virtual List<Intersection> Intersect(AABBTree otherTree, bool firstOnly = false, MatrixFrame relativeTransformation = null)
        {
            TreeIntersectionTraversal traversal = new TreeIntersectionTraversal(this, otherTree, relativeTransformation) { FirstOnly = firstOnly, CalculateIntersections = true };
            Traverse(_rootIndex, otherTree._rootIndex, 0, traversal);
            return traversal.Intersections;
        }

        /// <summary>
        /// Two-tree operator that intersects triangle pairs, with the other tree moved into this
        /// tree's frame.
        /// </summary>
        internal class TreeIntersectionTraversal : MultiTreeTraversal
        {
            public TreeIntersectionTraversal(AABBTree thisTree, AABBTree otherTree, MatrixFrame relativeTransformation)
                : base(thisTree, otherTree, relativeTransformation)
            {
            }

            public bool FirstOnly { get; set; }
            public bool CalculateIntersections { get; set; }
            public List<Intersection> Intersections { get; } = new List<Intersection>(); // only valid if required to do so

            public override bool ShouldDescend(AxisAlignedBox first, AxisAlignedBox second)
            {
                return first.Intersects(second);
            }

            /// <summary>
            /// Returns either the other tree's box moved by RelativeTransformation or this tree's
            /// box moved by its inverse, and then applies the plain overlap test.
            /// </summary>
            public override bool ShouldDescend(int index, bool otherIndex, AxisAlignedBox second)
            {
                return ShouldDescend(otherIndex ? GetOtherBox(index) : ThisTree.GetBox(index, InverseRelativeTransformation), second);
            }

            /// <summary>
            /// Triangles are cached per face index. The other tree's triangles already have
            /// RelativeTransformation applied.
            /// </summary>
            public override void Evaluate(int thisIndex, int otherIndex)
            {
                Triangle first = GetTriangle(thisIndex, true);
                Triangle second = GetTriangle(otherIndex, false);
                if (CalculateIntersections)
                {
                    foreach(var intersection in first.Intersect(second))
                    {
                        Intersections.Add(intersection);
                        if(FirstOnly)
                        {
                            IsComplete = true;
                            return;
                        }
                    }
                }
                else
                {
                    IsComplete = first.Intersects(in second);
                }
            }
        }

        /// <summary>
        /// A startingDistance left at double.MaxValue is replaced by float.MaxValue as the initial
        /// bound. The result is a global face index, and distance is the ray parameter of the
        /// nearest hit.
        /// </summary>
        public virtual int NearestHitFace(ref Line ray, out Length.m distance, double startingDistance = double.MaxValue, MatrixFrame transformation = null)
        {
            RayIntersectionTraversal traversal = new RayIntersectionTraversal(this, (Length.m)(startingDistance < double.MaxValue ? startingDistance : float.MaxValue), ref ray, transformation);
            Traverse(_rootIndex, traversal);
            distance = traversal.Distance;
            return traversal.Nearest;
        }

        /// <summary>
        /// Collects every face hit with a parameter below startingDistance and returns their count.
        /// The list holds global face indices.
        /// </summary>
        public virtual int AllHitFaces(Line ray, out List<int> hitFaces, double startingDistance = double.MaxValue, MatrixFrame transformation = null)
        {
            RayIntersectionTraversal traversal = new RayIntersectionTraversal(this, (Length.m)(startingDistance < double.MaxValue ? startingDistance : float.MaxValue), ref ray, transformation) { FindAll = true };
            Traverse(_rootIndex, traversal);
            hitFaces = traversal.HitFaces;
            return hitFaces.Count;
        }

        internal partial class RayIntersectionTraversal : TreeTraversal
        {
            /// <summary>
            /// Boxes and triangles are moved by this transformation into the ray's frame, and the
            /// ray itself is left unchanged.
            /// </summary>
            public MatrixFrame Transformation { get; }
            public Length.m Distance { get; protected set; }
            public int Nearest { get; protected set; }
            private Curves.Line _ray;
            public bool FindAll { get; set; }
            public List<int> HitFaces { get; }

            public ref Line Ray => ref _ray;

            /// <summary>
            /// A box is entered only if the ray meets it at a parameter below the current best. A
            /// miss yields double.MaxValue, which is never below the float.MaxValue start, so the
            /// box is pruned.
            /// </summary>
            public override bool ShouldDescend(AxisAlignedBox box)
            {
                return (Length.m)ClosestBoxIntersectionParameterOnRay(AxisAlignedBox.CreateBoundingBox(box, Transformation), in Ray) < Distance;
            }

            /// <summary>
            /// Only the first intersection of the ray with the triangle is used, and it counts only
            /// when it is a single point with a parameter in [0, Distance).
            /// </summary>
            public override void Evaluate(int faceIndex)
            {
                var meshScope = ThisTree.GetMeshFromFaceIndex(in faceIndex, out var remappedIndex);
                var intersectOne = meshScope.GetFaceTriangle(remappedIndex, Transformation).Intersect(Ray).FirstOrDefault();
                if (intersectOne?.GetResultOnB(Ray) is Intersection0DIn1D intersectToUse &&
                    (Length.m)intersectToUse.Parameter < Distance && intersectToUse.Parameter >= 0)
                {
                    // In nearest mode, the bound shrinks so that later faces and boxes must be
                    // closer. In FindAll mode, the bound stays fixed and every qualifying hit is
                    // kept.
                    if (!FindAll)
                    {
                        Distance = (Length.m)intersectToUse.Parameter;
                    }
                    Nearest = faceIndex; //note! this is not preserving multi-mesh
                    if (FindAll)
                    {
                        HitFaces.Add(faceIndex);
                    }
                }
            }

            /// <summary>
            /// Gives the ray parameter where the ray first meets the box. For a single point, that
            /// point's parameter is used. For an overlap segment, its start parameter is used.
            /// Otherwise the result is double.MaxValue.
            /// </summary>
            private static double ClosestBoxIntersectionParameterOnRay(AxisAlignedBox box, in Curves.Line ray)
            {
                var intersectOne = box.Intersect(ray).FirstOrDefault();
                if (intersectOne != null &&
                    intersectOne.GetResultOnB(ray) is Intersection0DIn1D intersectToUse)
                {
                    return intersectToUse.Parameter;
                }

                if (intersectOne != null &&
                    intersectOne.GetResultOnB(ray) is Overlap1D overlapToUse)
                {
                    var overlap = overlapToUse.Parameter as TrimmedCurve?;
                    if (!overlap.HasValue)
                        return double.MaxValue;

                    return overlap.Value.StartParameter;
                }
                return double.MaxValue;
            }
        }

        public virtual Length.m MinimumDistance(AABBTree otherTree, out int[] nearestPairOfTriangles, double maximumDistance = double.MaxValue, MatrixFrame relativeTransformation = null)
        { 
            // The traversal compares squared distances, so the bound is squared. An unbounded
            // request stays at double.MaxValue to avoid overflowing.
            Length.m square = (Length.m)(maximumDistance < double.MaxValue ? maximumDistance * maximumDistance : double.MaxValue);
            MinimumDistanceTraversal minimumTraversal = new MinimumDistanceTraversal(this, otherTree, relativeTransformation, square, null);
            Traverse(_rootIndex, otherTree._rootIndex, 0, minimumTraversal);
            // Both entries are global face indices, one in this tree and one in otherTree.
            nearestPairOfTriangles = new int[] { minimumTraversal.NearestOnThis, minimumTraversal.NearestOnOther };
            return minimumTraversal.Distance;
        }

        /// <summary>
        /// The walk stops as soon as it finds a triangle pair within minimumDistance. Boxes at or
        /// beyond maximumDistance squared are pruned. The result is true when the smallest distance
        /// found is at most minimumDistance.
        /// </summary>
        public virtual bool WithinDistance(AABBTree otherTree, Length.m minimumDistance, Length.m maximumDistance, MatrixFrame relativeTransformation = null)
        {
            Length.m minSquare = (Length.m)(minimumDistance.Value * minimumDistance.Value);
            Length.m maxSquare = (Length.m)(maximumDistance.Value * maximumDistance.Value);
            MinimumDistanceTraversal minimumTraversal = new MinimumDistanceTraversal(this, otherTree, relativeTransformation, (Length.m)double.MaxValue, maxSquare) { MinimumSquareDistance = minSquare };
            Traverse(_rootIndex, otherTree._rootIndex, 0, minimumTraversal);
            return minimumTraversal.Distance <= minimumDistance;
        }

        /// <summary>
        /// Checks whether this tree is within a certain distance of another tree. (Does not give the actual distance, but is faster than minimum distance)
        /// </summary>
        public virtual bool Distance(AABBTree otherTree, Length.m minimumDistance, MatrixFrame relativeTransformation = null)
        {
            // Squared so that it can be compared with SquareDistance. Once a pair at or inside
            // this bound is found, IsComplete ends the walk early.
            Length.m minSquare = (Length.m)(minimumDistance.Value * minimumDistance.Value);
            MinimumDistanceTraversal minimumTraversal = new MinimumDistanceTraversal(this, otherTree, relativeTransformation, (Length.m)double.MaxValue, null) { MinimumSquareDistance = minSquare };
            Traverse(_rootIndex, otherTree._rootIndex, 0, minimumTraversal);
            return minimumTraversal.Distance <= minimumDistance;
        }

        internal partial class MinimumDistanceTraversal : MultiTreeTraversal
        {
            /// <summary>
            /// Best squared distance found so far. It also serves as the pruning bound, so boxes
            /// farther than the current best are skipped.
            /// </summary>
            public Length.m SquareDistance { get; private set; }
            public Length.m Distance => (Length.m)Math.Sqrt(SquareDistance.Value);
            public int NearestOnThis { get; private set; }
            public int NearestOnOther { get; private set; }
            public Length.m MinimumSquareDistance { get; set; }
            public Length.m MaximumSquareDistance { get; set; }

            /// <summary>
            /// A box pair is entered only if its squared gap is below both the fixed maximum and
            /// the current best.
            /// </summary>
            public override bool ShouldDescend(AxisAlignedBox first, AxisAlignedBox second)
            {
                double boxDistanceSquared = first.DistanceSquared(second);
                return (Length.m)boxDistanceSquared < MaximumSquareDistance && (Length.m)boxDistanceSquared < SquareDistance;
            }

            /// <summary>
            /// Gets the indexed box through the cached, transformed GetBox, on this tree when
            /// otherIndex is false and on the other tree when it is true.
            /// </summary>
            public override bool ShouldDescend(int index, bool otherIndex, AxisAlignedBox second)
            {
                return ShouldDescend(GetBox(index, !otherIndex, true), second);
            }

            /// <summary>
            /// Only a strictly smaller distance replaces the best pair, so ties keep the pair found
            /// first.
            /// </summary>
            public override void Evaluate(int thisIndex, int otherIndex)
            {
                Triangle first = GetTriangle(thisIndex, true);
                Triangle second = GetTriangle(otherIndex, false);
                Length.m squareDistance = first.SquaredDistanceTo(in second, out var thisPoint, out var otherPoint, true);
                if (squareDistance >= SquareDistance)
                { return; }
                SquareDistance = squareDistance;
                NearestOnThis = thisIndex;
                NearestOnOther = otherIndex;
                // Reaching the minimum threshold ends the walk, since no closer answer is needed.
                IsComplete = SquareDistance <= MinimumSquareDistance;
            }
        }


        /// <summary>
        /// Finds the nearest point on the surface to the input point
        /// </summary>
        public virtual int NearestFace(in Vector3D point, out Length.m distance, out Vector3D closestPoint, bool skipClosestPointCalculation = true, double startingDistance = double.MaxValue, MatrixFrame transformation = null)
        {
            // The point is moved into the tree's frame once, instead of transforming every box and
            // triangle. closestPoint is therefore returned in the tree's own frame.
            Vector3D transformedPoint = transformation?.Inverse() is MatrixFrame inverse ? point.Transform(inverse) : point;
            // The traversal works with squared distances, so startingDistance is squared unless it
            // is left unbounded.
            FaceDistanceTraversal traversalOperator = new FaceDistanceTraversal(this, (Length.m)(startingDistance < double.MaxValue ? startingDistance * startingDistance : double.MaxValue), ref transformedPoint, skipClosestPointCalculation);
            Traverse(_rootIndex, traversalOperator);
            distance = traversalOperator.Distance;
            closestPoint = traversalOperator.ClosestPoint;
            return traversalOperator.Nearest;
        }

        /// <summary>
        /// Returns a vertex index inside whichever mesh owns the face, not a global face index.
        /// closestPoint is that vertex's position in the tree's frame.
        /// </summary>
        public virtual int NearestVertex(in Vector3D point, out Length.m distance, out Vector3D closestPoint, double startingDistance = double.MaxValue, MatrixFrame transformation = null)
        {
            Vector3D transformedPoint = transformation?.Inverse() is MatrixFrame inverse ? point.Transform(inverse) : point;
            VertexDistanceTraversal traversalOperator = new VertexDistanceTraversal(this, (Length.m)(startingDistance < double.MaxValue ? startingDistance * startingDistance : double.MaxValue), ref transformedPoint);
            Traverse(_rootIndex, traversalOperator);
            distance = traversalOperator.Distance;
            closestPoint = traversalOperator.ClosestPoint;
            return traversalOperator.Nearest;
        }

        internal abstract partial class PointDistanceTraversal : TreeTraversal
        {
            /// <summary>
            /// Current best squared distance. It both prunes boxes and decides whether a candidate
            /// wins.
            /// </summary>
            public Length.m SquareDistance { get; protected set; }
            public Length.m Distance => (Length.m)Math.Sqrt(SquareDistance.Value);
            public int Nearest { get; protected set; }
            public Length.m MinimumSquareDistance { get; set; }
            private Vector3D _point;
            public ref Vector3D Point => ref _point;
            public Vector3D ClosestPoint { get; protected set; }

            /// <summary>
            /// A box is entered only if the point is strictly closer to it than the best found so
            /// far.
            /// </summary>
            public override bool ShouldDescend(AxisAlignedBox box)
            {
                return (Length.m)box.DistanceSquared(Point) < SquareDistance;
            }
        }

        /// <summary>
        /// Tests the corner vertices of each leaf face. A vertex shared by several faces may be
        /// measured more than once, which does not change the result.
        /// </summary>
        internal class VertexDistanceTraversal : PointDistanceTraversal
        {
            public VertexDistanceTraversal(AABBTree tree, Length.m startingDistance, ref Vector3D point)
                : base(tree, startingDistance, ref point) { }

            public override void Evaluate(int faceIndex)
            {
                var mesh = ThisTree.GetMeshFromFaceIndex(in faceIndex, out var remappedIndex);
                var meshFace = mesh.Faces[remappedIndex];
                int[] faceIndices = meshFace.Indices;
                for (int i = 0; i < faceIndices.Length; i++)
                {
                    int bestIndex = faceIndices[i];
                    Vector3D vertex = mesh.Vertices[bestIndex];
                    double squareDistance = vertex.SquaredDistanceTo(in Point).Value;
                    // Strict comparison: a vertex at the same distance as the current best does
                    // not replace it.
                    if ((Length.m)squareDistance >= SquareDistance)
                    {
                        continue;
                    }
                    SquareDistance = (Length.m)squareDistance;
                    Nearest = bestIndex;
                    ClosestPoint = mesh.Vertices[bestIndex];
                    // Reaching the minimum threshold stops the whole walk, not just this face.
                    if (SquareDistance <= MinimumSquareDistance)
                    {
                        IsComplete = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Measures the point's distance to whole triangles. The skip flag is passed on to
        /// SquaredDistanceTo, and the point found there is stored as ClosestPoint.
        /// </summary>
        internal class FaceDistanceTraversal : PointDistanceTraversal
        {
            public FaceDistanceTraversal(AABBTree tree, Length.m startingDistance, ref Vector3D point, bool skipPointCalculation = true)
                : base(tree, startingDistance, ref point)
            {
                SkipClosestPointCalculation = skipPointCalculation;
            }

            public bool SkipClosestPointCalculation { get; }

            public override void Evaluate(int faceIndex)
            {
                Triangle triangle = ThisTree.GetMeshFromFaceIndex(in faceIndex, out var remappedIndex).GetFaceTriangle(remappedIndex, null);
                double squareDistance = triangle.SquaredDistanceTo(in Point, out Vector3D thisPoint, out Vector3D otherPoint, SkipClosestPointCalculation);
                if ((Length.m)squareDistance >= SquareDistance)
                { return; }
                SquareDistance = (Length.m)squareDistance;
                Nearest = faceIndex;
                ClosestPoint = thisPoint;
                IsComplete = SquareDistance <= MinimumSquareDistance;
            }
        }

        /// <summary>
        /// Calls the protected copy constructor, so the clone shares the meshes but owns its own
        /// boxes and index lists.
        /// </summary>
        public AABBTree Clone()
        {
            return new AABBTree(this);
        }

        /// <summary>
        /// Base for operators that walk two trees together. It holds both trees, the transform that
        /// moves OtherTree into ThisTree's frame and its inverse, and per-walk caches of
        /// transformed triangles and boxes.
        /// </summary>
        internal abstract class MultiTreeTraversal
        {
            public MultiTreeTraversal(AABBTree thisTree, AABBTree otherTree, MatrixFrame relativeTransformation)
            {
                ThisTree = thisTree;
                OtherTree = otherTree;
                RelativeTransformation = relativeTransformation;
                InverseRelativeTransformation = RelativeTransformation?.Inverse();
            }

            public AABBTree ThisTree { get; }
            public AABBTree OtherTree { get; }
            public MatrixFrame RelativeTransformation { get; }
            public MatrixFrame InverseRelativeTransformation { get; }

            public bool IsComplete { get; protected set; }
            
            public abstract bool ShouldDescend(AxisAlignedBox first, AxisAlignedBox second);
            public abstract bool ShouldDescend(int index, bool otherIndex, AxisAlignedBox second);
            public abstract void Evaluate(int thisIndex, int otherIndex);

            internal AxisAlignedBox GetOtherBox(int index, bool transform = true)
            {
                return OtherTree.GetBox(index, transform ? RelativeTransformation : null);
            }

            /// <summary>
            /// Each face is fetched and transformed only once per walk. Triangles of ThisTree stay
            /// untransformed, and triangles of OtherTree get RelativeTransformation.
            /// </summary>
            protected Triangle GetTriangle(int index, bool onThis)
            {
                var triangles = onThis ? ThisTreeTriangles : OtherTreeTriangles;
                if (triangles.TryGetValue(index, out var result))
                    return result;

                var tree = onThis ? ThisTree : OtherTree;
                result = tree.GetMeshFromFaceIndex(in index, out var remappedIndex).GetFaceTriangle(remappedIndex, onThis ? null : RelativeTransformation);
                triangles[index] = result;
                return result;
            }

            /// <summary>
            /// Untransformed boxes come straight from the tree and are never cached. Transformed
            /// boxes are cached per tree: ThisTree boxes use the inverse transform, and OtherTree
            /// boxes use RelativeTransformation.
            /// </summary>
            public AxisAlignedBox GetBox(int index, bool onThis, bool transform)
            {
                var boxes = onThis ? ThisTreeBoxes : OtherTreeBoxes;
                if (transform && boxes.TryGetValue(index, out var result))
                    return result;

                var tree = onThis ? ThisTree : OtherTree;
                result = tree.GetBox(index, transform ? onThis ? InverseRelativeTransformation : RelativeTransformation : null);
                if (transform)
                    boxes[index] = result;
                return result;
            }

            private readonly Dictionary<int, Triangle> ThisTreeTriangles = new Dictionary<int, Triangle>();
            private readonly Dictionary<int, Triangle> OtherTreeTriangles = new Dictionary<int, Triangle>();

            private readonly Dictionary<int, AxisAlignedBox> ThisTreeBoxes = new Dictionary<int, AxisAlignedBox>();
            private readonly Dictionary<int, AxisAlignedBox> OtherTreeBoxes = new Dictionary<int, AxisAlignedBox>();
        }

        /// <summary>
        /// Rebuilding an axis-aligned box around a transformed box can only make it larger or leave
        /// it the same, so pruning stays conservative.
        /// </summary>
        private AxisAlignedBox GetBox(int boxIndex, MatrixFrame transformation = null)
        {
            return transformation != null ? AxisAlignedBox.CreateBoundingBox(Boxes[boxIndex], transformation) : Boxes[boxIndex];
        }

        /// <summary>
        /// Finds the mesh holding the given face index and the index of that face within the mesh.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        internal Mesh GetMeshFromFaceIndex(in int index, out int remappedIndex)
        {
            // A single mesh needs no mapping, so the index is returned unchanged.
            if (Meshes.Count == 1)
            {
                remappedIndex = index;
                return Meshes[0];
            }

            // Finds the first mesh whose exclusive end is above the index. With ends {10, 15},
            // index 12 gives mesh 1 and local face 2, while index 15 or more falls through to the
            // exception.
            for (int i = 0; i < _meshFaceRootIndices.Length; i++)
            {
                if (index < _meshFaceRootIndices[i])
                {
                    remappedIndex = i == 0 ? index : index - _meshFaceRootIndices[i - 1];
                    return Meshes[i];
                }
            }
            throw new ArgumentOutOfRangeException("Multi-mesh face index out of range for this AABB tree");
        }

        /// <summary>
        /// Base for single-tree operators. Traverse calls ShouldDescend for each child box, calls
        /// Evaluate for each leaf face, and checks IsComplete after each call.
        /// </summary>
        internal abstract class TreeTraversal
        {
            public AABBTree ThisTree { get; protected set; }

            public bool IsComplete { get; protected set; }

            public abstract bool ShouldDescend(AxisAlignedBox box);

            public abstract void Evaluate(int faceIndex);
        }

        /// <summary>
        /// Temporary store used while building. Leaves and internal nodes each get their own set,
        /// and BuildTopDown then appends the node set after the leaf set.
        /// </summary>
        private class BoxSet
        {
            public List<int> BoxToIndex { get; } = new List<int>();

            public List<AxisAlignedBox> Boxes { get; } = new List<AxisAlignedBox>();

            public List<int> IndexList { get; } = new List<int>();
        }
    }
}
