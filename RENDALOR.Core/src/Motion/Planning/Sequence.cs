namespace RENDALOR.Motion.Planning;
using Procedures;
using Procedures.Actions;
using System;
using System.Collections.Generic;
using System.Linq;
using Time = Units.Time.Time;
/// <summary>
/// Holds a list of actions in a sequence.
/// </summary>
public class Sequence : IDisposable
{
    private bool disposedValue;
    /// <summary>
    /// Creates a sequence of actions of a simulation graph.
    /// </summary>
    /// <param name="simulationGraph">The simulation graph the actions belong to.</param>
    /// <param name="precedingMotion">The last motion of the preceding motion sequence, if any.</param>
    /// <param name="actions">The actions of the sequence, in order.</param>
    public Sequence(SimulationGraph simulationGraph, MotionAction? precedingMotion, IEnumerable<Procedures.Actions.Action> actions)
    {
        SimulationGraph = simulationGraph;
        PrecedingMotion = precedingMotion;
        Actions = actions.ToList();
        Motions = Actions.OfType<MotionAction>().ToList();
        IsWait = Actions.Count > 0 && Actions.All(a => a is IWaitAction);
        // A sequence synchronizes with the others through the sync settings of its synchronous
        // actions, and solves its motions with the kinematic settings of its first motion.
        SyncSettings = Actions.OfType<ISynchronizableAction>().FirstOrDefault(a => a.IsSynchronous)?.Sync;
        KinematicSettings = Motions.FirstOrDefault()?.Settings?.KinematicSettings;
    }
    internal SimulationGraph SimulationGraph { get; set; }
    internal ProcedureVisitor Visitor => SimulationGraph.Visitor;
    public Motion.Settings.SyncSettings? SyncSettings { get; set; }
    public Motion.Settings.Kinematics.KinematicSettings? KinematicSettings { get; set; }
    internal MotionAction? PrecedingMotion { get; set; }
    /// <summary>
    /// Gets the list of actions that take place in this sequence.
    /// </summary>
    public IReadOnlyList<Procedures.Actions.Action> Actions { get; }
    /// <summary>
    /// Returns true if this sequence represents a wait action.
    /// </summary>
    public bool IsWait { get; }
    /// <summary>
    /// Returns true if this sequence represents any form of motion.
    /// </summary>
    public bool IsMotion => Motions?.Count > 0;
    /// <summary>
    /// Returns true if the actor is static throughout the sequence.
    /// </summary>
    public bool IsStatic => IsMotion ? SimulationGraph.SolvingState.KinematicActor.IsStatic : false;
    /// <summary>
    /// Gets the motion actions that take place in this sequence.
    /// </summary>
    public IReadOnlyList<MotionAction>? Motions { get; }
    /// <summary>
    /// Holds the processed timeline for the sequence.
    /// </summary>
    public MotionSequenceTimeline? Timeline { get; set; }
    /// <summary>
    /// Returns the total duration of this sequence.
    /// </summary>
    public Units.Time.s Duration => (Units.Time.s)Actions.OfType<IKnownDurationAction>().Sum(m => m.Duration.Value);
    /// <summary>
    /// The start time of this sequence.
    /// </summary>
    public Units.Time.s StartTime { get; internal set; }
    /// <summary>
    /// Returns true if the planning for all actions within the sequence is complete.
    /// </summary>
    public bool IsPlanningComplete => Actions.All(m => m.PlanningStatus == PlanningStep.Complete);
    /// <summary>
    /// Returns a description of the sequence with its timing and action count.
    /// </summary>
    public override string ToString()
    {
        string msg = IsWait ? "Wait " : $"";
        string sync = SyncSettings is null ? "Async" : $"Sync '{SyncSettings.Identity.Alias}' {{{SyncSettings.SynchronizedProcedures.Count}}}";
        return $"{msg}{sync} {StartTime} to {StartTime + Duration} ({Duration}) {{{Actions.Count}}}";
    }
    /// <summary>
    /// Sets the planning status of all actions within the sequence.
    /// </summary>
    public void SetPlanningStatus(Planning.PlanningStep planningStep)
    {
        foreach (var action in Actions)
        {
            action.PlanningStatus = planningStep;
        }
    }
    /// <summary>
    /// Returns the time remaining to start of the sequence according to the current solving state.
    /// </summary>
    public Units.Time.s TimeToStart()
    {
        return SimulationGraph.TimeToSequenceStart(this);
    }
    /// <summary>
    /// Synchronizes the motions in the sequence to meet the timing requirements of being in a sync family.
    /// </summary>
    public void SynchronizeSharedSamples()
    {
        MotionAction? last = default;
        foreach (var m in Motions)
        {
            if (last is not null)
            {
                if (m.Timeline.TrajectorySamples != null)
                {
                    // Each motion's first trajectory sample is overwritten with the previous
                    // motion's last sample, so consecutive motions share one boundary sample. The
                    // first motion keeps its own.
                    m.Timeline.TrajectorySamples[0] = last.Timeline.TrajectorySamples[last.Timeline.TrajectorySamples.Length - 1];
                    // Key samples are aligned only when the motion also has trajectory samples.
                    if (m.Timeline.KeySamples != null)
                        m.Timeline.KeySamples[0] = last.Timeline.KeySamples[last.Timeline.KeySamples.Length - 1];
                }
            }
            last = m;
        }
    }
    /// <summary>
    /// Takes samples of the kinematic position at a regular intervals throughout the sequence.
    /// </summary>
    public List<Discretization.Sample> SampleAtInterval(Time timeStep)
    {
        var ret = new List<Discretization.Sample>();
        // A sequence without motions yields an empty list.
        if (!IsMotion) return ret;
        // The time is carried across motions rather than reset, so the spacing stays uniform
        // across motion boundaries. For example, with a start of 0 s, a step of 0.5 s and a first
        // motion ending at 1.2 s, samples fall at 0, 0.5 and 1.0 s, and the next motion begins
        // sampling at 1.5 s.
        var time = StartTime;
        foreach (var m in Motions)
        {
            Units.Time.s bound = m.StartTime + m.Duration;
            MotionAction? seqMotion = m;
            // The bound is inclusive, so a sample that lands exactly on a motion's end belongs to
            // that motion.
            while (time <= bound)
            {
                // Timelines are sampled in motion-local time, measured from each motion's own
                // start.
                ret.Add(seqMotion.Timeline.SampleAt(time - seqMotion.StartTime, false, null));
                time += (Units.Time.s)timeStep;
            }
        }
        return ret;
    }

    protected virtual void Dispose(bool disposing)
    {
        // Dispose only releases the graph, the preceding motion and the timeline once. Later calls
        // do nothing.
        if (!disposedValue)
        {
            SimulationGraph = null;
            PrecedingMotion = null;
            Timeline?.Dispose();
            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
