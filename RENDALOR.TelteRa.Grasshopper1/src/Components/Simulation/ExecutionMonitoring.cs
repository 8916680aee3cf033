namespace RENDALOR.TelteRa.Grasshopper1.Components.Simulation;

using RENDALOR.Alerts;
using RENDALOR.Communications;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Executors;
using RENDALOR.Reflection.Attributes;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects;
using RENDALOR.Simulation;
using RENDALOR.Spatial;
using RENDALOR.UI.Display;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Electrical;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Time;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

public static class ExecutionMonitoring
{
    #region FUNCTION SETS GUID'S

    private const string MechanismStateSet = "{F97784E6-05D1-4621-83F8-71CC8F0B959E}";
    private const string SignalStateSet    = "{1A981686-BBFB-4C6D-AF51-4F44D5E4B3F2}";

    #endregion

    /// <summary>
    /// Get the real-time states of the <see cref="Joint"/>'s of a <see cref="Mechanism"/>.
    /// </summary>
    /// <param name="solution">The <see cref="Solution"/>.</param>
    /// <param name="mechanism">The target <see cref="Mechanism"/>.</param>
    /// <param name="alias">The <see cref="Joint"/>'s <see cref="Alias"/>.</param>
    /// <param name="type">The <see cref="Joint"/>'s <see cref="JointType"/>.</param>
    /// <param name="location">The <see cref="Joint"/>'s <see cref="MatrixFrame"/> in world coordinates.</param>
    /// <param name="position">The <see cref="Joint"/>'s <see cref="Position"/> in meters or radians as appropriate.</param>
    /// <param name="speed">The <see cref="Joint"/>'s <see cref="Speed"/> in meters per second or radians per second as appropriate.</param>
    /// <param name="acceleration">The <see cref="Joint"/>'s <see cref="Acceleration"/> in meters per second squared or  radians per second squared as appropriate.</param>
    [FunctionSuite("{8B13F1A3-45B4-4F36-BE06-7F719BEEA9F8}")]
    [FunctionSet(MechanismStateSet, "Mechanism State", "MechanismState", "Retrieves the state properties of a mechanism.", 0, "", null)]
    [FunctionSet("{B228412A-C34A-49DC-9264-D2D315F3AF39}", "Joint States", "JointStates", "Retrieves the state properties of the joints of a mechanism.", 0, "", MechanismStateSet)]
    [Function("{6D1D9804-ADEC-4344-9FC9-94A1B07ED804}", "Joint States", "JointStates")]
    [Licensed]
    public static void GetMechanismJointStates
    (
        [Default(null)] Solution     solution,
        [Default(null)] Mechanism    mechanism,
                out             List<string> alias, 
                out             List<JointType>type, 
                out             List<MatrixFrame> location,
                out             List<double> position,
                out             List<double> speed,
                out             List<double> acceleration
    )
    {
        if(mechanism is null)
        {
            alias = null;
            type = null;
            location = null;
            position= null;
            speed = null;
            acceleration = null;
            return;
        }

        var joints = mechanism.ActiveJoints;

        int count;
        // A null active joints collection is treated the same as an empty one.
        if (joints is null) count = 0; else count = joints.Count;

        // With no active joints every output is null instead of an empty list, matching the null
        // mechanism case above.
        if (count <= 0)
        {
            alias        = null;
            type         = null;
            location     = null;
            position     = null;
            speed        = null;
            acceleration = null;
            return;
        }

        // Every list is presized to the joint count and filled in the same loop, so index i refers
        // to the same joint in each output.
        alias        = new List<string>      (count);
        type         = new List<JointType>   (count);
        location     = new List<MatrixFrame> (count);
        position     = new List<double>      (count);
        speed        = new List<double>      (count);
        acceleration = new List<double>      (count);

        // Position, speed and acceleration are taken as bare doubles, so their unit, linear or
        // angular, depends on the joint type at the same index.
        foreach (var joint in joints)
        {
            alias       .Add(joint.Identity.Alias);
            type        .Add(joint.Type);
            location    .Add(joint.LocationInWorld());
            position    .Add(joint.Position    .ToDouble());
            speed       .Add(joint.Speed       .ToDouble());
            acceleration.Add(joint.Acceleration.ToDouble());
        }
    }

