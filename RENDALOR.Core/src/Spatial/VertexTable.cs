using System;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Linq;

using RENDALOR.Runtime;

namespace RENDALOR.Spatial
{
    /// <summary>
    /// A collection of <see cref="Vector3D"/> vertices representing all the vertices or points of a piece of
    /// geometry (a plane, surface, polygon, line, volume, polyline, partition, etc.). It is meant
    /// to be streamlined and quick to read for transformation in a variety of contexts.
    /// </summary>
    [DataContract]
    public class VertexTable : ITransformable, IHAL_Transformable<Vector3D[], MatrixFrame, Vector3D, RotationMatrix>
    {
        #region ConfigurationFlags
        /// <summary>
        /// The minimum number of vertices for running a parallel transformation.
        /// </summary>
        [JsonIgnore]
        private const int _minVerticesToParallelizeTransformation = 1000;
        #endregion

        #region StructuralProperties
        /// <summary>
        /// An internal representation of this <see cref="VertexTable"/>'s
        /// vertices as an array of type double.
        /// These vertices take on a sequential x, y, z structure (i.e. 0, 1, 2 is v1, etc.).
        /// </summary>
        private double[] _joinedVertices;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new <see cref="VertexTable"/> from serialised joined vertices.
        /// </summary>
        /// <param name="joinedVertices">Joined vertices</param>
        [JsonConstructor]
        protected VertexTable(double[] joinedVertices)
        {
            // Validate parameter.
            if ((joinedVertices == null) || (joinedVertices.Length < 1))
            {
                // A null or empty list is rejected here, so Split below never gets to return null.
                throw new ArgumentException("joinedVertices cannot be null or empty.");
            }

            // Set joined vertices.
            _joinedVertices = joinedVertices;

            // Split joined vertices.
            if (joinedVertices != null)
            {
                // Only whole triples become vertices, so trailing values are dropped. For example,
                // 7 doubles give 2 vertices and the seventh value is ignored. The given array is
                // also kept as the cached joined form.
                Vertices = Split(_joinedVertices);
            }
        }

        /// <summary>
        /// Creates a new <see cref="VertexTable"/> from an array of vertices.
        /// </summary>
        /// <param name="vertices">Vertices</param>
        public VertexTable(Vector3D[] vertices)
        {
            // Validate parameters.
            if ((vertices == null) || (vertices.Length < 1))
            {
                // The array is stored as given, not copied, so callers that keep a reference see
                // every in-place transform. The joined form stays unset until JoinedVertices first
                // asks for it.
                throw new ArgumentException("vertices cannot be null or empty.");
            }

            // Set vertices.
            Vertices = vertices;
        }
        #endregion

        #region StructuralConsumers
        /// <summary>
        /// Gets flag that indicates whether to run vertex enumeration calls in parallel.
        /// </summary>
        private bool ShouldParalleliseVertexEnumeration
        {
            // This is evaluated on each call, so it follows the current length of Vertices.
            get
            {
                // At the threshold of 1000 the work runs in parallel; 999 vertices still run
                // sequentially. Below that point the cost of partitioning outweighs the work.
                return Vertices.Length >= _minVerticesToParallelizeTransformation;
            }
        }
        #endregion

        #region VertexAccess
        /// <summary>
        /// Array of this <see cref="VertexTable"/>'s vertices.
        /// </summary>
        public Vector3D[] Vertices { get; }

        /// <summary>
        /// Gets this VertexTable's joined vertices format (with v1, then v2, and so forth as
        /// sequential x, y, z collection of double values).
        /// </summary>
        [DataMember]
        private double[] JoinedVertices => Vertices != null ?
            _joinedVertices = Join(Vertices) : null;

        /// <summary>
        /// Gets or sets vertex at <paramref name="index"/>.
        /// </summary>
        /// <param name="index">Vertex index</param>
        public Vector3D this[int index]
        {
            // Reads from the same array that Vertices returns, so an out-of-range index throws
            // IndexOutOfRangeException.
            get => Vertices[index];
            // Writes straight into the shared array. The joined form cached for serialisation is
            // not rebuilt by this.
            set => Vertices[index] = value;
        }
        #endregion

        #region ArrayUtilities
        /// <summary>
        /// Splits given array of joined vertices into a <see cref="Vector3D"/> array.
        /// </summary>
        /// <param name="joinedVertices">Joined vertices</param>
        /// <returns>The joined vertices as a <see cref="Vector3D"/> array.</returns>
        private static Vector3D[] Split(double[] joinedVertices)
        {
            // If joined points are null or empty
            if ((joinedVertices == null) || (joinedVertices.Length < 1))
            {
                // Return nothing.
                return null;
            }

            // Validate number of vertices.
            int nVertices = joinedVertices.Length;
            // Integer division keeps only complete x, y, z triples. For example, 9 values give 3
            // vertices and 10 values also give 3.
            int nPointsFinal = nVertices / 3;

            // Create empty final array of points.
            var vertices = new Vector3D[nPointsFinal];

            // For each vertex...
            Parallel.For(0, nPointsFinal, DefaultSettings.Current?.ParallelOptions ?? new ParallelOptions(), nVertex =>
            {
                // Piece together vector 3d from joined coordinates.
                int convNumber = nVertex * 3;
                // Each iteration writes only its own slot. Vertex n reads values 3n, 3n+1 and
                // 3n+2, so parallel iterations never touch the same index and no locking is
                // needed.
                vertices[nVertex] = new Vector3D(
                    joinedVertices[convNumber],
                    joinedVertices[convNumber + 1],
                    joinedVertices[convNumber + 2]);
            });

            // Return.
            return vertices;
        }

