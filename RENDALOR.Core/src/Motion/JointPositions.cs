using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Kinematics;
using RENDALOR.Units.Angle;
using RENDALOR.Numerics;
using RENDALOR.Units;
using RENDALOR.Units.Length;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Communication;
using RENDALOR.Helpers;
using RENDALOR.Runtime;
using Newtonsoft.Json;

namespace RENDALOR.Motion
{
    /// <summary>
    /// Class representing a ordered set of joint positions of a manipulator.
    /// </summary>
    [DataContract]
    public class JointPositions : JointMeasurements<IJointPosition, Angle, Length>, ICloneable<JointPositions>
    {
        /// <summary>
        /// Determines the total linear tolerance between two <see cref="JointPositions"/>, before they are no longer 
        /// considered equal.
        /// </summary>
        internal override double LinearTolerance { get; } = _linearTolerance;

        /// <summary>
        /// Determines the total angular tolerance between two <see cref="JointPositions"/>, before they are no longer 
        /// considered equal.
        /// </summary>
        internal override double AngularTolerance { get; } = _angularTolerance;
        #region Construction

        public JointPositions(IReadOnlyList<Joint> joints, double[] positions = null, bool clamp = true) : base(
            joints,
            positions, clamp)
        {
        }

        [JsonConstructor]
        public JointPositions(IList<IJointPosition> measurements) : base(measurements)
        {
            
        }

        public JointPositions(JointType[] jointTypes, IEnumerable<double> values, IEnumerable<double> min,
            IEnumerable<double> max) : base(jointTypes, values, min, max)
        {
        }

        public JointPositions(JointType[] jointTypes, Angle revolute, Length prismatic) : base(
            jointTypes, revolute, prismatic)
        {
        }

        public JointPositions(Mechanism mechanism, Angle revolute, Length prismatic) : base(mechanism,
            revolute,
            prismatic)
        {
        }

        public JointPositions(Mechanism mechanism, IEnumerable<IMeasurement> values) : base(mechanism, values)
        {
        }

        public JointPositions(Mechanism mechanism, IEnumerable<IUnitizedValue> values) : base(mechanism, values)
        {
        }

        public JointPositions(JointPositions clonee) : base(clonee)
        {
        }

        #endregion
        public const string SerializeJointPositionsSuite =
          "{91C5AC98-7C5B-496A-B63C-1863B2FDCDA4}";

        /// <summary>
        /// Equality tolerances are a hundred times the unit epsilon so that rounding from unit
        /// conversion and interpolation still compares as equal.
        /// </summary>
        private static double _linearTolerance = Length.EpsilonTolerance.Length.Value * 100d;
        private static double _angularTolerance = Angle.EpsilonTolerance.Length.Value * 100d;

        /// <summary>
        /// Generates a print out of code required to help users copy/paste code required to create/run unit tests with the 
        /// validation framework.
        /// </summary>
        /// <param name="sessionName">The name for the session to be used while validating.</param>
        /// <param name="jointPositions">The current joint positions</param>
        /// <param name="code">The resulting code to be compiled and pasted into the unit test suite.</param>
        public static void GetTestCode(string sessionName, List<double> jointPositions, out string code)
        {
            // The joint values are written with the current culture's number format, so the
            // generated code compiles only where the decimal separator is a period.
            code = "new object[] { new InverseKinematicsValidator(\"" + sessionName +
                   "\", new InverseGalnoFenesultsValidation {" +
                   Environment.NewLine +
                   $"JointValues = new double[{jointPositions.Count}]{{" +
                   Environment.NewLine + string.Join("," + Environment.NewLine, jointPositions) + "}," +
                   Environment.NewLine + Environment.NewLine + "})},";
        }

        /// <summary>
        /// Saves a list of JointPositions to a file.
        /// </summary>
        /// <param name="alias">Which alias the data should serialize using.</param>
        /// <param name="folderPath">The folderPath to serialize the JointPositions into.</param>
        /// <param name="jointPositions">The joint position list to serialize.</param>
        public static void Serialize(string alias,string folderPath, List<JointPositions> jointPositions)
        {
            SerializationHelpers.SerializeJsonAndCompress(alias, folderPath, jointPositions, "jointPositions");
        }

        /// <summary>
        /// Returns a list of joint positions from a file.
        /// </summary>
        /// <param name="folderPath">The folder path to load the joint position data from.</param>
        /// <param name="jointPositions">The joint positions deserialized.</param>
        public static void Serialize(string folderPath, out List<JointPositions> jointPositions)
        {
            // The path parameter is named folderPath, but it goes as the only path argument to the
            // deserializer.
            jointPositions = SerializationHelpers.DeserializeCompressedJson<List<JointPositions>>(folderPath, null);
        }

        /// <summary>
        /// Returns the current joint positions of a mechanism.
        /// </summary>
        /// <param name="mechanism">The mechanism used to get the joint positions from.</param>
        /// <param name="jointPositions">The current joint positions.</param>
        public static void GetJointPositions(Mechanism mechanism, out JointPositions jointPositions)
        {
            jointPositions = mechanism.GetCurrentPosition().JointFrame;
        }

        public static void GetJointPositions(JointPositions jointPositions, out double[] jointValues)
        {
            // The array is handed out directly rather than copied, so writing to it changes these
            // positions.
            jointValues = jointPositions.Values;
        }

