/*
 * A mesh record: 19 metadata words, with the face count, vertex list, normal list and vertex group
 * indices copied out.
 */
using RENDALOR.Spatial;
using System.Collections.Generic;

namespace RENDALOR.Geometry.Import.CSB
{
    internal class MeshData
    {
        public int FaceCount { get; set; }
        public int VertexGroup { get; set; }
        public int VertexTable { get; set; }
        public int NormalTable { get; set; }
        public List<int> Metadata { get; } = new();
    }
}
