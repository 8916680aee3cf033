using RENDALOR.Alerts;
using RENDALOR.Kinematics;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using System;
using System.Linq;

namespace RENDALOR.Motion.Geometry {
  /// <summary>
  /// Base class containing common implementation for joint splines.
  /// </summary>
  public abstract class JointSplineBase : IJointSpline {    
    private double[] _displacement;
    private double[] _revoluteJointDisplacement;
    private double[] _prismaticJointDisplacement;
    private rad _revoluteJointMaxDisplacement;
    private m _prismaticJointMaxDisplacement;
    private QuaternionFrame[] _samples;
    private m _length;
    private rad _rotation;

    /// <summary>
    /// Creates a joint spline operating on the given actor.
    /// </summary>
    /// <param name="actor">The actor on which the spline operates.</param>
    protected JointSplineBase(KinematicGraph actor) {
      // A null actor is rejected here because every kinematics and joint-type lookup depends on
      // it.
      Actor = actor ?? throw new ArgumentInvalidAlert("Joint spline construction failed.", "actor");
    }

    /// <summary>
    /// Gets the starting joint positions.
    /// </summary>
    public abstract JointPositions PositionAtStart { get; }

    /// <summary>
    /// Gets the end joint positions.
    /// </summary>
    public abstract JointPositions PositionAtEnd { get; }

    /// <summary>
    /// Gets the joint speeds at the start of the spline.
    /// </summary>
    public abstract JointSpeeds SpeedAtStart { get; }

    /// <summary>
    /// Gets the joint speeds at the end of the spline.
    /// </summary>
    public abstract JointSpeeds SpeedAtEnd { get; }

    /// <summary>
    /// Gets the actor on which the spline operates.
    /// </summary>
    public KinematicGraph Actor { get; }

    /// <summary>
    /// Gets the joint pivot displacement.
    /// </summary>
    public double[] Displacement {
      // Computed once from the end positions and cached for the lifetime of the instance. Values
      // are signed end minus start per joint, so negative travel stays negative here.
      get {
        if (_displacement == null) {
          double[] displacement = new double[PositionAtStart.Count];
          for (int i = 0; i < PositionAtStart.Count; i++) {
            displacement[i] = PositionAtEnd.Values[i] - PositionAtStart.Values[i];
          }
          _displacement = displacement;
        }

        return _displacement;
      }
    }

    /// <summary>
    /// Returns the displacement between two points along the spline.
    /// </summary>
    /// <param name="entryPositionParameter">The first parameter.</param>
    /// <param name="exitPositionParameter">The second parameter.</param>
    public double[] DisplacementFrom(double entryPositionParameter, double exitPositionParameter) {
      var displacement = new double[PositionAtStart.Count];
      for (int j = 0; j < PositionAtStart.Count; j++) {
        // Unlike Displacement, this is the absolute difference, so it is the same whichever of the
        // two parameters is larger. Only the end positions are compared, not the travel in
        // between.
        displacement[j] = Math.Abs(PositionAt(exitPositionParameter).Values[j] - PositionAt(entryPositionParameter).Values[j]);
      }

      return displacement;
    }

    /// <summary>
    /// Gets the arc length of the spline.
    /// </summary>
    public m Length {
      get {
        if (_samples == null) {
          Sample();
        }

        return _length;
      }
    }

    /// <summary>
    /// Gets the absolute rotational displacement between the starting and the end position.
    /// </summary>
    public rad Rotation {
      get {
        if (_samples == null) {
          Sample();
        }

        return _rotation;
      }
    }

    /// <summary>
    /// Returns the revolute joint displacements between two points along the spline.
    /// </summary>
    /// <param name="entryParameter">The first parameter.</param>
    /// <param name="exitParameter">The second parameter.</param>
    public double[] RevoluteJointDisplacementFrom(double entryParameter, double exitParameter) {
      var displacement = new double[PositionAtStart.Count];
      for (int j = 0; j < PositionAtStart.Count; j++) {
        // Non-revolute joints report 0.0, so the array keeps one entry per active joint and
        // indices match the joint positions.
        displacement[j] =
          Actor.ActiveJoints[j].Type != JointType.Revolute ?
          0.0 :
          Math.Abs(PositionAt(exitParameter).Values[j] - PositionAt(entryParameter).Values[j]);
      }

      return displacement;
    }

