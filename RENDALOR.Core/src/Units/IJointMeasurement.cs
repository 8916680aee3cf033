namespace RENDALOR.Units
{
    /// <summary>
    /// A measurement that a joint takes: angular for revolute joints, linear for prismatic ones.
    /// </summary>
    public interface IJointMeasurement : IMeasurement
    {
    }

    /// <summary>
    /// A joint position: an <see cref="Angle.Angle"/> or a <see cref="Length.Length"/>.
    /// </summary>
    public interface IJointPosition : IJointMeasurement
    {
    }

    /// <summary>
    /// A joint speed: an <see cref="Speed.AngularSpeed"/> or a <see cref="Speed.LinearSpeed"/>.
    /// </summary>
    public interface IJointSpeed : IJointMeasurement
    {
    }

    /// <summary>
    /// A joint acceleration: an <see cref="Acceleration.AngularAcceleration"/> or a
    /// <see cref="Acceleration.LinearAcceleration"/>.
    /// </summary>
    public interface IJointAcceleration : IJointMeasurement
    {
    }
}
