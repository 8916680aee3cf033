using RENDALOR.Numerics;
using RENDALOR.Units.Angle;

namespace RENDALOR.Spatial.Curves
{
    public partial struct Arc
    {
        /// <summary>
        /// The arc that starts at <paramref name="start"/>, passes through <paramref name="through"/> and ends at
        /// <paramref name="end"/>, on the circle through the three points.
        /// </summary>
        public Arc(Vector3D start, Vector3D through, Vector3D end,
                   Quaternion? startRotation = null, Quaternion? endRotation = null) :
            this(new Circle(start, through, end), start, through, end, startRotation, endRotation)
        {
        }

        private Arc(Circle host, Vector3D start, Vector3D through, Vector3D end,
                    Quaternion? startRotation, Quaternion? endRotation) :
            this(host, (rad)0, (rad)(host.Reparametrize(end) * Circle.TwoPi.Value), startRotation, endRotation)
        {
        }
    }
}
