/*
 * Captures an ElectricSignal's voltage as a state that can be serialized, compared and written
 * back onto a signal. The public constructor reads the level from source.State, while the JSON
 * constructor takes a stored value as given. TryAssign writes the stored value onto another
 * signal's state, and the explicit ISocketState members expose the same source and value to code
 * that handles any socket.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Units.Electrical;
using V = RENDALOR.Units.Electrical.Voltage;
using RENDALOR.Objects;
using RENDALOR.Alerts;

namespace RENDALOR.Communications
{
    [DataContract]
    public class ElectricSignalState : StateBase<ElectricSignal>, ISocketState
    {
        /// <summary>
        /// Deserialization goes through here so the saved value is kept instead of being reread
        /// from the signal.
        /// </summary>
        [JsonConstructor]
        private ElectricSignalState
        (
            ElectricSignal source, 
            V value,
            IEnumerable<Alert> notifications = null, 
            DateTime? timestamp = null
        ) 
            : base(source, null, notifications, timestamp)
        {
            this.value = value;
        }

        /// <summary>
        /// Takes a snapshot of the signal's current level.
        /// </summary>
        public ElectricSignalState(ElectricSignal source, IEnumerable<Alert> notifications = null, DateTime? timestamp = null)
            : this(source, source?.State?.Value ?? default(V), notifications, timestamp)
        {
        }

        private V value;
        /// <summary>
        /// The value of the signal.
        /// </summary>
        [DataMember]
        public V Value
        {
            get => value;
            protected set
            {
                // Setting an equal value returns early, so no change notification is raised.
                if (this.value == value)
                {
                    return;
                }

                this.value = value;
                // Raised under the explicit interface member's full name too, so listeners bound
                // through ISocketState also see the change.
                OnPropertyChanged("RENDALOR.Communications.ISocketState.Value");
                OnPropertyChanged(nameof(Value));
            }
        }

        ISocket IState<ISocket>.Source => Source;
        object ISocketState.Value => Value;

        /// <summary>
        /// Valid only while the source and its state both exist.
        /// </summary>
        public override bool IsValid => !(this.Source?.State == null);


        /// <summary>
        /// A socket that is not an ElectricSignal becomes null here, so the assignment returns
        /// false.
        /// </summary>
        bool IState<ISocket>.TryAssign(ISocket item) => TryAssign(item as ElectricSignal);
        public override bool TryAssign(ElectricSignal item)
        {
            // Nothing is written when the target, its state or its value is missing.
            if (item?.State?.Value is null)
            {
                return false;
            }

            item.State.Value = this.Value;
            return true;
        }
        /// <summary>
        /// Requires base similarity, the same state type and values equal under object.Equals.
        /// </summary>
        public override bool IsSimilarTo(IState other)
            => other != null && base.IsSimilarTo(other) && other is ElectricSignalState ess && object.Equals(this.Value, ess.Value);
    }
}
