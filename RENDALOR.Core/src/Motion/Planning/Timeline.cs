using System.Runtime.Serialization;

using RENDALOR.Units;
using RENDALOR.Units.Time;
using RENDALOR.Motion.Discretization;

namespace RENDALOR.Motion.Planning
{
    /// <summary>
    /// A manipulator movement computed by a <see cref="Motion.Planning.MotionPlanner"/>.
    /// </summary>
    [DataContract]
    public class Timeline
    {
        /// <summary>
        /// Creates a Timeline object with the provided duration.
        /// </summary>
        /// <param name="duration">The duration of the movement.</param>
        public Timeline(s duration)
        {
            // The unit type s keeps the duration in seconds, so callers cannot pass a bare number.
            Duration = duration;
        }

        /// <summary>
        /// The duration of the movement.<para />
        /// </summary>
        [DataMember]
        public virtual s Duration { get; protected set; }
    }
}
