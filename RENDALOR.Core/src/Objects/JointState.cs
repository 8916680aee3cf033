using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units;
using Newtonsoft.Json;

namespace RENDALOR.Objects
{
    /// <summary>
    ///     Represents the position, velocity, and acceleration of a particular <see cref="Joint" />.
    /// </summary>
    [DataContract]
    public class JointState : StateBase<Joint>, IJointState
    {
        /// <summary>
        /// Each supplied quantity is unwrapped to its unitized value; any left null falls back to
        /// the joint's current reading in the private constructor.
        /// </summary>
        public JointState(Joint joint, IJointPosition position = null, IJointSpeed velocity = null,
            IJointAcceleration acceleration = null, IEnumerable<Alert> notifications = null,
            DateTime? timestamp = null) : this(joint, position?.Value, velocity?.Value, acceleration?.Value,
            notifications, timestamp)
        {
        }

        [JsonConstructor]
        private JointState(Joint source, IUnitizedValue position, IUnitizedValue velocity,
            IUnitizedValue acceleration, IEnumerable<Alert> notifications = null,
            DateTime? timestamp = null) : base(source, default, notifications, timestamp)
        {
            // Position is read from the source without a null check on it, so a joint whose
            // Position is null throws here, while Speed and Acceleration may be absent.
            Position = position ?? source?.Position.Value;
            Velocity = velocity ?? source?.Speed?.Value;
            Acceleration = acceleration ?? source?.Acceleration?.Value;
        }

        [DataMember]
        public IUnitizedValue Position { get; }

        [DataMember]
        public IUnitizedValue Velocity { get; }

        [DataMember]
        public IUnitizedValue Acceleration { get; }

        /// <summary>
        /// Verifies that the state is valid (contains at least a position, velocity or acceleration).
        /// </summary>
        public override bool IsValid => Position != null || Velocity != null || Acceleration != null;

        /// <summary>
        ///     Assigns values of the state to the provided item, returning true if the values were successfully assigned.
        /// </summary>
        /// <param name="item">Instance that is to be updated with the values of the state.</param>
        /// <returns>Whether the values of the item were successfully updated.</returns>
        public override bool TryAssign(Joint item)
        {
            if (item == null) return false;

            // The position is updated on a clone so the joint's own position object is not changed
            // before Actuate runs; if the clone is not an IJointPosition, nothing is assigned or
            // moved.
            var update = item.Position.Clone() as IJointPosition;

            if (update != null)
            {
                if (Position != null) update.Value = Position;

                // Speed and acceleration are written to the joint only when it exposes them; null
                // state values leave the joint's values unchanged.
                if (Velocity != null && item.Speed != null) item.Speed.Value = Velocity;

                if (Acceleration != null && item.Acceleration != null) item.Acceleration.Value = Acceleration;

                item.Actuate(update, true, true, Velocity?.Clone() as IJointSpeed, Acceleration?.Clone() as IJointAcceleration);
            }

            // Returns true whenever the item is not null, even if the clone failed and no values
            // were applied.
            return true;
        }

        public static void GetProperties([Default] JointState state, out string position, out string velocity,
            out string acceleration, out List<Alert> notification)
        {
            // A null state, or a null Position, Velocity or Acceleration on it, yields a null
            // string.
            position = state?.Position?.ToString();
            velocity = state?.Velocity?.ToString();
            acceleration = state?.Acceleration?.ToString();
            notification = state?.Notifications;
        }

        /// <summary>
        ///     Determines whether two <see cref="IState" /> instances are approximately equal.
        /// </summary>
        /// <param name="other">Another state to compare.</param>
        /// <returns>Whether the current object and <paramref name="other"/> are similar</returns>
        public override bool IsSimilarTo(IState other)
        {
            if (!(other is JointState state)) return false;

            // Components are compared with object.Equals, so two nulls match and a null never
            // matches a value.
            return Equals(Position, state.Position) &&
                   Equals(Velocity, state.Velocity) &&
                   Equals(Acceleration, state.Acceleration) &&
                   base.IsSimilarTo(other);
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 before each XOR mixes the fields so swapped values give different
            // hashes.
            return ((base.GetHashCode() * 397 ^ (Position?.GetHashCode() ?? 0)) * 397 ^
                    (Velocity?.GetHashCode() ?? 0)) * 397 ^ (Acceleration?.GetHashCode() ?? 0);
        }
    }
}
