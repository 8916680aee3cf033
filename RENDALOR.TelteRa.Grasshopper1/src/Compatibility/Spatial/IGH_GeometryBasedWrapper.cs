/*
 * Geometric goo contract for wrappers over geometry-based objects. It exposes the IGeometryBased
 * value, a loader for its based geometry that reports success as a bool, and a method that appends
 * data to a structure.
 */
using RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects;
using RENDALOR.Spatial;
using GH_IO.Serialization;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    public interface IGH_GeometryBasedWrapper : IGH_Goo, IGH_GeometricGoo
    {
        #region Properties
        IGeometryBased GeometryBasedValue { get; }
        #endregion
        #region Methods
        bool LoadBasedGeometry();
        void AppendToStructure(object data);
        #endregion

    }
}