    /// <summary>
    /// Get the real-time states of the <see cref="Segment"/>'s of a <see cref="Mechanism"/>.
    /// </summary>
    /// <param name="solution">The <see cref="Solution"/>.</param>
    /// <param name="mechanism">The target <see cref="Mechanism"/>.</param>
    /// <param name="alias">The <see cref="Segment"/>'s <see cref="Alias"/>.</param>
    /// <param name="location">The <see cref="Segment"/>'s <see cref="MatrixFrame"/> in world coordinates.</param>
    /// <param name="body">The <see cref="Segment"/>'s <see cref="Mesh"/> body.</param>
    /// <param name="color">The <see cref="Segment"/>'s body <see cref="DisplayMaterial"/>.</param>
    [FunctionSet(MechanismStateSet)]
    [FunctionSet("{A0399397-EBF9-483C-BCEB-675D2C1EECC4}", "Segment States", "SegmentStates", "Retrieves the state properties of the segments of a mechanism.", 1, "", MechanismStateSet)]
    [Function("{FDE5F7C6-59C0-43F8-86DB-5D7F8ED45572}", "Segment States", "SegmentStates")]
    [Licensed]
    public static void GetSegmentStates
    (
        [Default(null)] Solution              solution,
        [Default(null)] Mechanism             mechanism,
                out             List<string>          alias,
                out             List<MatrixFrame>     location,
                out             DataTree<GH_Mesh>     body,
                out             DataTree<GH_Material> color
    )
    {
        if (mechanism is null)
        {
            alias    = null;
            location = null;
            body     = null;
            color    = null;
            return;
        }

        alias    = new List<string>();
        location = new List<MatrixFrame>();
        body     = new DataTree<GH_Mesh>();
        color    = new DataTree<GH_Material>();

        // The branch index advances for every segment, even one with no body, so the tree path {i}
        // always lines up with alias[i] and location[i], and bodiless segments leave an empty
        // branch.
        int branch = 0;

        foreach (var segment in mechanism.Segments)
        {
            alias       .Add(segment.Identity.Alias);
            location    .Add(segment.LocationInWorld());

            if (RENDALOR.TelteRa.Grasshopper1.Runtime.GrasshopperSession.Current.Visuals.TryGetVisual(segment, out var visual))
            {
                if (visual is PartVisual partVisual)
                {
                    if (partVisual.HasBody)
                    {
                        // The cache is built before ActuatedBody and BodyMaterials are read, so
                        // both reflect the current actuated pose.
                        partVisual.EnsureCache();

                        var path = new GH_Path(branch);

                        // Meshes and materials share the segment's path, and each material pairs
                        // with the mesh at the same position.
                        body  .AddRange(partVisual.ActuatedBody.Select(m => new GH_Mesh    (m)), path);
                        color .AddRange(partVisual.BodyMaterials.Select(m => new GH_Material(m)), path);
                    }
                }
            }

            branch++;
        }
    }

    /// <summary>
    /// Get the real-time states of the <see cref="Connection"/>'s of a <see cref="Mechanism"/>.
    /// </summary>
    /// <param name="solution">The <see cref="Solution"/>.</param>
    /// <param name="mechanism">The target <see cref="Mechanism"/>.</param>
    /// <param name="alias">The <see cref="Connection"/>'s <see cref="Alias"/>.</param>
    /// <param name="location">The <see cref="Connection"/>'s <see cref="MatrixFrame"/> in world coordinates.</param>
    /// <param name="isEndpoint">True if the <see cref="Connection"/> is an endpoint.</param>
    /// <param name="isActiveEndpoint">True if the <see cref="Connection"/> is the active endpoint.</param>
    [FunctionSet(MechanismStateSet)]
    [FunctionSet("{BE59EBFD-FF02-4A03-9CC9-41858D28F237}", "Connection States", "ConnectionStates", "Retrieves the state properties of the connections of a mechanism.", 2, "", MechanismStateSet)]
    [Function("{A43F773B-185D-46EB-9526-E089F0FE85DF}", "Connection States", "ConnectionStates")]
    [Licensed]
    public static void GetConnectionStates
    (
        [Default(null)] Solution         solution,
        [Default(null)] Mechanism        mechanism,
                out             List<string>     alias, 
                out             List<MatrixFrame>location,
                out             List<bool>       isEndpoint,
                out             List<bool>       isActiveEndpoint
    )
    {
        if (mechanism is null)
        {
            alias            = null;
            location         = null;
            isEndpoint       = null;
            isActiveEndpoint = null;
            return;
        }

        alias            = new List<string>();
        location         = new List<MatrixFrame>();
        isEndpoint       = new List<bool>();
        isActiveEndpoint = new List<bool>();

        foreach (var connection in mechanism.Connections)
        {
            alias.Add(connection.Identity.Alias);
            location.Add(connection.Target.LocationInWorld());
            isEndpoint.Add(connection.IsEndPoint);
            // A connection is marked active only when it equals the mechanism's active endpoint.
            // The conditional access there is redundant after the null check above.
            isActiveEndpoint.Add(Equals(connection, mechanism ?.ActiveEndPoint));
        }
    }

