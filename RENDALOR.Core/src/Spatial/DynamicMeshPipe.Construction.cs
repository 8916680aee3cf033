namespace RENDALOR.Spatial
{
    using System.Collections.Generic;
    using System.Linq;
    using RENDALOR.Units.Length;

    public partial class DynamicMeshPipe
    {
        /// <summary>
        /// Builds the pipe along <paramref name="polyline"/>; further points can be added with Append. When
        /// <paramref name="originFrame"/> is given, the first ring is aligned from it.
        /// </summary>
        public DynamicMeshPipe(List<Vector3D> polyline, m radius, int edgeSegments, bool cap, bool circumscribe, Vector3D? scale, MatrixFrame originFrame)
        {
            Polyline = new List<Vector3D>();
            Radius = radius;
            EdgeSegments = edgeSegments;
            Cap = cap;
            Circumscribe = circumscribe;
            Scale = scale;
            OriginFrame = originFrame;
            // Each cap is a fan of faces around one centre vertex.
            CapVertexCount = cap ? 1 : 0;
            CapFaceCount = cap ? edgeSegments : 0;

            Append(polyline.ToArray());
        }

        private DynamicMeshPipe(DynamicMeshPipe clonee)
            : this(new List<Vector3D>(clonee.Polyline), clonee.Radius, clonee.EdgeSegments, clonee.Cap, clonee.Circumscribe, clonee.Scale, clonee.OriginFrame?.Clone())
        { }

        /// <summary>
        /// Adds one point: the first ring is laid once the second point gives a direction, each further point adds a
        /// ring joined to the previous one. When <paramref name="closeEnd"/> is set the end cap is added after it.
        /// </summary>
        private void Append(Vector3D point, ref List<Vector3D> vertices, ref List<MeshFace> faces, bool resumes, bool closeEnd)
        {
            Polyline.Add(point);
            var pointCount = Polyline.Count;

            if (pointCount < 2) return;

            var previous = Polyline[pointCount - 2];
            var direction = point - previous;

            if (pointCount == 2)
            {
                // The start cap vertex comes first, so the rings start at CapVertexCount.
                if (Cap) vertices.Add(previous);

                CurrentFrame = OriginFrame?.Clone() ?? new MatrixFrame(previous, direction);
                CurrentVector = direction;
                AppendRingAndFaces(previous, direction, ref vertices, ref faces, true, 1);
                // The first frame is kept as the origin; later rings move a copy of it.
                CurrentFrame = CurrentFrame.Clone();

                if (Cap)
                    for (var i = 0; i < EdgeSegments; i++)
                        faces.Add(new MeshFace(0, CapVertexCount + (i + 1) % EdgeSegments, CapVertexCount + i));
            }

            AppendRingAndFaces(point, direction, ref vertices, ref faces, false, pointCount);

            if (closeEnd && Cap)
            {
                var center = vertices.Count;
                var lastRing = EdgeSegments * (pointCount - 1) + CapVertexCount;
                vertices.Add(point);

                for (var i = 0; i < EdgeSegments; i++)
                    faces.Add(new MeshFace(center, lastRing + i, lastRing + (i + 1) % EdgeSegments));
            }
        }
    }
}
