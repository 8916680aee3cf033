using System.Linq;

namespace RENDALOR.Spatial
{
    public partial class Triangle
    {
        public Triangle(Vector3D a, Vector3D b, Vector3D c)
        {
            Vertices = new[] { a, b, c };
            _xDirection = b - a;
            _secondAxisDirection = c - a;
            // A negative area marks it as not yet computed (see Area).
            _area = -1;
            IsValid = a.IsValid && b.IsValid && c.IsValid;
        }

        /// <summary>
        /// The point with barycentric coordinates (a, b, c), the weights of the three vertices.
        /// </summary>
        public Vector3D PointAt(double a, double b, double c) => Vertices[0] * a + Vertices[1] * b + Vertices[2] * c;

        /// <summary>
        /// Barycentric coordinates (weights of the three vertices) of a point, taken in the triangle's plane.
        /// A degenerate triangle gives NaN.
        /// </summary>
        public Vector3D GetBarycentricCoordinates(in Vector3D point)
        {
            var v0 = _xDirection;
            var v1 = _secondAxisDirection;
            var v2 = point - Vertices[0];

            _a00 = Vector3D.DotProduct(v0, v0);
            _a01 = Vector3D.DotProduct(v0, v1);
            _a11 = Vector3D.DotProduct(v1, v1);
            _det = _a00 * _a11 - _a01 * _a01;

            var d20 = Vector3D.DotProduct(v2, v0);
            var d21 = Vector3D.DotProduct(v2, v1);
            var v = (_a11 * d20 - _a01 * d21) / _det;
            var w = (_a00 * d21 - _a01 * d20) / _det;

            return new Vector3D(1 - v - w, v, w);
        }

        /// <summary>
        /// Squared distance from a point to the triangle (face, edges and corners), with the closest point and its
        /// barycentric coordinates.
        /// </summary>
        public double SquaredDistanceTo(in Vector3D point, out Vector3D closestPoint, out Vector3D barycentricCoordinates, bool skipPointCalculation = true)
        {
            // Closest point on a triangle by Voronoi regions of its vertices, edges and face.
            Vector3D a = Vertices[0], b = Vertices[1], c = Vertices[2];
            var ab = b - a;
            var ac = c - a;
            var ap = point - a;
            var d1 = Vector3D.DotProduct(ab, ap);
            var d2 = Vector3D.DotProduct(ac, ap);

            if (d1 <= 0 && d2 <= 0)
                barycentricCoordinates = new Vector3D(1, 0, 0);
            else
            {
                var bp = point - b;
                var d3 = Vector3D.DotProduct(ab, bp);
                var d4 = Vector3D.DotProduct(ac, bp);
                var cp = point - c;
                var d5 = Vector3D.DotProduct(ab, cp);
                var d6 = Vector3D.DotProduct(ac, cp);
                var vc = d1 * d4 - d3 * d2;
                var vb = d5 * d2 - d1 * d6;
                var va = d3 * d6 - d5 * d4;

                if (d3 >= 0 && d4 <= d3)
                    barycentricCoordinates = new Vector3D(0, 1, 0);
                else if (vc <= 0 && d1 >= 0 && d3 <= 0)
                {
                    var v = d1 / (d1 - d3);
                    barycentricCoordinates = new Vector3D(1 - v, v, 0);
                }
                else if (d6 >= 0 && d5 <= d6)
                    barycentricCoordinates = new Vector3D(0, 0, 1);
                else if (vb <= 0 && d2 >= 0 && d6 <= 0)
                {
                    var w = d2 / (d2 - d6);
                    barycentricCoordinates = new Vector3D(1 - w, 0, w);
                }
                else if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0)
                {
                    var w = (d4 - d3) / (d4 - d3 + (d5 - d6));
                    barycentricCoordinates = new Vector3D(0, 1 - w, w);
                }
                else
                {
                    var denominator = 1 / (va + vb + vc);
                    var v = vb * denominator;
                    var w = vc * denominator;
                    barycentricCoordinates = new Vector3D(1 - v - w, v, w);
                }
            }

            closestPoint = PointAt(barycentricCoordinates);

            return closestPoint.SquaredDistanceTo(point).Value;
        }

        /// <summary>
        /// True when the two triangles meet.
        /// </summary>
        public bool Intersects(in Triangle other) => Intersect(other).Any(intersection => intersection != null);

        /// <summary>
        /// Surfaces cannot be reparametrized on a triangle.
        /// </summary>
        ISpatialObject2D ISpatialObject2D.Reparametrize(ISpatialObject2D other) => null;
    }
}