    /// <summary>
    /// Get the real-time state of the <see cref="Mechanism.ActiveEndPoint"/> of a <see cref="Mechanism"/>.
    /// </summary>
    /// <param name="solution">The <see cref="Solution"/>.</param>
    /// <param name="mechanism">The target <see cref="Mechanism"/>.</param>
    /// <param name="alias">The <see cref="Mechanism.ActiveEndPoint"/>'s <see cref="Alias"/>.</param>
    /// <param name="location">The <see cref="Mechanism.ActiveEndPoint"/>'s <see cref="MatrixFrame"/> in world coordinates.</param>
    /// <param name="relativeLocation">The <see cref="Mechanism.ActiveEndPoint"/>'s <see cref="MatrixFrame"/> in relative to its reference <see cref="MatrixFrame"/> in world coordinates.</param>
    /// <param name="space">The <see cref="MotionSpace"/>.</param>
    /// <param name="reference">The reference <see cref="Object"/>.</param>
    /// <param name="referenceLocation">The reference <see cref="Object"/>'s <see cref="MatrixFrame"/> in world coordinates.</param>
    /// <param name="positionSpeed">The linear <see cref="Speed"/>.</param>
    /// <param name="orientationSpeed">The angular <see cref="Speed"/>.</param>
    /// <param name="positionAcceleration">The linear <see cref="Acceleration"/>.</param>
    /// <param name="orientationAcceleration">The angular <see cref="Acceleration"/>.</param>
    [FunctionSet("{5BEA0781-E830-438D-9E47-F25B961730FF}", "Endpoint State", "EndpointState", "Retrieves the state properties of the active endpoint (TCP) of a mechanism.", 3, "", MechanismStateSet)]
    [FunctionSet(MechanismStateSet)]
    [Function("{94457D73-7D74-4506-BE8E-F1580374E4CE}", "Endpoint State", "EndpointState")]
    [Licensed]
    public static void GetActiveEndpointState
    (
        [Default(null)] Solution           solution,
        [Default(null)] Mechanism          mechanism,
                out             string             alias,
                out             MotionSpace        space,
                out             MatrixFrame        location,
                out             MatrixFrame        relativeLocation,
                out             Reference          reference,
                out             MatrixFrame        referenceLocation,
                out             LinearSpeed        positionSpeed,
                out             AngularSpeed       orientationSpeed,
                out             LinearAcceleration positionAcceleration,
                out             AngularAcceleration orientationAcceleration
    )
    {
        Sample sample;

        if (solution is null) sample = null; else
        {
            // The endpoint state comes from the procedure whose actor is this mechanism. Only the
            // first match is used, and every link in the chain may be null, leaving no sample.
            var procedure = solution       .
                            ControlGroup   ?.
                            Executor       ?.
                            Procedures     ?.
                            FirstOrDefault (p => Equals(p.Actor, mechanism));

            // The current motion sample holds the solved values the simulation produces. Joint and
            // segment states instead read the mechanism objects directly.
            sample = procedure ?.Executor?.CurrentMotionSample;
        }

        // A mechanism with no active endpoint gives a null alias. A null mechanism gives a null
        // alias.
        alias                    = mechanism ?.ActiveEndPoint?.ToString();
        // With no sample the motion space falls back to the enum's zero value rather than null,
        // because MotionSpace is a value type.
        space                    = sample    ?.MotionSpace ?? 0;
        // Each frame is wrapped in a new MatrixFrame only when present, so a missing sample or
        // missing position gives null instead of throwing.
        location                 = sample    ?.SolvedPosition           == null ? null : new MatrixFrame(sample.SolvedPosition);
        relativeLocation         = sample    ?.SolvedRelativePosition   == null ? null : new MatrixFrame(sample.SolvedRelativePosition);
        reference                = sample    ?.Reference;
        // The reference location is the programmed position, while the endpoint locations above
        // are solved positions.
        referenceLocation        = sample    ?.ProgrammedReferencePosition == null ? null : new MatrixFrame(sample.ProgrammedReferencePosition);
        // The pattern match both tests for null and binds the value before the cast, so every
        // absent link in the chain gives a null output.
        positionSpeed            = sample    ?.SolvedMotionState        ?.PositionSpeed is { } linearSpeed ? (LinearSpeed)linearSpeed : null;
        orientationSpeed         = sample    ?.SolvedMotionState        ?.OrientationSpeed is { } angularSpeed ? (AngularSpeed)angularSpeed : null;
        positionAcceleration     = sample    ?.SolvedMotionState        ?.PositionAcceleration is { } linearAcceleration ? (LinearAcceleration)linearAcceleration : null;
        orientationAcceleration  = sample    ?.SolvedMotionState        ?.OrientationAcceleration is { } angularAcceleration ? (AngularAcceleration)angularAcceleration : null;
    }

