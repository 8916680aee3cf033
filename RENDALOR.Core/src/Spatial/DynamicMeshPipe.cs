/*
 * Builds a tube mesh around a polyline and grows it point by point. Append rebuilds the vertex and
 * face lists from the previous Output. AppendRingAndFaces adds one ring of EdgeSegments vertices
 * per point and stitches it to the previous ring. CurrentFrame and CurrentVector carry the
 * orientation from point to point.
 */
namespace RENDALOR.Spatial
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using RENDALOR.Display;
    using RENDALOR.Units;
    using RENDALOR.Units.Length;

    public partial class DynamicMeshPipe : ICloneable<DynamicMeshPipe>
    {
        public DynamicMeshPipe(List<Vector3D> polyline, m radius, int edgeSegments, bool cap, bool circumscribe, Vector3D? scale = default)
            : this(polyline, radius, edgeSegments, cap, circumscribe, scale, null)
        { }

        public Mesh Append(params Vector3D[] points)
        {
            var vertices = (Output == null) ? new List<Vector3D>() : Output.Vertices.Vertices.ToList();
            var faces = (Output == null) ? new List<MeshFace>() : Output.Faces.Faces.ToList();

            // Example: 3 existing and 2 new points with 8 edge segments reserve 40 ring vertices
            // and 80 faces, plus room for two cap blocks.
            var originalPointCount = Polyline.Count;
            var finalPointCount = originalPointCount + points.Length;

            vertices.Capacity = finalPointCount * EdgeSegments + (CapVertexCount * 2);
            faces.Capacity = finalPointCount * EdgeSegments * 2 + (CapFaceCount * 2);

            var firstCallToAppend = originalPointCount >= 2;

            var capVertexCount = CapVertexCount;
            var capFaceCount = CapFaceCount;
            // With more than one earlier point, the trailing cap vertices and faces are removed so
            // new rings can follow the last one.
            if (originalPointCount > 1)
            {
                vertices.RemoveRange(vertices.Count - capVertexCount, capVertexCount);
                faces.RemoveRange(faces.Count - capFaceCount, capFaceCount);
            }
            for (var index = 0; index < points.Length; index++)
            {
                // The first flag is set only for the first point when firstCallToAppend holds; the
                // last flag is set only for the final point.
                Append(points[index], ref vertices, ref faces, firstCallToAppend && index == 0, index == points.Length - 1);
            }
            return this.Output = new Mesh(vertices.ToArray(), faces.ToArray());
        }

        private void AppendRingAndFaces(Vector3D point, Vector3D newVector, ref List<Vector3D> vertices, ref List<MeshFace> faces, bool isFirst, int pointCount)
        {
            this.CurrentFrame.Position = point;
            // A joint ring is oriented along the mean of the incoming and outgoing directions.
            var averageVector = Vector3D.Average(newVector, this.CurrentVector);
            if (this.OriginFrame is not null)
            {
                var tempFrame = MatrixFrame.AlignAxis(this.CurrentFrame, Axis.Z, false, averageVector, false);
                this.CurrentFrame = MatrixFrame.AlignAxis(tempFrame, Axis.X, false, Vector3D.ZAxis, true);
                this.CurrentFrame = MatrixFrame.AlignAxis(this.CurrentFrame, Axis.Z, false, averageVector, false);
                this.CurrentVector = newVector;
            }
            else
            {
                // The first ring is not realigned; its frame becomes OriginFrame.
                this.OriginFrame = this.CurrentFrame;
            }
            vertices.AddRange(Mesh.GetRingVertices(this.CurrentFrame, this.Radius, this.EdgeSegments, this.Circumscribe, this.Scale));
            if (!isFirst)
            {
                // Ring indices are offset by the cap vertices: with 8 segments, 1 cap vertex and
                // pointCount 3, the joined rings start at 9 and 17.
                faces.AddRange(Mesh.GetRingConnectingFaces(this.EdgeSegments, this.EdgeSegments * (pointCount - 2) + this.CapVertexCount, this.EdgeSegments * (pointCount - 1) + this.CapVertexCount));
            }
        }


        public Mesh Output { get; private set; }

        public List<Vector3D> Polyline { get; }

        public m Radius { get; }

        public int EdgeSegments { get; }

        public bool Cap { get; }

        public bool Circumscribe { get; }

        public Vector3D? Scale { get; }

        private MatrixFrame CurrentFrame { get; set; }

        public MatrixFrame OriginFrame { get; set; }

        private Vector3D CurrentVector { get; set; }

        private int CapFaceCount { get; set; }

        private int CapVertexCount { get; set; }

        public DynamicMeshPipe Clone()
            => new DynamicMeshPipe(this);
    }
}
