/*
 * Converts between Rhino planes and toolkit MatrixFrames. An invalid plane becomes null and a null
 * frame becomes Plane.Unset, so invalid values pass both ways without throwing. Inbound, all three
 * axes are copied. Outbound, only the X and Y rotation vectors are passed, and Rhino's Plane
 * constructor derives the Z axis from them.
 */
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using RENDALOR.Runtime.Converters;
    using JetBrains.Annotations;
    using RENDALOR.Spatial;

    public class FrameConverter : Converter<MatrixFrame, Plane>
    {
        public override MatrixFrame ToRENDALOR(
            [NotNull] Plane frame
        )
        {
            if (!frame.IsValid) return null;
            return new MatrixFrame(
                Converter<Vector3D, Point3d>.To(frame.Origin),
                Converter<Vector3D, Vector3d>.To(frame.XAxis),
                Converter<Vector3D, Vector3d>.To(frame.YAxis),
                Converter<Vector3D, Vector3d>.To(frame.ZAxis),
                false
            );
        }

        public override Plane FromRENDALOR(
            [NotNull] MatrixFrame frame
        )
        {
            if (frame == null) return Plane.Unset;
            return new Plane(
                Converter<Vector3D, Point3d>.From(frame.Position),
                Converter<Vector3D, Vector3d>.From(frame.Rotation.X),
                Converter<Vector3D, Vector3d>.From(frame.Rotation.Y)
            );
        }
    }
}
