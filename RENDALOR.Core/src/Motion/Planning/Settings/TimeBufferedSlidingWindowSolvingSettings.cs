using System;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using RENDALOR.Motion.Discretization;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Units.Time;
using Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.Motion.Planning.Settings
{
    /// <summary>
    /// Defines settings how to decompose a plan action graph / sequence of graphs into sliding window parts / single slidingwindow graph 
    /// </summary>
    [DataContract]
    public class TimeBufferedSlidingWindowSolvingSettings : SlidingWindowSolvingSettings, IEquatable<TimeBufferedSlidingWindowSolvingSettings>
    {
        private Time mMinimumAdvance;

        /// <inheritdoc />
        [JsonConstructor]
        public TimeBufferedSlidingWindowSolvingSettings(
            TargetSolvingSettings targetSolvingSettings = null,
            SequenceSolvingSettings sequenceSolvingSettings = null,
            SamplingSettings kinematicInversionResolution = null,
            SamplingSettings trajectoryResolution = null)
        : base(targetSolvingSettings, sequenceSolvingSettings, kinematicInversionResolution, trajectoryResolution)
        { }

        /// <summary>
        /// Gets the minimum advance the sliding window planner more than current time
        /// </summary>
        [DataMember]
        public Time MinimumAdvance
        {
            get => mMinimumAdvance;
            set
            {
                if (mMinimumAdvance == value)
                    return;
                mMinimumAdvance = value;
                // SinglePass is derived from MinimumAdvance, so its listeners are notified too.
                OnPropertyChanged(nameof(SinglePass));
                OnPropertyChanged(nameof(MinimumAdvance));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the sliding window planner should do one pass only. This can be used to check whether the sliding window buffer has no limitation and is therefore one pass only
        /// </summary>
        public bool SinglePass => MinimumAdvance.Value.Value < 0;

        /// <inheritdoc />
        internal override bool ShouldSolverContinueSolving(Action currentAction, SimulationGraph simulationGraph)
        {
            // Skip the buffer check entirely, so solving never stops early in this mode.
            if (SinglePass) // a negative minimum advance means take everything that fits in *one* pass
                return true;
            // Only the existence flag matters here. Keep solving while no buffer exists and stop
            // once one does.
            GetBuffer(currentAction, simulationGraph, true, out var bufferExists);
            return !bufferExists;
        }

        /// <inheritdoc />
        protected override bool IsBufferComplete(System.Collections.Generic.List<Action> buffer)
        {
            // Fewer than two blocking actions never complete the buffer, however much time has
            // been buffered.
            if (buffer.OfType<IBlockingAction>().Count() < 2)
                return false;
            // Only actions of known duration add time, and the rest count as zero. For example,
            // 1.5 + 2.0 = 3.5 >= 3 is complete, and a sum equal to the minimum also counts. With a
            // negative minimum only the blocking-action rule applies.
            return buffer.OfType<IKnownDurationAction>().Sum(a => a.Duration.Value) >= MinimumAdvance.Value.Value;
        }

        #region EQUALITY MEMBERS

        /// <inheritdoc />
        public bool Equals(TimeBufferedSlidingWindowSolvingSettings other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Equal values are not enough: the Identity must match as well.
            return base.Equals(other) && Identity.Equals(other.Identity) && MinimumAdvance == other.MinimumAdvance;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as TimeBufferedSlidingWindowSolvingSettings);
        }

        /// <inheritdoc />
        public static bool operator ==(TimeBufferedSlidingWindowSolvingSettings left, TimeBufferedSlidingWindowSolvingSettings right) => Equals(left, right);

        /// <inheritdoc />
        public static bool operator !=(TimeBufferedSlidingWindowSolvingSettings left, TimeBufferedSlidingWindowSolvingSettings right) => !Equals(left, right);

        #endregion
    }
}
