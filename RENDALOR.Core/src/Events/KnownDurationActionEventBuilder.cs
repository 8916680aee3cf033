using RENDALOR.Procedures.Actions;
using RENDALOR.Units;
using MathNet.Numerics;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Events
{
    /// <summary>
    /// Schedules events based on the contents of a <see cref="RENDALOR.Solvers.Relational.RelationalSolver"/>
    /// model.
    /// </summary>
    [DataContract]
    public partial class KnownDurationActionEventBuilder : EventBuilder
    {
        /// <summary>
        /// Creates a new instance of the event, assigning it to a <see cref="RelationalSolver"/> and
        /// another dependent event.
        /// </summary>
        [JsonConstructor]
        protected KnownDurationActionEventBuilder()
        {

        }

        protected KnownDurationActionEventBuilder(KnownDurationActionEventBuilder clonee) : base(clonee)
        {
            Action = clonee.Action;
        }

        /// <summary>
        /// No access modifier makes this private, yet it is still serialized through DataMember, so
        /// Build can use it after deserialization.
        /// </summary>
        [DataMember]
        IKnownDurationAction Action { get; set; }

        /// <summary>
        /// Performs a deep copy of this <see cref="EventBuilder"/>, referencing a new action.
        /// </summary>
        public override EventBuilder Clone()
        {
            return new KnownDurationActionEventBuilder(this);
        }

        public override string ToString()
        {
            string time;
            // A zero offset, within 1e-17, drops the time so the text reads just "start" or "end";
            // Offset must be set or this throws.
            time = Offset.Value.AlmostEqual(0, 1e-17) ? "" : $"{Offset}";
            // " from " is only inserted when a time is shown, giving for example "2 s from end"
            // against plain "end".
            string dir = (Offset.Value.AlmostEqual(0, 1e-17) ? "" : " from ") + (FromStart ? "start" : "end");
            return time + dir;
        }

        internal override void Build()
        {
            // Registers the trigger action on the action's event table with NaN as its value; an
            // existing entry for the same trigger action is overwritten, not duplicated.
            Action.Events[TriggerAction] = double.NaN;
        }
    }
}
