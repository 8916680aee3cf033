using System.Collections.Generic;
using RENDALOR.Spatial.Curves;
using Length = RENDALOR.Units.Length;

namespace RENDALOR.Spatial
{
    public partial class AABBTree
    {
        /// <summary>
        /// True when <paramref name="point"/> (in world, the meshes being placed by <paramref name="transformation"/>)
        /// lies inside the closed meshes or on their surface: the point is behind the outward normal of the nearest
        /// face.
        /// </summary>
        public virtual bool Contains(Vector3D point, MatrixFrame transformation = null)
        {
            var face = NearestFace(in point, out var distance, out var closestPoint, false, double.MaxValue, transformation);

            if (face < 0) return false;
            if (distance.Value <= Length.Length.DefaultEpsilon) return true;

            var localPoint = transformation?.Inverse() is MatrixFrame inverse ? point.Transform(inverse) : point;
            var triangle = GetMeshFromFaceIndex(in face, out var remappedIndex).GetFaceTriangle(remappedIndex, null);

            return Vector3D.DotProduct(localPoint - closestPoint, triangle.Normal) < 0;
        }

        internal partial class RayIntersectionTraversal
        {
            /// <summary>
            /// Only hits nearer than <paramref name="startingDistance"/> (a parameter on the ray) count.
            /// </summary>
            public RayIntersectionTraversal(AABBTree tree, Length.m startingDistance, ref Line ray, MatrixFrame transformation)
            {
                ThisTree = tree;
                Distance = startingDistance;
                Nearest = -1;
                _ray = ray;
                Transformation = transformation;
                HitFaces = new List<int>();
            }
        }

        internal partial class MinimumDistanceTraversal
        {
            /// <summary>
            /// Searches face pairs nearer than <paramref name="maximumSquareDistance"/>; the search ends at the first pair
            /// within <paramref name="minimumSquareDistance"/> when it is given. Both are squared distances.
            /// </summary>
            public MinimumDistanceTraversal(AABBTree thisTree, AABBTree otherTree, MatrixFrame relativeTransformation,
                Length.m maximumSquareDistance, Length.m? minimumSquareDistance)
                : base(thisTree, otherTree, relativeTransformation)
            {
                MaximumSquareDistance = maximumSquareDistance;
                SquareDistance = maximumSquareDistance;
                MinimumSquareDistance = minimumSquareDistance ?? (Length.m)(-1d);
                NearestOnThis = -1;
                NearestOnOther = -1;
            }
        }

        internal abstract partial class PointDistanceTraversal
        {
            /// <summary>
            /// <paramref name="startingDistance"/> is the squared distance that candidates must beat.
            /// </summary>
            protected PointDistanceTraversal(AABBTree tree, Length.m startingDistance, ref Vector3D point)
            {
                ThisTree = tree;
                SquareDistance = startingDistance;
                MinimumSquareDistance = (Length.m)(-1d);
                Nearest = -1;
                _point = point;
                ClosestPoint = Vector3D.Invalid;
            }
        }
    }
}