    /// <summary>
    /// Get the real-time state of a digital <see cref="ElectricSignal"/>.
    /// </summary>
    /// <param name="solution">The <see cref="Solution"/>.</param>
    /// <param name="signal">The target <see cref="ElectricSignal"/>.</param>
    /// <param name="state">The <see cref="ElectricSignal.State"/> output.</param>
    [FunctionSet(SignalStateSet)]
    [FunctionSet("{6255D1B9-E4D1-490B-9EF8-EC5207554FE7}", "Digital Signal State", "DigitalState", "Retrieves the state properties of a digital electric signal.", 0, "", SignalStateSet)]
    [Function("{83F8BD8B-8976-493F-BB60-AEFDAC175E75}", "Digital Signal State", "DigitalState")]
    [Licensed]
    public static void GetSignalState
    (
        [Default(null)] Solution       solution,
        [Default(null)] ElectricSignal signal,
                out             bool            state
    )
    {
        // A digital signal counts as on only when its value equals the top of its range exactly.
        // Any lower value, and a null signal, read as off.
        state = signal is not null && Equals(signal.State.Value, signal.State.Range.Max);
    }


    /// <summary>
    /// Get the real-time state of an analog <see cref="ElectricSignal"/>.
    /// </summary>
    /// <param name="solution">The <see cref="Solution"/>.</param>
    /// <param name="signal">The target <see cref="ElectricSignal"/>.</param>
    /// <param name="tension">The <see cref="ElectricTension"/> output.</param>
    /// <param name="min">The <see cref="ElectricTension"/> range minimum output.</param>
    /// <param name="max">The <see cref="ElectricTension"/> range maximum output.</param>
    [FunctionSuite("{8B13F1A3-45B4-4F36-BE06-7F719BEEA9F8}")]
    [FunctionSet("{CF856B77-C99C-49EB-A166-3570A9BA63D0}", "Analog Signal State", "AnalogState", "Retrieves the state properties of an analog electric signal.", 1, "", SignalStateSet)]
    [FunctionSet(SignalStateSet, "Electric Signal State", "SignalState", "Retrieves the state properties of an electric signal.", 1, "", null)]
    [Function("{768E8CE5-7904-491B-8A02-FF71FA947DE8}", "Analog Signal State", "AnalogState")]
    [Licensed]
    public static void GetSignalState
    (
        [Default(null)] Solution        solution,
        [Default(null)] ElectricSignal  signal,
                out             ElectricTension tension,
                out             ElectricTension min,
                out             ElectricTension max
    )
    {
        tension    = signal?.State;
        // Both bounds go null when the signal is null, so all three outputs are null together.
        min        = signal?.State.Range.Min is { } rangeMin ? (ElectricTension)rangeMin : null;
        max        = signal?.State.Range.Max is { } rangeMax ? (ElectricTension)rangeMax : null;
    }


