/*
 * Converts vectors between RhinoCommon and the toolkit with the same per-coordinate Converter<m,
 * double> treatment as PointConverter. VectorConverter, by contrast, copies the components
 * unchanged for the same pair of types.
 */
using System;

using RENDALOR.Spatial;
using RENDALOR.Units.Length;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using Rhino.Geometry;
    using RENDALOR.Runtime.Converters;

    public class ScaledVectorConverter : Converter<Vector3D, Rhino.Geometry.Vector3d>
    {


    #region Methods
        public override Vector3D ToRENDALOR(Vector3d vector)
        {
            return new Vector3D(
                x: Converter<m, double>.To(vector.X), 
                y: Converter<m, double>.To(vector.Y), 
                z: Converter<m, double>.To(vector.Z));
        }

        public override Vector3d FromRENDALOR(Vector3D vector)
        {
            // Each component is cast to m before From, matching how PointConverter writes
            // positions back.
            return new Vector3d(
                x: Converter<m, double>.From((m)vector.X), 
                y: Converter<m, double>.From((m)vector.Y), 
                z: Converter<m, double>.From((m)vector.Z));
        }
    #endregion

    }
}
