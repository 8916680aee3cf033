  using RENDALOR.Linguistics.DataExtraction;
  using RENDALOR.Linguistics.Export;
  using RENDALOR.Motion.Settings;
  using Target = RENDALOR.Linguistics.DataExtraction.Target;
  using RENDALOR.Procedures.Actions;
  using RENDALOR.Procedures.Solvers;
  using RENDALOR.Units.Acceleration;
  using RENDALOR.Units.Angle;
  using RENDALOR.Units.Length;
  using RENDALOR.Units.Speed;

namespace RENDALOR.Linguistics.Rendering
{
  /// <summary>
  ///   Defines a base instruction for <see cref="MotionAction" />s.
  /// </summary>
  /// <seealso cref="MotionAction" />
  public abstract class MotionInstruction : Instruction<MotionAction>
  {
    /// <summary>
    ///   Instantiates a new instance of the <see cref="MotionInstruction" /> class.
    /// </summary>
    /// <param name="action">The defining procedure action.</param>
    public MotionInstruction(MotionAction action) : base(action)
    { }

    /// <summary>
    ///   Gets or sets the tool to use with this motion, as defined from the procedure action.
    /// </summary>
    /// <seealso cref="Tool" />
    protected Tool Tool { get; set; }

    /// <summary>
    ///   Gets or sets a reference frame (user frame) to use with this motion, as defined from the procedure action.
    /// </summary>
    /// <seealso cref="Reference" />
    protected Reference Reference { get; set; }

    /// <summary>
    ///   Gets or sets the synchronization settings to use for this motion, as defined from the procedure action.
    /// </summary>
    /// <seealso cref="SyncSettings" />
    protected SyncSettings Sync { get; set; }

    /// <summary>
    ///   Gets or sets the motion space, as defined in the procedure action.
    /// </summary>
    /// <seealso cref="MotionSpace" />
    protected MotionSpace Space { get; set; }

    /// <summary>
    ///   Gets or sets the motion target, as defined in the procedure action.
    /// </summary>
    /// <seealso cref="Target" />
    protected Target Target { get; set; }

    /// <summary>
    ///   Gets or sets whether the motion is an arc.
    /// </summary>
    protected bool IsArc { get; set; }

    /// <summary>
    ///   Gets or sets the waypoint, in case this motion is an arc, as defined in the procedure action.
    /// </summary>
    /// <seealso cref="Waypoint" />
    protected Target Waypoint { get; set; }

    /// <summary>
    ///   Gets or sets the motion speed settings, as defined from the procedure action.
    /// </summary>
    /// <seealso cref="SpeedSettings" />
    protected SpeedSettings Speed { get; set; }

    /// <summary>
    ///   Gets or sets the motion acceleration settings, as defined from the procedure action.
    /// </summary>
    /// <seealso cref="AccelerationSettings" />
    protected AccelerationSettings Acceleration { get; set; }
    
    /// <summary>
    ///   Gets or sets the motion blend settings, as defined from the procedure action.
    /// </summary>
    /// <seealso cref="BlendSettings" />
    protected BlendSettings Blend { get; set; }

    /// <summary>
    ///   Gets whether this instruction defines arc paths such that the waypoint is defined at the end of a movement.
    /// </summary>
    protected virtual bool ArcsRequireMiddles => false;
    
    /// <summary>
    ///   Gets or sets a value whether this instruction represents the last motion of a synchronized sequence.
    /// </summary>
    public virtual bool IsSequenceEnd { get; set; }

    /// <inheritdoc />
    public override string ToString() => $"MOTION {Action}";

    /// <inheritdoc />
    public override void PopulateVariables(ILanguageExporter exporter)
    {
      // Target and Reference are rebuilt on every call, so repeated population reflects the
      // current state of the action.
      Target = new Target(Action);
      Reference = new Reference(Action);

      // Tool and IsSequenceEnd are only set for synchronous actions; for other actions they keep
      // whatever value they held before.
      if (Action.IsSynchronous)
      {
        Tool = new Tool(Action.KinematicActor);

        IsSequenceEnd = ProcedureSolverBase.IsActionSequenceTerminator(Action, false);
      }

      // The user settings are cloned so that swapping in solved values below never changes the
      // action's own settings.
      Speed = (SpeedSettings)Action.Settings.SpeedSettings.Clone();

      // The rule for each speed field is that a value the user set is replaced by the solver's
      // value, and a field left null stays null. So the rendered output only carries values the
      // user asked for, but those values come out solved.
      if (Speed.JointSpeeds != null)
        Speed.JointSpeeds = Action.SolvedSettings.SpeedSettings.JointSpeeds;

      if (Speed.PositionSpeed != null)
        Speed.PositionSpeed = Action.SolvedSettings.SpeedSettings.PositionSpeed;

      if (Speed.OrientationSpeed != null)
        Speed.OrientationSpeed = Action.SolvedSettings.SpeedSettings.OrientationSpeed;

      
      // Acceleration follows the same clone-then-replace rule as speed, applied to each
      // acceleration and deceleration field.
      Acceleration = (AccelerationSettings)Action.Settings.AccelerationSettings.Clone();

      if (Acceleration.JointAccelerations != null)
        Acceleration.JointAccelerations = Action.SolvedSettings.AccelerationSettings.JointAccelerations;

      if (Acceleration.PositionAcceleration != null)
        Acceleration.PositionAcceleration = Action.SolvedSettings.AccelerationSettings.PositionAcceleration;

      if (Acceleration.PositionDeceleration != null)
        Acceleration.PositionDeceleration = Action.SolvedSettings.AccelerationSettings.PositionDeceleration;

      if (Acceleration.OrientationAcceleration != null)
        Acceleration.OrientationAcceleration = Action.SolvedSettings.AccelerationSettings.OrientationAcceleration;

      if (Acceleration.OrientationDeceleration != null)
        Acceleration.OrientationDeceleration = Action.SolvedSettings.AccelerationSettings.OrientationDeceleration;

      // Sync is shared by reference rather than cloned, so it must be treated as read-only here.
      Sync = Action.Sync;

      // Blend follows the same rule again: only blend fields set by the user are carried over,
      // with their solved values.
      Blend = (BlendSettings)Action.Settings.BlendSettings.Clone();

      if (Blend.PositionBlend != null)
        Blend.PositionBlend = Action.SolvedSettings.BlendSettings.PositionBlend;

      if (Blend.OrientationBlend != null)
        Blend.OrientationBlend = Action.SolvedSettings.BlendSettings.OrientationBlend;

      if (Blend.OrientationRadiusBlend != null)
        Blend.OrientationRadiusBlend = Action.SolvedSettings.BlendSettings.OrientationRadiusBlend;

      Space = Action.Settings.Space;

      // Only Cartesian motions can be arcs; a joint-space motion is never treated as an arc,
      // whatever its target says.
      IsArc = Space == MotionSpace.Cartesian && Helpers.IsArc(Action.Settings.Target);
      // Waypoint is only assigned for arcs, so when a motion is not an arc it keeps any earlier
      // value. ArcsRequireMiddles lets a derived instruction choose where the waypoint is placed.
      if (IsArc)
        Waypoint = new Target(Action, true, ArcsRequireMiddles);
    }
  }
}