    /// <summary>
    /// Get the real-time state of a <see cref="Part"/>.
    /// </summary>
    /// <param name="solution">The <see cref="Solution"/>.</param>
    /// <param name="part">The target <see cref="Part"/>.</param>
    /// <param name="location">The <see cref="Part"/>'s <see cref="MatrixFrame"/> in world coordinates.</param>
    /// <param name="body">The <see cref="Part"/>'s <see cref="Mesh"/> body.</param>
    /// <param name="color">The <see cref="Part"/>'s body <see cref="DisplayMaterial"/>.</param>
    [FunctionSuite("{8B13F1A3-45B4-4F36-BE06-7F719BEEA9F8}")]
    [FunctionSet("{98938EFC-1316-4463-9650-3B81E05791DC}", "Part State", "PartState", "Retrieves the state properties of a part participating to the simulation.", 2, "", null)]
    [Function("{8A33B129-25CF-43D4-8958-FAC6BB3BEAC5}", "Part State", "PartState")]
    [Licensed]
    public static void GetPartState
    (
        [Default(null)] Solution              solution,
        [Default(null)] Part                  part,
                out             MatrixFrame           location,
                out             List<GH_Mesh>         body,
                out             List<GH_Material>     color
    )
    {
        // Outputs start as null, so a part with no visual or no body still gets a location but no
        // body or color.
        location = null;
        body     = null;
        color    = null;

        if (part is null) return;

        // The body comes from the session's display visual rather than the part itself, so only
        // parts with a registered PartVisual that has a body produce meshes.
        if (RENDALOR.TelteRa.Grasshopper1.Runtime.GrasshopperSession.Current.Visuals.TryGetVisual(part, out var visual))
        {
            if (visual is PartVisual partVisual)
            {
                if (partVisual.HasBody)
                {
                    partVisual.EnsureCache();

                    body  = partVisual.ActuatedBody.Select(m => new GH_Mesh    (m)).ToList();
                    color = partVisual.BodyMaterials.Select(m => new GH_Material(m)).ToList();
                }
            }
        }

        // The location is set after the body lookup and does not depend on it.
        location = part.LocationInWorld();
    }

    /// <summary>
    /// Get the real-time execution state of a <see cref="Solution"/>.
    /// </summary>
    /// <param name="solution">The target <see cref="Solution"/>.</param>
    /// <param name="duration">The <see cref="Solution"/>'s <see cref="Time"/> duration.</param>
    /// <param name="timeRatio">The <see cref="Solution"/>'s execution time ratio.</param>
    /// <param name="isExecuting">True if the <see cref="Solution"/> is executing.</param>
    /// <param name="isComplete">True if the <see cref="Solution"/> has been executed in its entirety.</param>
    /// <param name="progress">The <see cref="Solution"/>'s execution progress [0, 1].</param>
    /// <param name="time">The <see cref="Solution"/>'s current <see cref="Time"/>.</param>
    [FunctionSuite("{8B13F1A3-45B4-4F36-BE06-7F719BEEA9F8}", "Monitor", "Monitor", "Monitors the state of an object.", -1, "Monitor")]
    [FunctionCategory("f9b928a4-a70e-4df0-9958-05e8a9d626b4")]
    [FunctionSubcategory("906e695c-a038-4f92-9c12-c76afe8aadba")]
    [FunctionSet("{A8CC1C68-CED6-48AC-BA7D-DE6258B16998}", "Execution State", "ExecutionState", "Retrieves the execution state properties from an executed solution.", 3, "", null)]
    [Function("{0426EFCD-1B7E-4247-8A33-F0B94B59BE22}", "Execution State", "ExecutionState")]
    [Licensed]
    public static void GetExecutionState
    (
        [Default(null)] Solution          solution,
                out             Time              duration,
                out             double            timeRatio,
                out             bool              isExecuting,
                out             bool              isComplete,
                out             double            progress,
                out             Time              time
    )
    {
        ControlGroupExecutor executor;

        // A null solution, or one with no control group, leaves the executor null. Every output
        // then falls back to null, 0 or false.
        if (solution is null) executor = null; else
        {
            executor = solution.ControlGroup?.Executor;
        }

        // Duration is the longest procedure duration, because the control group's procedures run
        // side by side and the run ends with the last one. Max throws on an empty procedure list,
        // so an executor with no procedures fails here rather than yielding a null duration.
        duration      = executor is null ? null : (Time)executor.Procedures.Max(p => p.Duration);
        timeRatio     = executor?.TimeRatio ?? 0;
        isExecuting   = executor?.IsExecuting ?? false;
        isComplete    = executor?.IsExecutionComplete ?? false;
        time          = executor?.ExecutionTime is { } executionTime ? (Time)executionTime : null;

        // Progress is the elapsed execution time over the longest duration, for example 3 s of a
        // 12 s run gives 0.25. Either value missing yields 0 rather than null, so the output
        // always holds a number.
        progress      = duration == null || time == null ? 0 : time.ToDouble() / duration.ToDouble();

        // The executor clock can run past the last procedure's end, so the ratio is capped to keep
        // progress within [0, 1]; for example 13 s over 12 s would give about 1.08 and is reported
        // as 1.
        if(progress > 1) progress = 1;

        // Time is held at the duration so it matches the capped progress. Clone gives the output
        // its own instance instead of sharing the one taken from the executor's procedures.
        if(time > duration)
        {
            time = duration.Clone();
        }
    }