        /// <summary>
        /// Gets this VertexTable's joined vertices format (with v1, then v2, and so forth as
        /// sequential x, y, z collection of double values).
        /// </summary>
        /// <param name="vertices">Vertices</param>
        /// <returns>Joined vertices</returns>
        private static double[] Join(Vector3D[] vertices)
        {
            // If nothing to parse, return nothing.
            if ((vertices == null) || (vertices.Length < 1))
            {
                // Callers get null rather than an empty array for an empty table. The
                // JoinedVertices getter passes that null through.
                return null;
            }

            // Create a new array.
            var joinedVertices = new double[vertices.Length * 3];

            // Parallel assignment.
            Parallel.For(0, vertices.Length, DefaultSettings.Current?.ParallelOptions ?? new ParallelOptions(), nVertex =>
            {
                // Assign vertex contents accordingly.
                Vector3D vertex = vertices[nVertex];

                // Calculate recipient coordinates.
                int convertedNumber = (nVertex * 3);

                // Assign joined vertices respectively
                joinedVertices[convertedNumber] = vertex.X;
                // Vertex n fills slots 3n to 3n+2. For example, vertex 2 writes indices 6, 7 and
                // 8, which keeps the layout that Split reads back.
                joinedVertices[convertedNumber + 1] = vertex.Y;
                // The slots never overlap across iterations, so the parallel writes need no
                // synchronisation.
                joinedVertices[convertedNumber + 2] = vertex.Z;
            });

            // Return.
            return joinedVertices;
        }
        #endregion

        #region GeometricTransformationManipulation
        /// <summary>
        /// Relocates this <see cref="VertexTable"/> and its contents from the specified <see cref="MatrixFrame"/> to target
        /// <see cref="MatrixFrame"/>.
        /// </summary>
        /// <param name="reference">Original reference matrix frame</param>
        /// <param name="target">Target matrix frame</param>
        public void RelocateSelf(MatrixFrame reference, MatrixFrame target)
        {
            // Translate from reference frame to global origin, then to target frame.
            MatrixFrame vectorMatrix = target.Multiply(reference.Inverse());
            // Order matters, because matrix products do not commute. The inverse of reference
            // first maps points into global coordinates, then target maps them into the target
            // frame. Swapping the operands gives a different transform.
            TransformSelf(vectorMatrix);
        }

        /// <summary>
        /// Rotates all <see cref="VertexTable"/> points to the specified rotation via <see cref="RotationMatrix"/>.
        /// </summary>
        /// <param name="rotation">Rotation matrix.</param>
        public void RotateSelf(RotationMatrix rotation)
        {
            // Execute transformation lambda on vertices.
            TransformVertices(Vertices, v => v.Rotate(rotation));
        }

        /// <summary>
        /// Rotates all <see cref="VertexTable"/> points according to the specified reference <see cref="MatrixFrame"/>
        /// frame by the specified <see cref="RENDALOR.Units.Angle.rad" />.
        /// </summary>
        /// <param name="frame">Reference <see cref="MatrixFrame"/>.</param>
        /// <param name="angle">Angle to rotate by.</param>
        public void RotateSelf(MatrixFrame frame, RENDALOR.Units.Angle.rad angle)
        {
            // Rotate vertices.
            TransformVertices(Vertices, v => v.Rotate(frame, angle));
        }

        /// <summary>
        /// Translates all <see cref="VertexTable"/> contents by the given <see cref="Vector3D"/>.
        /// </summary>
        /// <param name="vector">Vector by which to translate vertices.</param>
        public void TranslateSelf(Vector3D vector)
        {
            // Apply transformation.
            TransformVertices(Vertices, v => v.Translate(vector));
        }

        /// <summary>
        /// Translates all <see cref="VertexTable"/> contents by the given <see cref="RENDALOR.Units.Length.m" /> along
        /// the <see cref="MatrixFrame"/>'s axis.
        /// </summary>
        /// <param name="frame">Reference <see cref="MatrixFrame"/>.</param>
        /// <param name="distance">Distance to translate the vertices by.</param>
        public void TranslateSelf(MatrixFrame frame, RENDALOR.Units.Length.m distance)
        {
            // Transform vertices.
            TransformVertices(Vertices, v => v.Translate(frame, distance));
        }

        /// <summary>
        /// Transforms all <see cref="VertexTable"/> contents according to the given transformation
        /// <see cref="MatrixFrame"/> in "inner" (i.e. with respect to) coordinates.
        /// </summary>
        /// <param name="transformation">Transformation matrix.</param>
        public void TransformSelf(MatrixFrame transformation)
        {
            // Apply transformation.
            TransformVertices(Vertices, v => transformation.Multiply(v));
        }

