namespace RENDALOR.Motion.Planning
{
    /// <summary>
    /// Stages of planning for motion
    /// </summary>
    public enum PlanningStep
    {
        /// <summary>
        /// Not yet planned
        /// </summary>
        Unplanned = 0,
        /// <summary>
        /// Targets have been sequenced
        /// </summary>
        Sequence = 1,
        /// <summary>
        /// Targets have been solved for certain DOF
        /// </summary>
        Target = 2,
        /// <summary>
        /// The primative geometry has been planned between each target
        /// </summary>
        PrimitiveGeometry = 3,
        /// <summary>
        /// The primitive geometry has been blended
        /// </summary>
        BlendedGeometry = 4,
        /// <summary>
        /// Forward kinematics have been solved
        /// </summary>
        ForwardKinematicsPath = 5,
        /// <summary>
        /// The path kinematics have been solved for the remaining DOF
        /// </summary>
        InverseKinematicsPath = 6,
        /// <summary>
        /// Trajectories have been assigned to the individual degrees of freedom according to the system constraints
        /// </summary>
        Trajectory = 7,
        /// <summary>
        /// Full trajectory has been interpolated to the system bandwidth
        /// </summary>
        InterpolatedTrajectory = 8,
        /// <summary>
        /// The trajectory has been completed
        /// </summary>
        Complete = 9,
    }
}
