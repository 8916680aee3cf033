using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using RENDALOR.Runtime.Converters;
    using JetBrains.Annotations;
    using RENDALOR.Spatial.Curves;

    /// <summary>
    /// Blends have no direct host equivalent, so they are approximated by an interpolated degree-3
    /// curve.
    /// </summary>
    public class BlendConverter : Converter<Blend, Curve>
    {
        /// <summary>
        /// The approximation can't be told apart from any other curve, so only the way out of the
        /// toolkit is open.
        /// </summary>
        public override bool CanConvertTo => false;

        public override Blend ToRENDALOR(Curve curve) => throw new NotSupportedException();

        public override Curve FromRENDALOR([NotNull] Blend blend)
        {
            var list = new List<Point3d>();
            const int divisions = 8;
            // With 8 divisions the samples fall at 0, 0.125 … 0.875, and the end is added
            // separately, giving 9 points.
            double t = 1.0/divisions;
            for (int i = 0; i < divisions; i++)
                list.Add(Converter<RENDALOR.Spatial.Vector3D, Point3d>.From(blend.PositionAt(i*t)));
            list.Add(Converter<RENDALOR.Spatial.Vector3D, Point3d>.From(blend.PositionAtEnd));
            return Curve.CreateInterpolatedCurve(list, 3);
        }
    }
}
