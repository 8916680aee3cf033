/*
 * Adds a window size to the inherited solving settings and builds the matching solver. GetBuffer
 * walks the simulation graph forward from a given action, or from the root, collecting consecutive
 * actions until one fails ShouldIncludeActionInBuffer. It reports through an out flag how
 * IsBufferComplete judged the result. The two checks and ShouldSolverContinueSolving are virtual
 * hooks. Their defaults accept only solved actions, never report completeness and always continue,
 * so subclasses change the buffering by overriding them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Motion.Discretization;
using Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.Motion.Planning.Settings
{
    [DataContract]
    public class SlidingWindowSolvingSettings : SolvingSettings, IEquatable<SlidingWindowSolvingSettings>
    {
        /// <summary>
        /// The window defaults to 3, and the setter accepts any int without a range check.
        /// </summary>
        int windowSize = 3;

        [JsonConstructor]
        public SlidingWindowSolvingSettings(TargetSolvingSettings targetSolvingSettings = null,
                                            SequenceSolvingSettings sequenceSolvingSettings = null,
                                            SamplingSettings kinematicInversionResolution = null,
                                            SamplingSettings trajectoryInterpolationResolution = null)
            : base(targetSolvingSettings, 
                   sequenceSolvingSettings, 
                   false,
                   kinematicInversionResolution,
                   trajectoryInterpolationResolution) { }

        [DataMember]
        public int WindowSize
        { 
            get => windowSize; 
            set
            {
                if (windowSize == value) return;

                windowSize = value; 
                OnPropertyChanged();
            }
        }

        public override ProcedureSolverBase CreateSolver(ProcedureSolverBase priorInstance, params Procedure[] procedures)
        {
            (priorInstance as IDisposable)?.Dispose();

            return new SlidingWindowSolver(priorInstance as SlidingWindowSolver, procedures, this);
        }

        internal virtual Boolean ShouldSolverContinueSolving(Action currentAction,
                                                             SimulationGraph simulationGraph)
        {
            return true;
        }

        protected List<Action> GetBuffer(Action currentAction, SimulationGraph simulationGraph, Boolean checkCompletenessAtEveryIteration, out Boolean brokenByCompletionCheck)
        {
            var buffer = new List<Action>();
            var endOfBuffer = default(bool);

            // With no starting action the walk begins at the root, which, unlike a given start,
            // must pass the inclusion test.
            if (currentAction is null)
            {
                brokenByCompletionCheck = false;
                currentAction = simulationGraph.Root;
            }
            else
            {
                // A given starting action is added without any test, even if it is unsolved.
                buffer.Add(currentAction);
                currentAction = simulationGraph.GetNext<Action>(currentAction, null, null);
            }

            while (currentAction is Action && ShouldIncludeActionInBuffer(currentAction, out endOfBuffer))
            {
                buffer.Add(currentAction);
                currentAction = simulationGraph.GetNext<Action>(currentAction, null, null);

                // With per-iteration checking, the first addition that makes the buffer complete
                // ends the walk and sets the flag true.
                if (checkCompletenessAtEveryIteration && IsBufferComplete(buffer))
                {
                    brokenByCompletionCheck = true;
                    return buffer;
                }
            }

            // endOfBuffer is true only when the last tested action was rejected. If the walk ran
            // out of actions, it keeps its last value, which is false under the default inclusion
            // test.
            if (endOfBuffer)
            {
                brokenByCompletionCheck = IsBufferComplete(buffer);
            }
            else if (buffer.Count == 0)
            {
                brokenByCompletionCheck = true;
            }
            else if (buffer.Count <= 1)
            {
                brokenByCompletionCheck = false;
            }
            else
            {
                brokenByCompletionCheck = IsBufferComplete(buffer.Take(buffer.Count - 1).ToList());
            }

            return buffer;
        }

        protected virtual Boolean ShouldIncludeActionInBuffer(Action action, out Boolean endOfBuffer)
        {
            // The type test also rejects null, so a null action is not included and ends the
            // buffer.
            var actionIsSolved = action is Action && action.IsSolved;

            endOfBuffer = !actionIsSolved;

            return actionIsSolved;
        }

        protected virtual Boolean IsBufferComplete(List<Action> buffer)
        {
            return false;
        }

        public bool Equals(SlidingWindowSolvingSettings other)
        {
            if (other is null) return false;

            if (ReferenceEquals(this, other)) return true;

            return Identity.Equals(other.Identity) &&
                   WindowSize == other.WindowSize &&
                   base.Equals(other);
        }

        public override Boolean Equals(Object obj)
        {
            return Equals(obj as SlidingWindowSolvingSettings);
        }

        public static bool operator ==(SlidingWindowSolvingSettings left, SlidingWindowSolvingSettings right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(SlidingWindowSolvingSettings left, SlidingWindowSolvingSettings right)
        {
            return !Equals(left, right);
        }
    }
}
