/*
 * A list of 3D vectors with five metadata ints, the last of which is the vector count.
 */
using RENDALOR.Spatial;
using System.Collections.Generic;

namespace RENDALOR.Geometry.Import.CSB
{
    internal class VectorList
    {
        public List<Vector3D> Vectors { get; } = new();
        public List<int> Metadata { get; } = new();
    }
}
