/*
 * Describes a spline for the KinematicGraph in Actor whose end states are given as joint positions
 * and speeds, with frame sampling, position by parameter, and the closest parameter to a point.
 */
namespace RENDALOR.Motion.Geometry {

    #region Type Imports

    using RENDALOR.Kinematics;
    using RENDALOR.Units.Angle;
    using RENDALOR.Units.Length;
    using Spatial;

    #endregion

    public interface IJointSpline {

        KinematicGraph Actor { get; }

        double[] Displacement { get; }

        m Length { get; }

        rad Rotation { get; }

        JointPositions PositionAtStart { get; }

        JointPositions PositionAtEnd { get; }

        JointSpeeds SpeedAtStart { get; }

        JointSpeeds SpeedAtEnd { get; }
        
        /// <summary>
        /// Every parameter is optional: both thresholds default to null and clearCache defaults to
        /// false.
        /// </summary>
        QuaternionFrame[] Sample(rad? rotationThreshold = null, m? translationThreshold = null, 
            bool clearCache = false);

        JointPositions PositionAt(double parameter);

        double ClosestParameter(Vector3D point);
    }
}