    /// <summary>
    /// Returns the prismatic joint displacements between two points along the spline.
    /// </summary>
    /// <param name="entryParameter">The first parameter.</param>
    /// <param name="exitParameter">The second parameter.</param>
    public double[] PrismaticJointDisplacementFrom(double entryParameter, double exitParameter) {
      var displacement = new double[PositionAtStart.Count];
      for (int j = 0; j < PositionAtStart.Count; j++) {
        // Non-prismatic joints report 0.0, so the array keeps one entry per active joint and
        // indices match the joint positions.
        displacement[j] =
          Actor.ActiveJoints[j].Type != JointType.Prismatic ?
          0.0 :
          Math.Abs(PositionAt(exitParameter).Values[j] - PositionAt(entryParameter).Values[j]);
      }

      return displacement;
    }

    /// <summary>
    /// Returns the maximum displacement of a revolute joint between two points along the spline.
    /// </summary>
    /// <param name="entryParameter">The first parameter.</param>
    /// <param name="exitParameter">The second parameter.</param>
    public rad RevoluteJointMaxDisplacementFrom(double entryParameter, double exitParameter) =>
      (rad)(RevoluteJointDisplacementFrom(entryParameter, exitParameter).Any() ? RevoluteJointDisplacementFrom(entryParameter, exitParameter).Max() : 0.0);

    /// <summary>
    /// Returns the maximum displacement of a prismatic joint between two points along the spline.
    /// </summary>
    /// <param name="entryParameter">The first parameter.</param>
    /// <param name="exitParameter">The second parameter.</param>
    public m PrismaticJointMaxDisplacementFrom(double entryParameter, double exitParameter) =>
      (m)(PrismaticJointDisplacementFrom(entryParameter, exitParameter).Any() ? PrismaticJointDisplacementFrom(entryParameter, exitParameter).Max() : 0.0);

    /// <summary>
    /// Returns the closest parameter on the spline to a given point.
    /// </summary>
    public double ClosestParameter(Vector3D point) {
      double closestParameter = double.NaN;
      QuaternionFrame[] samples = Sample();
      double[] distances = new double[samples.Length];
      double shortestDistance = double.MaxValue;
      int closestIndex = -1;
      for(int i = 0; i < samples.Length; i++) {
        Vector3D position = samples[i].Position;
        double d = point.DistanceTo(position).Value;
        distances[i] = d;
        if(d < shortestDistance) {
          shortestDistance = d;
          closestIndex = i;
          // An exact hit cannot be improved on, so the scan stops early.
          if(RENDALOR.Units.Length.Length.Equal(shortestDistance, 0.0)) {
            break;
          }
        }
      }

      if(RENDALOR.Units.Length.Length.Equal(shortestDistance, 0.0) && closestIndex > -1) {
        // Sample i of n samples lies at parameter i / (n - 1), which gives an exact hit without
        // projecting onto a segment.
        return 1.0 / (samples.Length - 1) * closestIndex;
      }

      // The segment before the nearest sample is tested only when that sample is not the first.
      // The segment after it is tested only when the sample is not the last.
      if(closestIndex > 0) {
        var line = new Line(samples[closestIndex - 1], samples[closestIndex]);
        Vector3D closest = line.Pull(point);
        double relparam = line.Reparametrize(point);
        double distance = closest.DistanceTo(point).Value;
        // Maps the local segment parameter to the whole spline. Example: with 11 samples, the
        // segment starting at index 3 and a local value of 0.5 give 0.3 + 0.05 = 0.35.
        double parparamrelative = RenormalizePolylineParameter(closestIndex - 1, relparam, samples.Length);
        if(shortestDistance > distance) {
          shortestDistance = distance;
        }
        // The earlier segment's parameter is always taken as the provisional result. The following
        // block replaces it only when the later segment is strictly closer.
        closestParameter = parparamrelative;
      }

      if(closestIndex < samples.Length - 1) {
        var line = new Line(samples[closestIndex], samples[closestIndex + 1]);
        Vector3D closest = line.Pull(point);
        double relparam = line.Reparametrize(point);
        double distance = closest.DistanceTo(point).Value;
        double parparamrelative = RenormalizePolylineParameter(closestIndex, relparam, samples.Length);
        if(shortestDistance > distance) {
          shortestDistance = distance;
          closestParameter = parparamrelative;
        } else if(double.IsNaN(closestParameter)) {
          closestParameter = parparamrelative;
        }
      }
      return closestParameter;
    }

