/*
 * A body with a location frame and three read-only mesh lists, volumetric, low and high
 * resolution; Relocate's relative flag defaults to false.
 */
using System.Collections.Generic;
using RENDALOR;
using RENDALOR.Spatial;


namespace RENDALOR.Spatial
{
    public interface IBody
    {
        MatrixFrame Location { get; }
        IReadOnlyList<Mesh> Volumetric { get; }
        IReadOnlyList<Mesh> LowResolution { get; }
        IReadOnlyList<Mesh> HighResolution { get; }
        void Relocate(MatrixFrame transformation, bool relative = false);
    }
}
