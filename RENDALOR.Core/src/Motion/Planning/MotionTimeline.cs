/*
 * Stores one motion action's samples in two arrays, coarse key samples and dense trajectory
 * samples, and either array may be absent. Internal passes link each sample to its predecessor to
 * fill in displacements, delta times and cumulative time. OnSamplesUpdated then reindexes the
 * samples and recomputes the worst alert level. SampleAt and StateAt answer time queries on the
 * trajectory samples by interpolating between neighbours and caching the last answer.
 * GetBoundingSamples and GetInterpolatedSampleAt search by normalized parameter instead of time.
 */
namespace RENDALOR.Motion.Planning;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Alerts;
using Discretization;
using Geometry;
using MathNet.Numerics;
using Numerics;
using Objects.Mechanisms;
using Procedures.Actions;
using Reflection.Attributes;
using Spatial;
using Settings;
using Units.Time;

[DataContract]
public class MotionTimeline : Timeline
{
   private const string MotionTimelineComponent = "{3B03E6E7-59F3-4F15-AC6D-D43F7ED63765}";

   /// <summary>
   /// Both outputs are null when no timeline is given.
   /// </summary>
   public static void GetProperties(
      [Default(null)] MotionTimeline? timeline, out Sample[]? samples, out Time? duration)
   {
      samples = timeline?.TrajectorySamples;
      duration = timeline?.Duration!;
   }

   /// <summary>
   /// The trajectory flag picks the sample array and the solved flag picks solved or programmed
   /// frames. Reference and actor base frames ignore the solved flag. Every output is null when the
   /// timeline or the chosen array is null.
   /// </summary>
   public static void GetProperties(
 [Default(null)] MotionTimeline? timeline,
      [Default(false)] bool trajectory,
      [Default(false)] bool solved,
      out List<MatrixFrame>? activeEndpointPositions,
      out List<MatrixFrame>? referencePositions,
      out List<MatrixFrame>? relativePositions,
      out List<MatrixFrame>? actorBasePositions)
   {
      activeEndpointPositions = null;
      var samples = trajectory ? timeline?.TrajectorySamples : timeline?.KeySamples;
      referencePositions = samples?.Select(s => s.ProgrammedReferencePosition).ToList();
      activeEndpointPositions = solved
         ? samples?.Select(s => s.SolvedPosition).ToList()
         : samples?.Select(s => s.ProgrammedPosition).ToList();
      relativePositions = solved
         ? samples?.Select(s => s.SolvedRelativePosition).ToList()
         : samples?.Select(s => s.ProgrammedRelativePosition).ToList();
      actorBasePositions = samples?.Select(s => s.ActorBasePosition).ToList();
   }


   public MotionTimeline(
      MotionAction motion, int keySampleCount, int trajectorySampleCount = -1)
      : base(0)
   {
      Motion = motion;

      // A negative count leaves that array null. A count of zero or more allocates an array whose
      // slots stay null until they are filled.
      if (keySampleCount >= 0)
         InitializeKeySamples(keySampleCount);
      if (trajectorySampleCount >= 0)
         InitializeTrajectorySamples(trajectorySampleCount);
   }

   private MotionAction Motion { get; }

   [DataMember]
   public Sample[]? KeySamples { get; private set; }

   [DataMember]
   public Sample[]? TrajectorySamples { get; private set; }

   public AlertLevel NotificationLevel { get; private set; }

   internal void ApplyAdmissibleMotionSettings(bool trajectory)
   {
      // The state is built once from Motion.Settings and assigned to every sample of the chosen
      // array.
      var admissibleMotionState = new MotionState(Motion.Settings);
      var samples = trajectory ? TrajectorySamples! : KeySamples!;
      for (var i = 0; i < samples.Length; i++)
         samples[i].AdmissibleMotionState = admissibleMotionState;
   }

   internal void UpdateDisplacements(bool trajectory)
   {
      var samples = trajectory ? TrajectorySamples! : KeySamples!;
      // The loop starts at 1 because each sample is compared with the one before it, so the first
      // sample is never changed. Arrays of zero or one sample are left as they are.
      for (var i = 1; i < samples.Length; i++)
         samples[i].UpdateDisplacements(samples[i - 1], true);
   }

   internal void UpdateMotionDisplacements(bool trajectory)
   {
      var samples = trajectory ? TrajectorySamples! : KeySamples!;
      for (var i = 1; i < samples.Length; i++)
         samples[i].UpdateMotionDisplacements(samples[i - 1]);
   }

