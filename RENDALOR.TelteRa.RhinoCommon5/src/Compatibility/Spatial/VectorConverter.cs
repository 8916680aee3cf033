/*
 * Copies vector components between RhinoCommon and the toolkit unchanged in both directions, with
 * no Converter<m, double> step; ScaledVectorConverter covers the same types with that
 * per-component conversion.
 */
using System;

using RENDALOR.Spatial;
using RENDALOR.Units.Angle;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using Rhino.Geometry;
    using RENDALOR.Runtime.Converters;

    public class VectorConverter : Converter<Vector3D, Rhino.Geometry.Vector3d>
    {


    #region Methods
        public override Vector3D ToRENDALOR(Vector3d vector)
        {
            return new Vector3D(
                x: vector.X, 
                y: vector.Y, 
                z: vector.Z);
        }

        public override Vector3d FromRENDALOR(Vector3D vector)
        {
            return new Vector3d(
                x: vector.X, 
                y: vector.Y, 
                z: vector.Z);
        }
    #endregion

    }
}
