/*
 * A named geometry state: 39 metadata ints, where word 13 is the material index, plus a frame
 * built from 16 floats.
 */
using RENDALOR.Spatial;
using System.Collections.Generic;

namespace RENDALOR.Geometry.Import.CSB
{
    internal class GeoState
    {
        public string Name { get; set; } = string.Empty;
        public List<int> Metadata { get; } = new();
        public MatrixFrame Frame { get; set; } = MatrixFrame.Identity;
    }
}