   internal void UpdateDeltaTimes(bool trajectory)
   {
      var samples = trajectory ? TrajectorySamples! : KeySamples!;
      for (var i = 1; i < samples.Length; i++)
         samples[i].UpdateDeltaTime(samples[i - 1]);
   }


   internal void UpdateKeySamples(Sample[] keySamples)
   {
      KeySamples = keySamples;
      // Swapping the array also reindexes the key samples and refreshes NotificationLevel.
      OnSamplesUpdated(false);
   }

   internal void UpdateLastSampleNotificationsFromSolvedState(TargetState? targetState)
   {
      if (targetState != null)
      {
         var count = targetState.TargetSolvingNotifications?.Count;
         // count is nullable here, so a missing notification list compares as not greater than
         // zero and is skipped.
         if (count > 0)
         {
            // An empty trajectory array gives null here, and the null-conditional calls then do
            // nothing.
            var lastSample = TrajectorySamples!.LastOrDefault();
            lastSample?.Notifications.AddRange(targetState.TargetSolvingNotifications!);
            lastSample?.OnNotificationsUpdated();
         }
      }
   }

   internal void ComputeTime(bool trajectory)
   {
      var samples = trajectory ? TrajectorySamples! : KeySamples!;
      // The first sample's Time is not assigned. Each later sample gets the running sum of delta
      // times. For example, deltas 0.5 and 0.25 on samples 1 and 2 give times 0.5 and 0.75, and a
      // Duration of 0.75.
      s t = 0;
      for (var i = 1; i < samples.Length; i++)
      {
         t += samples[i].SolvedMotionState.DeltaTime;
         samples[i].Time = t;
      }

      Duration = t;
   }

   private AlertLevel GetHighestNotificationSeverity()
   {
      var maxNotificationLevel = default(AlertLevel);
      // Trajectory samples are used when they exist. An empty array yields the default level.
      var samples = TrajectorySamples ?? KeySamples!;
      for (var i = 0; i < samples.Length; i++)
      {
         var sample = samples[i];
         var level = sample.NotificationLevel;
         // The scan stops at the first Error. Otherwise it keeps the largest level by enum order.
         if (level == AlertLevel.Error)
            return level;

         if (level > maxNotificationLevel)
            maxNotificationLevel = level;
      }

      return maxNotificationLevel;
   }

   protected internal virtual void OnSamplesUpdated(bool trajectory)
   {
      // Each sample records its position in its array, which SampleAt reads.
      var samples = trajectory ? TrajectorySamples : KeySamples;
      // When the array is null, comparing with its null length is false, so the loop does not run.
      // Null slots of a partly filled array are skipped.
      for (var i = 0; i < samples?.Length; i++)
         if (samples[i] != null)
            samples[i].Index = i;

      NotificationLevel = GetHighestNotificationSeverity();
   }