    /// <summary>
    /// Get the real-time execution state of a <see cref="Procedure"/>.
    /// </summary>
    /// <param name="solution">The <see cref="Solution"/>.</param>
    /// <param name="procedure">The target <see cref="Procedure"/>.</param>
    /// <param name="duration">The <see cref="Procedure"/>'s <see cref="Time"/> duration.</param>
    /// <param name="executed">The list of <see cref="Procedure"/>'s executed <see cref="Action"/>'s names.</param>
    /// <param name="executing">The name of <see cref="Procedure"/>'s being executed <see cref="Action"/>.</param>
    /// <param name="isWaiting">True if the execution of the <see cref="Procedure"/> is waiting.</param>
    /// <param name="isComplete">True if the <see cref="Procedure"/> has been executed in its entirety.</param>
    /// <param name="progress">The <see cref="Procedure"/>'s execution progress [0, 1].</param>
    /// <param name="time">The <see cref="Procedure"/>'s current <see cref="Time"/>.</param>
    /// <param name="notifications">The list of <see cref="Alert"/>'s during the execution of the <see cref="Procedure"/>.</param>
    [FunctionSuite("{8B13F1A3-45B4-4F36-BE06-7F719BEEA9F8}")]
    [FunctionSet("{236C3D5B-CF86-47E6-AE07-33AE4EDB5DE5}", "Procedure State", "ProcedureState", "Retrieves the execution state properties of a procedure.", 4, "", null)]
    [Function("{168FCE4C-99F5-45E2-88B4-1FDDB935124A}", "Procedure State", "ProcedureState")]
    [Licensed]
    public static void GetProcedureState
    (
        [Default(null)] Solution          solution,
        [Default(null)] Procedure         procedure,
                out             Time              duration,
                out             List<string>      executed,
                out             string            executing,
                out             bool              isWaiting,
                out             bool              isComplete,
                out             double            progress,
                out             Time              time,
                out             List<string>      notifications
    )
    {
        ProcedureExecutorBase executor;

        // A null procedure or executor gives null duration, lists and time, with false flags and 0
        // progress.
        if (procedure is null) executor = null; else
        {
            executor = procedure.Executor;
        }

        duration      = procedure?.Duration is { } procedureDuration ? (Time)procedureDuration : null;
        // Visited actions are listed by their string form, in the order the executor keeps them.
        executed      = executor?.VisitedActions?.Select(s => s.ToString())?.ToList();
        executing     = executor?.CurrentAction?.ToString();
        isWaiting     = executor?.IsBlocked ?? false;
        // A null executor compares as not equal to Completed, so a missing procedure reads as
        // incomplete rather than null.
        isComplete    = executor?.State == ProcedureVisitState.Complete;
        time          = executor?.CurrentVisitTime is { } visitTime ? (Time)visitTime : null;
        // Same ratio as for a whole run, but against this procedure's own duration and visit time,
        // for example 2 s of an 8 s procedure gives 0.25.
        progress      = duration == null || time == null ? 0 : time.ToDouble() / duration.ToDouble();
        // The visit time can pass the procedure's duration, so the ratio is capped at 1. Unlike
        // the run state, the time output itself is not held at the duration.
        if(progress > 1) progress = 1;
        // Notifications are read from the current motion sample only, so they reflect that sample
        // rather than the whole run.
        notifications = executor?.CurrentMotionSample?.Notifications?.Select(n => n.ToString())?.ToList();
    }
}
