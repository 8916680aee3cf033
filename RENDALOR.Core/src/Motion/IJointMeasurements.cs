namespace RENDALOR.Motion
{
    using RENDALOR.Objects;
    using Kinematics;

    using RENDALOR.Units.Angle;
    using RENDALOR.Units.Length;

    /// <summary>
    /// A container interface that holds joint measurements for a particular <see cref="IKinematicActor"/>.
    /// </summary>
    /// <remarks>
    /// These measurements dictate the limiting positions in which the joint should be evaluated. The 
    /// measurements are indirectly used by the target solvers to bound the solutions they 
    /// provide.
    /// 
    /// The minimum and maximum arrays represent the lower and upper bounds of motion in the sense that the
    /// joint coordinates should lie between these limits. These minimum and maximum arrays do not necessarily
    /// correspond to bounds in the sense of "joint limits", however, which are essentially strict limiting angles
    /// for revolute joints, and strict translational limits for prismatic joints. As such, these limits should 
    /// resemble the manufactuers limiting positioning joint of the joints.
    /// </remarks>
    public interface IJointMeasurements {

        /// <summary>
        /// Gets the number of joint measurements in the set.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the type of joint information that is encapsulated in the set, in order of encapsulation.
        /// </summary>
        JointType[] JointTypes { get; }

        /// <summary>
        /// Gets the lower bound of position for each joint in the set, starting at Joint 1 and ordered sequentially.
        /// </summary>
        double[] Minimum { get; }

        /// <summary>
        /// Gets the upper bound of position for each joint in the set, starting at Joint 1 and ordered sequentially.
        /// </summary>
        double[] Maximum { get; }

        /// <summary>
        /// Gets the current position of each joint in the set, starting at Joint 1 and ordered sequentially.
        /// </summary>
        /// <remarks>
        /// Though this measurement typically resembles the current position of each joint, this should not necessarily 
        /// be expected. The measurements are intended to provide a metric by which solutions may 
        /// be minimized. The joint measurement that should be minimized is expected to be at the front of the set. 
        /// </remarks>
        double[] Values { get; }

        /// <summary>
        /// Some <see cref="IKinematicsSolver"/> implementations may exhibit a tendency to "self-destruct" when values 
        /// violate the minimum and maximum bounds. Thus, this helps us determine how close to the limits we are.
        /// </summary>
        double GetLimitingPercentage();
    }
}