   /// <summary>
   /// Checks run in order: a cached time, time zero giving the first sample, and time at or past
   /// Duration giving the last sample. Only then does the array scan run.
   /// </summary>
   public Sample SampleAt(s time, bool solve = false, MotionGeometry? geometry = null)
   {
      if (Precision.AlmostEqual(_lastSampledTime.Value, time.Value))
         return _lastEmittedSample!;

      if (Precision.AlmostEqual(time.Value, 0))
      {
         _lastSampledTime = time;
         _lastEmittedSample = TrajectorySamples![0];
         return _lastEmittedSample;
      }

      if (time.Value >= Duration.Value)
      {
         _lastSampledTime = time;
         _lastEmittedSample = TrajectorySamples!.Last();
         return _lastEmittedSample;
      }

      var hasUpperBound = false;

      var preceding = TrajectorySamples![0];
      Sample? subsequent = null;
      var interpolatedParameter = 0.0;

      // The scan stops at the first sample later than the query time, which becomes subsequent.
      // preceding is left as the last sample not later than that time and is returned directly if
      // its time matches. interpolatedParameter is set from preceding's time.
      for (var i = 1; i < TrajectorySamples.Length; i++)
      {
         var sample = TrajectorySamples[i];
         if (Precision.AlmostEqual(preceding.Time.Value, time.Value))
         {
            _lastSampledTime = time;
            _lastEmittedSample = preceding;
            return _lastEmittedSample!;
         }

         if (sample.Time.Value > time.Value)
         {
            hasUpperBound = true;
            subsequent = sample;
            break;
         }

         preceding = sample;
         interpolatedParameter = preceding.Time.Value;
         // At the final sample, a parameter equal to 1 to nine digits makes that sample
         // subsequent.
         if (i == TrajectorySamples.Length - 1 &&
             Precision.AlmostEqual(sample.Parameter, 1, 9)) subsequent = sample;
      }

      // When no later sample exists, the last sample's Parameter is used and, if nothing was set,
      // the last sample becomes subsequent.
      if (!hasUpperBound)
      {
         interpolatedParameter = TrajectorySamples!.Last().Parameter;
         subsequent ??= TrajectorySamples!.Last();
      }

      var parameter = subsequent!.Parameter;

      // A subsequent with parameter 0 shares its time with other samples. The unbraced for loop
      // checks every second sample from Index+2, which relies on OnSamplesUpdated(true) having set
      // Index. A match with parameter 1 replaces subsequent and the search continues. Any other
      // match becomes preceding, with parameters 0 and 1.
      if (Precision.AlmostEqual(parameter, 0, 9))

         for (var i = subsequent.Index + 2; i < TrajectorySamples?.Length; i += 2)
         {
            var sample = TrajectorySamples[i];
            if (Precision.AlmostEqual(subsequent.Time.Value, sample.Time.Value))
            {
               var param = sample.Parameter;
               if (Precision.AlmostEqual(param, 1, 9))
               {
                  subsequent = sample;
                  continue;
               }

               interpolatedParameter = 0;
               preceding = sample;
               parameter = 1;
               break;
            }
         }

      _lastEmittedSample = Sample.Interpolate(Motion.KinematicActor!,
         preceding, interpolatedParameter,
         parameter, subsequent!, time,
         solve);

      _lastSampledTime = time;
      return _lastEmittedSample;
   }

   private MechanismState _lastEmittedState;
   private Sample _lastEmittedSample;
   private Sample _lastStateSample;

   /// <summary>
   /// Both cached times start at -1, so the first query at time zero or later misses the cache.
   /// </summary>
   private s _lastSampledTime = -1;
   private s _lastStateTime = -1;

   public MechanismState StateAt(s time, out Sample sample, bool solve = false,
      MotionGeometry? geometry = null)
   {
      // A cached state is reused only if it is still valid. Otherwise it is rebuilt through
      // SampleAt, which keeps its own cache.
      if (Precision.AlmostEqual(_lastStateTime.Value, time.Value))
      {
         if (_lastEmittedState.IsValid)
         {
            sample = _lastStateSample;
            return _lastEmittedState;
         }
      }

      sample = SampleAt(time, solve, geometry);
      _lastEmittedState = new MechanismState(Motion.Actor!, Motion.SolvedSettings.Target.Frame
         .CartesianFrame?.Host, sample, Motion.SolvedSettings.Space);
      _lastStateTime = time;
      _lastStateSample = sample;
      return _lastEmittedState;
   }

   internal Sample GetInterpolatedSampleAt(double parameter, bool trajectory = false)
   {
      // parameter must lie in [0, 1]. The two bounding samples are then spline-interpolated.
      GetBoundingSamples(parameter, trajectory, out var preceding, out var subsequent);
      return Sample.InterpolateSpline(preceding!, parameter, subsequent!, true, false);
   }

   /// <summary>
   /// subsequent is the first sample after index 0 whose Parameter is at least the query, and
   /// preceding is the sample before it. For parameters 0, 0.4 and 1 with a query of 0.5, preceding
   /// is the 0.4 sample and subsequent is the 1 sample.
   /// </summary>
   internal void GetBoundingSamples(double parameter, bool trajectory, out Sample? preceding,
      out Sample? subsequent)
   {
      if (!parameter.IsBetween0And1())
         throw new ArgumentOutOfRangeException(nameof(parameter),
            "Parameter must be between 0 and 1");

      var samples = trajectory ? TrajectorySamples : KeySamples;
      preceding = samples![0];
      for (var i = 1; i < samples.Length; i++)
      {
         subsequent = samples[i];
         if (parameter <= subsequent.Parameter)
            return;
         preceding = subsequent;
      }

      // subsequent is null when every sample's Parameter is below the query.
      subsequent = null;
   }

   internal void InitializeKeySamples(int count)
   {
      KeySamples = new Sample[count];
   }

   internal void InitializeTrajectorySamples(int count)
   {
      TrajectorySamples = new Sample[count];
   }
}
