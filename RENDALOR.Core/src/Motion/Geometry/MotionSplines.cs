/*
 * Holds the nine splines fitted over one motion segment and evaluates them in matching triples of
 * value, speed and acceleration. Joint motion uses per-joint polynomial sets that yield arrays,
 * while Cartesian position and orientation each use single cubics that yield one double. Each
 * evaluation method samples three separate splines at the same argument, returning the value and
 * passing speed and acceleration out, and each comes in a plain double parameter form and a time
 * form. Speed and acceleration are read from their own splines rather than derived from the value
 * spline, so all three must be fitted consistently.
 */
using System.Runtime.Serialization;

namespace RENDALOR.Motion.Geometry
{
    [DataContract]
    public class MotionSplines
    {
        /// <summary>
        /// Groups the splines fitted over one segment of a motion.
        /// </summary>
        public MotionSplines(JointCubicPolynomials jointPositionSplines, JointCubicPolynomials jointSpeedSplines,
            JointCubicPolynomials jointAccelerationSplines, CubicPolynomial cartesianPositionSpline,
            CubicPolynomial cartesianPositionSpeedSpline, CubicPolynomial cartesianPositionAccelerationSpline,
            CubicPolynomial cartesianOrientationSpline, CubicPolynomial cartesianOrientationSpeedSpline,
            CubicPolynomial cartesianOrientationAccelerationSpline)
        {
            // Each argument is stored as given, with no null or consistency check, so a missing
            // spline surfaces only when an evaluation method uses it.
            JointPositionSplines = jointPositionSplines;
            JointSpeedSplines = jointSpeedSplines;
            JointAccelerationSplines = jointAccelerationSplines;
            CartesianPositionSpline = cartesianPositionSpline;
            CartesianPositionSpeedSpline = cartesianPositionSpeedSpline;
            CartesianPositionAccelerationSpline = cartesianPositionAccelerationSpline;
            CartesianOrientationSpline = cartesianOrientationSpline;
            CartesianOrientationSpeedSpline = cartesianOrientationSpeedSpline;
            CartesianOrientationAccelerationSpline = cartesianOrientationAccelerationSpline;
        }

        /// <summary>
        /// The data member markings let a data-contract serializer write and restore every spline,
        /// and the internal setters let this assembly replace a spline after construction.
        /// </summary>
        [DataMember]
        public JointCubicPolynomials JointPositionSplines { get; internal set; }
        [DataMember]
        public JointCubicPolynomials JointSpeedSplines { get; internal set; }
        [DataMember]
        public JointCubicPolynomials JointAccelerationSplines { get; internal set; }

        [DataMember]
        public CubicPolynomial CartesianPositionSpline { get; internal set; }
        [DataMember]
        public CubicPolynomial CartesianPositionSpeedSpline { get; internal set; }
        [DataMember]
        public CubicPolynomial CartesianPositionAccelerationSpline { get; internal set; }

        [DataMember]
        public CubicPolynomial CartesianOrientationSpline { get; internal set; }
        [DataMember]
        public CubicPolynomial CartesianOrientationSpeedSpline { get; internal set; }
        [DataMember]
        public CubicPolynomial CartesianOrientationAccelerationSpline { get; internal set; }

        public double[] GetJointValuesAt(double parameter, out double[] jointSpeedValues, out double[] jointAccelerationValues)
        {
            // All three arrays come from independent joint sets, so their lengths follow each
            // set's own joint count and are not cross-checked here; the caller receives three
            // separate results for one parameter value.
            var jointValuesOut = JointPositionSplines.GetPositionsAt(parameter);
            jointSpeedValues = JointSpeedSplines.GetPositionsAt(parameter);
            jointAccelerationValues = JointAccelerationSplines.GetPositionsAt(parameter);

            return jointValuesOut;
        }
        public double[] GetJointValuesAt(RENDALOR.Units.Time.s time, out double[] jointSpeedValues, out double[] jointAccelerationValues)
        {
            // Identical to the parameter overload except that the time value is handed straight to
            // each joint set, so any scaling between time and parameter happens inside those sets.
            var jointValuesOut = JointPositionSplines.GetPositionsAt(time);
            jointSpeedValues = JointSpeedSplines.GetPositionsAt(time);
            jointAccelerationValues = JointAccelerationSplines.GetPositionsAt(time);

            return jointValuesOut;
        }

        public double GetCartesianPositionValuesAt(double parameter, out double cartesianPositionSpeedValue, out double cartesianPositionAccelerationValue)
        {
            // The Cartesian position is one scalar per spline, so speed and acceleration are
            // single values rather than arrays.
            var positionOut = CartesianPositionSpline.GetPositionAt(parameter);
            cartesianPositionSpeedValue = CartesianPositionSpeedSpline.GetPositionAt(parameter);
            cartesianPositionAccelerationValue = CartesianPositionAccelerationSpline.GetPositionAt(parameter);

            return positionOut;
        }
        public double GetCartesianPositionValuesAt(RENDALOR.Units.Time.s time, out double cartesianPositionSpeedValue, out double cartesianPositionAccelerationValue)
        {
            // The time is passed unchanged to all three Cartesian position splines, so all three
            // values describe the same instant.
            var positionOut = CartesianPositionSpline.GetPositionAt(time);
            cartesianPositionSpeedValue = CartesianPositionSpeedSpline.GetPositionAt(time);
            cartesianPositionAccelerationValue = CartesianPositionAccelerationSpline.GetPositionAt(time);

            return positionOut;
        }

        public double GetCartesianOrientationValuesAt(double parameter, out double cartesianOrientationSpeedValue, out double cartesianOrientationAccelerationValue)
        {
            // Orientation follows the same three-spline pattern as position but reads the
            // orientation splines, so it is evaluated independently of position.
            var orientationOut = CartesianOrientationSpline.GetPositionAt(parameter);
            cartesianOrientationSpeedValue = CartesianOrientationSpeedSpline.GetPositionAt(parameter);
            cartesianOrientationAccelerationValue = CartesianOrientationAccelerationSpline.GetPositionAt(parameter);

            return orientationOut;
        }
        public double GetCartesianOrientationValuesAt(RENDALOR.Units.Time.s time, out double cartesianOrientationSpeedValue, out double cartesianOrientationAccelerationValue)
        {
            // Time form of the orientation lookup, again sampling all three orientation splines at
            // one instant.
            var orientationOut = CartesianOrientationSpline.GetPositionAt(time);
            cartesianOrientationSpeedValue = CartesianOrientationSpeedSpline.GetPositionAt(time);
            cartesianOrientationAccelerationValue = CartesianOrientationAccelerationSpline.GetPositionAt(time);

            return orientationOut;
        }
    }
}
