/*
 * Turns a joint spline into a host curve by sampling its frames and interpolating a degree-3 curve
 * through their positions. The reverse direction is closed and throws.
 */
using System;
using System.Linq;

using RENDALOR.Numerics;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using Rhino.Geometry;
    using Motion.Geometry;
    using RENDALOR.Runtime.Converters;
    
    public class JointSplineConverter : Converter<IJointSpline, Curve>
    {


    #region Methods
        /// <summary>
        /// A host curve holds no joint values, so only the way out of the toolkit is open.
        /// </summary>
        public override bool CanConvertTo => false;

        public override IJointSpline ToRENDALOR(Curve curve) => throw new NotSupportedException();

        public override Curve FromRENDALOR(IJointSpline spline)
        {
            QuaternionFrame[] frames = spline.Sample();

            if (frames is null) { return null; }
            // Interpolation needs at least two points, so a null sample, or one with fewer than
            // two frames, returns null instead of a curve.
            if (frames.Length <= 1) { return null; }
            
            Curve result = Curve.CreateInterpolatedCurve(frames.Select(f => Converter<Vector3D, Point3d>.From(f.Position)), 3);
            // Resetting the domain makes parameter 0 the first sampled position and 1 the last,
            // whatever the sample count.
            result.Domain = new Rhino.Geometry.Interval(0, 1);

            return result;
        }
    #endregion

    }
}
