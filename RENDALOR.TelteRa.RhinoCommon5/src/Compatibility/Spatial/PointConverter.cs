/*
 * Converts points between RhinoCommon and the toolkit by passing each coordinate through
 * Converter<m, double>: To on the way in, and From after a cast to m on the way out.
 */
using System;

using RENDALOR.Spatial;
using RENDALOR.Units.Length;

using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using RENDALOR.Runtime.Converters;
    public class PointConverter : Converter<Vector3D, Rhino.Geometry.Point3d>
    {


    #region Methods
        /// <summary>
        /// ScaledVectorConverter gives vectors this same per-coordinate treatment, while
        /// VectorConverter copies them unchanged.
        /// </summary>
        public override Vector3D ToRENDALOR(Point3d point)
        {
            return new Vector3D(
                x: Converter<m, double>.To(point.X), 
                y: Converter<m, double>.To(point.Y), 
                z: Converter<m, double>.To(point.Z));
        }

        public override Point3d FromRENDALOR(Vector3D point)
        {
            return new Point3d(
                x: Converter<m, double>.From((m)point.X), 
                y: Converter<m, double>.From((m)point.Y), 
                z: Converter<m, double>.From((m)point.Z));
        }
    #endregion

    }
}