        /// <summary>
        /// Scales the vertices in this transformable by a given factor.
        /// </summary>
        /// <param name="scalingFactor">Scaling factor (e.g. 1.0 means no change; 1.5 is one and half
        /// the size; 0.5 is half the size).</param>
        public void ScaleSelf(double scalingFactor)
        {
            // For each vertex.
            TransformVertices(Vertices, v => v.Multiply(scalingFactor));
        }

        /// <summary>
        /// Relocates underlying vertices, then returns the transformed arra.
        /// </summary>
        /// <param name="reference">Target reference frame.</param>
        /// <param name="target">Transformed reference frame.</param>
        /// <returns>Relocated vertices.</returns>
        public Vector3D[] Relocate(MatrixFrame reference, MatrixFrame target)
        {
            // Translate from reference frame to global origin, then to target frame.
            MatrixFrame vectorMatrix = target.Multiply(reference.Inverse());
            // Results go into a fresh array, so Vertices itself is left unchanged. The "Self"
            // variants instead pass Vertices and overwrite it in place.
            return TransformVertices(new Vector3D[Vertices.Length], v => vectorMatrix.Multiply(v));
        }

        /// <summary>
        /// Rotates underlying vertices, then returns the transformed arra.
        /// </summary>
        /// <param name="rotation">Rotation matrix.</param>
        /// <returns>Rotated vertices.</returns>
        public Vector3D[] Rotate(RotationMatrix rotation)
        {
            // Apply transformation.
            return TransformVertices(new Vector3D[Vertices.Length], v => v.Rotate(rotation));
        }

        /// <summary>
        /// Rotates underlying vertices, then returns the transformed arra.
        /// </summary>
        /// <param name="frame">Reference MatrixFrame.</param>
        /// <param name="angle">Angle by which to rotate.</param>
        /// <returns>Rotated vertices.</returns>
        public Vector3D[] Rotate(MatrixFrame frame, RENDALOR.Units.Angle.rad angle)
        {
            // Rotate vertices.
            return TransformVertices(new Vector3D[Vertices.Length], v => v.Rotate(frame, angle));
        }

        /// <summary>
        /// Translates underlying vertices, then returns the transformed arra.
        /// </summary>
        /// <param name="vector">Translation vector.</param>
        /// <returns>Translated vertices.</returns>
        public Vector3D[] Translate(Vector3D vector)
        {
            // Apply transformation.
            return TransformVertices(new Vector3D[Vertices.Length], v => v.Translate(vector));
        }

        /// <summary>
        /// Translates underlying vertices, then returns the transformed arra.
        /// </summary>
        /// <param name="frame">Target frame.</param>
        /// <param name="distance">Distance by which to translate.</param>
        /// <returns>Translated vertices.</returns>
        public Vector3D[] Translate(MatrixFrame frame, RENDALOR.Units.Length.m distance)
        {
            // Transform vertices.
            return TransformVertices(new Vector3D[Vertices.Length], v => v.Translate(frame, distance));
        }

        /// <summary>
        /// Transforms underlying vertices, then returns the transformed arra.
        /// </summary>
        /// <param name="transformation">Transformation frame.</param>
        /// <returns>Transformed vertices.</returns>
        public Vector3D[] Transform(MatrixFrame transformation)
        {
            // Apply transformation.
            return TransformVertices(new Vector3D[Vertices.Length], v => transformation.Multiply(v));
        }
        #endregion

        #region VertexUtilities
        /// <summary>
        /// Transforms underlying vertices.
        /// </summary>
        /// <param name="vertices">Vertices</param>
        /// <param name="transform">Transformation</param>
        /// <returns>Transformed vertices</returns>
        private Vector3D[] TransformVertices(Vector3D[] vertices, Func<Vector3D, Vector3D> transform)
        {
            // If this should be run in parallel.
            if (ShouldParalleliseVertexEnumeration)
            {
                // Apply rotations in parallel.
                Parallel.ForEach(GetVertexPartitioner(), (vertex, state, nVertex) =>
                {
                    // Apply transformation in vectors and reassign to respective index in array.
                    vertices[nVertex] = transform(vertex);
                });
            }

            // Otherwise...
            else
            {
                // Apply translation...
                for (int nVertex = 0; nVertex < Vertices.Length; nVertex++)
                {
                    // Apply transformation in vectors and reassign to respective index in array.
                    vertices[nVertex] = transform(Vertices[nVertex]);
                }
            }

            // Return.
            return vertices;
        }

        /// <summary>
        /// Gets vertex partitioning logic for processing.
        /// </summary>
        /// <returns>Vertex partitioning logic</returns>
        private OrderablePartitioner<Vector3D> GetVertexPartitioner()
        {
            // The true flag asks for load balancing, so workers take small chunks as they finish.
            // The index passed to each body is the element's position in Vertices, which lets
            // TransformVertices write each result to the matching slot of the output array
            // whatever order the chunks run in.
            return Partitioner.Create(Vertices, true);
        }
        #endregion
    }
}
