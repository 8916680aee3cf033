/*
 * An index list read in triangle triples, with its vertex list number and five header ints.
 */
using System.Collections.Generic;

namespace RENDALOR.Geometry.Import.CSB
{
    internal class VertexGroup
    {
        public int VertexTable { get; set; }
        public List<int> Indices { get; } = new();
        public List<int> Metadata { get; } = new();
    }
}