        /// <summary>
        /// Revolute joints default to an Angle and prismatic joints to a Length, both built with
        /// their parameterless constructors.
        /// </summary>
        protected override IJointMeasurement RevoluteJointDefault => new Angle();

        protected override IJointMeasurement PrismaticJointDefault => new Length();

        public JointPositions Clone()
        {
            return new JointPositions(this);
        }

        /// <summary>
        /// Determines the position that is the specified <see cref="parameter"/> between the two positions provided.
        /// </summary>
        /// <remarks>This uses the <see cref="Numerics.Helpers.InterpolateBlend"/></remarks>
        /// <param name="start">The starting position.</param>
        /// <param name="end">The ending position.</param>
        /// <param name="parameter">The value in the range of zero to one, with zero being the starting position and one
        /// being the ending position to use for the interpolation.</param>
        public static JointPositions InterpolateBlend(JointPositions start, JointPositions end, double parameter)
        {
            // The count, joint types and limits all come from start, so end must have at least as
            // many joints in the same order.
            double[] values = new double[start.Count];
            for (int i = 0; i < start.Count; i++)
            {
                values[i] = Numerics.Helpers.InterpolateBlend(start.Values[i], end.Values[i], parameter);
            }

            // The limits of start are passed to the new positions, so the interpolated result is
            // bounded the same way start is.
            return new JointPositions(start.JointTypes, values, start.Minimum, start.Maximum);
        }

        /// <summary>
        /// Converts any angular measurements in the <see cref="JointPositions"/> to one seperated by 2 * PI radiants from
        /// the <see cref="end"/>.
        /// </summary>
        /// <param name="start">The <see cref="JointPositions"/> that needs updating.</param>
        /// <param name="end">The reference <see cref="JointPositions"/>.</param>
        /// <returns>A new <see cref="JointPositions"/> that is a modified version of <see cref="start"/>.</returns>
        public static JointPositions GetClosestEquivalent(JointPositions start, JointPositions end)
        {
            Angle angle, encoderAngle;
            // The work is done on a clone so the start positions passed in are left unchanged.
            var jointPositions = start.Clone();
            var positions = jointPositions.ToMeasurements();
            for (int i = 0; i < jointPositions.Count; i++)
            {
                // Only joints that are angular in both sets are changed; prismatic joints, and
                // joints whose types differ between the two sets, keep their start values.
                if ((angle = positions[i] as Angle) == null ||
                    (encoderAngle = end.ToMeasurement(i) as Angle) ==
                    null)
                    continue;
                // The angle is replaced by its equivalent nearest the reference, so later
                // interpolation takes the short way round instead of unwinding a full turn.
                angle = angle.ClosestEquivalentAngle(encoderAngle);
                jointPositions.SetValue(i, angle.Value.Value);
            }

            return jointPositions;
        }

        /// <summary>
        /// Clamps the joints that are coupled to an active driver to their virtual range, offset by the driver's
        /// current value.
        /// </summary>
        /// <param name="kinematicGraph">The <see cref="KinematicGraph"/> being used for a <see cref="Mechanism"/>.</param>
        internal void ApplyDriverClamp(KinematicGraph kinematicGraph)
        {
            // Values is changed in place, so a joint clamped earlier in the loop is seen with its
            // clamped value when it acts as the driver of a later joint.
            for (int i = 0; i < kinematicGraph.ActiveJoints.Count; i++)
            {
                var graphJoint = kinematicGraph.ActiveJoints[i];
                var driver = graphJoint.Driver;
                // Only joints driven by a non-passive driver are clamped; free joints and joints
                // driven by passive joints keep their values.
                if (driver == null || driver.IsPassive)
                    continue;

                // Without a virtual position there is no range to clamp against.
                if (graphJoint.VirtualPosition == null)
                    continue;

                // Values is indexed in the same order as ActiveJoints, so the driver's position in
                // that list is also its index here; a driver that is not an active joint has no
                // value to offset by and is skipped.
                int driverIndex = new List<Joint>(kinematicGraph.ActiveJoints).IndexOf(driver);
                if (driverIndex < 0)
                    continue;
                double driverValue = Values[driverIndex];
                if (graphJoint.DriverWithInvertedOrientation)
                {
                    // When the coupling runs in the opposite direction, the driver's value is
                    // negated before it offsets the range, so a driver at 0.5 shifts the bounds by
                    // -0.5.
                    driverValue = -driverValue;
                }

                // The upper bound is the virtual range maximum shifted by the driver's value, so a
                // coupled joint's limits move with its driver; for example, a virtual range of -1
                // to 1 with the driver at 0.5 allows 0.5 down to 1.5 on this joint.
                double maxValue = ((IMeasurement)graphJoint.VirtualPosition).Range.Max.Value + driverValue;
                if (this.Values[i] > maxValue)
                {
                    this.Values[i] = maxValue;
                    // Once clamped to the maximum, the value cannot also be below the minimum
                    // unless the range is inverted, so the minimum check is skipped.
                    continue;
                }

                double minValue = ((IMeasurement)graphJoint.VirtualPosition).Range.Min.Value + driverValue;
                if (this.Values[i] < minValue)
                    this.Values[i] = minValue;
            }
        }
    }
}
