using RENDALOR.Procedures.Actions;
using RENDALOR.Units;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Events
{
    /// <summary>
    /// A container class to store details about an event between a target
    /// <see cref="TriggerAction"/> and other part of the solution. The action's
    /// associated value must be transient so it may be initialized by the
    /// containing solution.
    /// </summary>
    [DataContract]
    public abstract class EventBuilder : ICloneable<EventBuilder>
    {
        #region Properties

        /// <summary>
        /// If this event will only be run once at its start, continuing through the
        /// rest of the procedure in which it participates.
        /// </summary>
        [DataMember]
        public bool FromStart { get; set; } = true;

        /// <summary>
        /// The listener used to subscribe methods to respond to this
        /// <see cref="EventBuilder"/>.
        /// </summary>
        public Listener EventListener { get; set; }

        /// <summary>
        /// The offset from the end of the procedure that this event will run.
        /// </summary>
        [DataMember]
        public IUnitizedValue Offset { get; set; }

        /// <summary>
        /// An instance of the other procedure, action, etc. to register as the
        /// <see cref="Trigger"/> of one of its own actions.
        /// </summary>
        [DataMember]
        public TriggerAction TriggerAction { get; set; }

        /// <summary>
        /// If this event will continuously respond, happen ripple-fire like rather
        /// than being a one-off.
        /// </summary>
        [DataMember]
        public bool Repeat { get; set; }

        #endregion Properties

        /// <summary>
        /// Create a new object that depends on the given <see cref="TriggerAction"/>.
        /// </summary>
        [JsonConstructor]
        protected EventBuilder() { }

        /// <summary>
        /// Copies the settings of the clonee; the listener and trigger action are shared.
        /// </summary>
        protected EventBuilder(EventBuilder clonee)
        {
            FromStart = clonee.FromStart;
            EventListener = clonee.EventListener;
            Offset = clonee.Offset;
            TriggerAction = clonee.TriggerAction;
            Repeat = clonee.Repeat;
        }

        /// <summary>
        /// Builds the dependent <see cref="Trigger"/> to this
        /// <see cref="TriggerAction"/> that encapsulates the behavior defined here.
        /// </summary>
        internal void Build(TriggerAction triggerAction)
        {
            // The action must be stored before the parameterless Build runs, because overrides
            // read TriggerAction instead of taking it as an argument.
            TriggerAction = triggerAction;
            Build();
        }

        /// <summary>
        /// Builds the dependent <see cref="Trigger"/> to this
        /// <see cref="TriggerAction"/> that encapsulates the behavior defined here.
        /// </summary>
        internal abstract void Build();

        /// <summary>
        /// Throws if EventListener was never assigned; the property is not a data member, so a
        /// deserialized builder also needs it set again before subscribing.
        /// </summary>
        internal virtual bool Subscribe()
        {
            return EventListener.Subscribe();
        }

        /// <summary>
        /// Creates a full copy of this object.
        /// </summary>
        public abstract EventBuilder Clone();
    }
}