    private static double RenormalizePolylineParameter(int segmentStartIndex, double parameterOnSegment, int sampleCount) {
      double d = 1.0 / (sampleCount - 1);

      return segmentStartIndex * d + parameterOnSegment * d;
    }

    /// <summary>
    /// Returns a list of poses along the spline.
    /// </summary>
    /// <param name="rotationThreshold">The rotational threshold at which to sample new positions.</param>
    /// <param name="translationThreshold">The translational threshold at which to sample new positions.</param>
    /// <param name="clearCache">Forces a re-sample if a cached value is available.</param>
    public QuaternionFrame[] Sample(rad? rotationThreshold = null, m? translationThreshold = null, bool clearCache = false) {
      // Clearing the cache is the only way to apply new thresholds once samples exist. Without it,
      // the thresholds passed in are ignored and the cached poses are returned.
      if(clearCache) {
        _samples = null;
      }

      if(_samples != null) {
        return _samples;
      }

      if(!translationThreshold.HasValue) {
        translationThreshold = (m)0.05;
      }

      if(!rotationThreshold.HasValue) {
        rotationThreshold = (rad)0.2;
      }

      int sampleCount = 5;
      for(int j = 0; j < Displacement.Length; j++) {
        double threshold = PositionAtStart.JointTypes[j] == JointType.Prismatic ?
          translationThreshold.Value.Value :
          rotationThreshold.Value.Value;
        // Each joint needs ceil(|travel| / threshold) steps, so no step moves a joint further than
        // its threshold. Example: 1.0 rad of travel at 0.2 rad gives 5 steps, and 0.12 m at 0.05 m
        // gives 3. The largest count across joints wins, and there are never fewer than 5 steps.
        int jointSampleCount = Math.Abs((int)Math.Ceiling(Math.Abs(Displacement[j]) / threshold));
        if(jointSampleCount > sampleCount) {
          sampleCount = jointSampleCount;
        }
      }

      // The array has sampleCount + 1 entries, one per step boundary, so sample i sits at
      // parameter i / sampleCount.
      var samples = new QuaternionFrame[sampleCount + 1];
      double step = 1.0 / sampleCount;
      double parameter = 0.0;
      for(int i = 0; i < sampleCount; i++) {
        samples[i] = Actor.SolveForwardKinematics<QuaternionFrame>(PositionAt(parameter), out _);
        parameter += step;
      }
      // The last pose is solved at exactly 1.0 rather than at the accumulated parameter, so
      // floating-point drift in the repeated additions cannot leave the end short of or past the
      // spline's end.
      samples[sampleCount] = Actor.SolveForwardKinematics<QuaternionFrame>(PositionAt(1.0), out _);

      // Length and rotation are recomputed only when new samples are taken. Length and Rotation
      // therefore always reflect the thresholds of the most recent sampling.
      _length = (m)0.0;
      _rotation = (rad)0.0;
      Vector3D previousPosition = samples[0].Position;
      Quaternion previousRotation = samples[0].Rotation;
      for(int n = 1; n < samples.Length; n++) {
        QuaternionFrame sample = samples[n];
        Vector3D position = sample.Position;
        Quaternion rotation = sample.Rotation;
        // Length is the sum of straight chords between consecutive sample positions, so it
        // slightly underestimates the true arc and grows toward it as sampling gets finer.
        _length += previousPosition.DistanceTo(position);
        _rotation += previousRotation.DistanceTo(rotation);
        previousPosition = position;
        previousRotation = rotation;
      }

      // The summed quaternion distances are stored as a magnitude, which keeps Rotation
      // non-negative whatever sign the per-step distances carry.
      _rotation = (rad)Math.Abs(_rotation.Value);
      _samples = samples;
      return _samples;
    }

    /// <summary>
    /// Returns the position at the given parameter.
    /// </summary>
    public abstract JointPositions PositionAt(double parameter);
  }
}
