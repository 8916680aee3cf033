/*
 * Static functions build a one-action Procedure around an AssemblyAction whose settings carry an
 * AssemblyOperation and the mechanisms involved. CreateProcedure wraps the action as the root
 * vertex and refreshes the simulation graph. At run time Execute branches on the operation. It
 * connects a target to a host, disconnects a target or the current end effector, or changes the
 * host's active end point. Every change it makes uses Persistence.Simulated. Whatever the outcome,
 * it marks the action executed and its planning complete, while InitializePlanning resets planning
 * to Unplanned.
 */
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Linguistics.Export;
using RENDALOR.Motion.Planning;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units;
using Angle = RENDALOR.Units.Angle;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions;

/// <summary>
/// Represents an action that assembles one or multiple robot hierarchies. Objects can be
/// connected/disconnected. Active/end effectors, anchored objects, and anchoring surfaces
/// can be specified. Mechanisms can be added/removed. Model generation is supported.
/// </summary>
[DataContract]
public class AssemblyAction : Action<AssemblyActionSettings>, IIdentifiable, INotifyPropertyChanged, IExtensible, IGraphItem, IEquatable<IIdentifiable>, IEquatable<Identifier>, IGraphItem<Action>, ICloneable<Action>, IExecutable, IProcedureEntity, IAction, IMechanismModifyingAction, ITranslatable
{
    /// <summary>
    /// Both ChangeTool and ChangeEndPoint name this set in their FunctionSet attributes, so the two
    /// functions are grouped under one set; AttachToolSet does the same for the two AttachTool
    /// overloads.
    /// </summary>
    private const string ChangeToolSet = "e6cbb55c-a128-4c9b-87ca-72ab92764c06";
    private const string AttachToolSet = "{BDF82E7E-871C-4B4B-8209-CBF86FA942C5}";

    #region FUNCTIONS

    [Function("{B076CB5E-CB19-45D2-A61C-94ED5BB7A53F}", "Change Tool", "ChangeTool", "Changes the active tool of a robot.", 0, "")]
    [FunctionSet(ChangeToolSet, "Change Tool", "ChangeTool", "Changes the active tool of a robot.", 0, "")]
    [FunctionSuite("{9C9397CB-5844-4F1F-8F05-4B061F8F307B}", "Change Tool", "ChangeTool", "Changes the tool of a mechanism.", 3, "Change Tool")]
    [FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
    [FunctionSubcategory("29a37701-d91a-4ca0-94b3-fc6d6c1da35e")]
    public static void ChangeTool([Cached, Hidden] ref Procedure instance, [Default("Change Tool")] string alias, Mechanism mechanism, Mechanism tool, out Procedure action)
    {
        AssemblyAction assemblyAction = new(new AssemblyActionSettings(AssemblyOperation.ChangeActiveEndPoint, mechanism, tool), alias);
        // The new procedure is written to both the ref instance and the out action, so the
        // caller's instance is replaced by the same object that is returned.
        instance = (action = CreateProcedure(ref instance, alias, assemblyAction));
    }

    [Function("{F2156FB4-7367-40CE-8ABF-752C9D1062FE}", "Change Tool", "ChangeTool", "Changes the end point of a mechanism.", 1, "")]
    [FunctionSet(ChangeToolSet)]
    public static void ChangeEndPoint([Hidden] ref Procedure instance, [Default("Change End Point")] string alias, Mechanism mechanism, Connection endPoint, out Procedure action)
    {
        AssemblyAction assemblyAction = new(new AssemblyActionSettings(mechanism, endPoint), alias);
        instance = (action = CreateProcedure(ref instance, alias, assemblyAction));
    }

    [Function("{E57CC88B-CBB1-4149-9000-064986FE849D}", "Attach Tool", "AttachTool", "", 0, "")]
    [FunctionSet(AttachToolSet, "Attach Tool", "AttachTool", "Attach a tool to a mechanism.", 1, "")]
    [FunctionSuite("{9C9397CB-5844-4F1F-8F05-4B061F8F307B}")]
    public static void AttachTool([Cached, Hidden] ref Procedure instance, [Default("Attach Tool")] string alias, Mechanism mechanism, Mechanism tool, out Procedure action)
    {
        // Forwards to the full overload with asActive and onMechanism set to true and no explicit
        // connection.
        AttachTool(ref instance, alias, mechanism, tool, true, true, null, out action);
        instance = action;
    }

    [Function("{47E4678E-287E-4CDB-B254-58E235FC9582}", "Attach Tool", "AttachTool", "", 1, "")]
    [FunctionSet(AttachToolSet)]
    public static void AttachTool([Cached, Hidden] ref Procedure instance, [Default("Attach Tool")] string alias, Mechanism mechanism, Mechanism tool, [Default(true)] bool asActive, [Default(true)] bool onMechanism, [Default] Connection connection, out Procedure action)
    {
        // Builds a Connect operation, so Execute will call AddSubMechanism on the host and may
        // also set the end effector.
        AssemblyAction assemblyAction = new(new AssemblyActionSettings(AssemblyOperation.Connect, mechanism, connection, tool, asActive, onMechanism), alias);
        instance = (action = CreateProcedure(ref instance, alias, assemblyAction));
    }

    [Function("{EC25D3F3-00E4-442B-8CD1-27F4ACF3F9D5}", "Detach Tool", "DetachTool", "", 0, "")]
    [FunctionSet("{8AD67E7E-8618-426A-82E2-D54B64FD2EDE}", "Detach Tool", "DetachTool", "Detaches a tool from a mechanism.", 2, "")]
    [FunctionSuite("{9C9397CB-5844-4F1F-8F05-4B061F8F307B}")]
    public static void DetachTool([Cached, Hidden] ref Procedure instance, [Default("Detach Tool")] string alias, Mechanism mechanism, [Default] Mechanism tool, out Procedure action)
    {
        // The tool parameter may be left at its default; when the settings end up with a null
        // Target, Execute removes the host's current end effector instead of a named
        // sub-mechanism.
        AssemblyAction assemblyAction = new(new AssemblyActionSettings(AssemblyOperation.Disconnect, mechanism, tool), alias);
        instance = (action = CreateProcedure(ref instance, alias, assemblyAction));
    }
    private static Procedure CreateProcedure(ref Procedure instance, string alias, AssemblyAction action)
    {
        // The identity is taken from the incoming instance when one exists, otherwise a new one is
        // made from the alias; the alias is applied in both cases.
        var procedure = new Procedure(null, instance?.Identity ?? new Identifier(alias)) { Identity = { Alias = alias } };
        procedure.AddRootLinkedVertex(action);
        // Refreshes the simulation graph after the action becomes the root vertex, so the returned
        // procedure already includes it.
        procedure.UpdateSimulationGraph();
        return procedure;
    }

    #endregion FUNCTIONS
    #region CONSTRUCTORS

    [JsonConstructor]
    public AssemblyAction(AssemblyActionSettings settings, string alias = null) : base(settings, alias) { }
    public AssemblyAction(Procedure procedure, Action parent, AssemblyActionSettings settings, string alias = null) : base(procedure, parent, settings, alias) { }
    /// <summary>
    /// Clone calls this with keepIdentity left at its false default.
    /// </summary>
    protected internal AssemblyAction(AssemblyAction clonee, bool keepIdentity = false) : base(clonee, keepIdentity) { }

    #endregion CONSTRUCTORS
    #region PROPERTIES

    /// <summary>
    /// Uses the operation's enum name, e.g. "Connect", as the type alias.
    /// </summary>
    public override string TypeAlias { get => $"{Settings.Operation}"; }

    #endregion PROPERTIES
    #region METHODS

    public override Action Clone()
    {
        return new AssemblyAction(this);
    }

    public override string GetDescription()
    {
        // Any operation other than the three handled here throws InvalidOperationException.
        string text = Settings.Operation switch
        {
            AssemblyOperation.Connect => $"Connect {Settings.Target} to {Settings.Host}",
            AssemblyOperation.Disconnect => $"Disconnect {Settings.Target?.ToString() ?? "the current tool"} from {Settings.Host}",
            AssemblyOperation.ChangeActiveEndPoint => $"Set the active end point of {Settings.Host} to {Settings.SocketOnHost}",
            _ => throw new InvalidOperationException()
        };
        return text;
    }

    public override void InitializePlanning(ProcedureSolverBase solver)
    {
        // Execute later sets this to Complete; calling this again resets the action so it counts
        // as unplanned.
        PlanningStatus = PlanningStep.Unplanned;
    }

    public override bool Execute(ProcedureExecutorBase executor)
    {
        // A null override makes Execute fall back to Settings.LocationOnHost.
        return Execute(executor, null);
    }

    /// <summary>
    /// The executor, which this action is run by, and a frame to override the frame, where the target is to be connected to the host.
    /// </summary>
    /// <param name="executor"></param>
    /// <param name="offsetOverride"></param>
    public bool Execute(ProcedureExecutorBase executor, MatrixFrame offsetOverride)
    {
        bool result = false;
        // An explicit override frame takes precedence over the placement stored in the settings.
        MatrixFrame placement = offsetOverride ?? Settings.LocationOnHost;
        var operation = Settings.Operation;
        if (operation == AssemblyOperation.Connect)
        {
            Connection socketOnHost = Settings.SocketOnHost;
            if (socketOnHost != null)
            {
                var objectGraph = Session.Current.ObjectGraph;
                // Looks up the live Connection edge with the same identity in the current
                // session's object graph. If no edge matches, socketOnHost becomes null and the
                // fallback below applies.
                socketOnHost = objectGraph.Edges.OfType<Connection>().FirstOrDefault(e => e.Identity.Equals(socketOnHost.Identity));
            }
            // The host's active end point is used only when the target is meant to go on the host;
            // otherwise the connection stays null.
            Connection connection = socketOnHost ?? (Settings.IsTargetOnHost ? Settings.Host.ActiveEndPoint : null);
            // With no placement given, one is derived from the current world poses: the target's
            // base relative to the connection's target.
            if (placement == null && connection != null)
            {
                var rel = Settings.Target.Base.LocationInWorld().RelativeTo(connection.Target.LocationInWorld());
                placement = rel;
                var delta = rel.Position;
                // Near-coincident poses snap to identity. For example, an offset of 0.0005 with a
                // rotation distance of 0.01 rad gives MatrixFrame.Identity. An offset of 0.002
                // keeps the measured relative frame.
                if (delta.Magnitude < 0.001)
                {
                    Quaternion sourceQuat = Quaternion.Unit;
                    Quaternion targetQuat = new(rel.Rotation);
                    if (sourceQuat.DistanceTo(targetQuat) < (Angle.rad)0.017)
                        placement = MatrixFrame.Identity;
                }
            }
            // The result reflects only AddSubMechanism; the connection it reports through the out
            // parameter is discarded.
            result = Settings.Host.AddSubMechanism(Settings.Target, connection, out _, Persistence.Simulated, placement);
            // The end effector is updated after the connect call so that the target is already
            // attached when it is made active.
            if (Settings.UpdateActiveEndPoint)
                Settings.Host.SetEndEffector(Settings.Target, Persistence.Simulated, true);
        }
        else if (operation == AssemblyOperation.Disconnect)
        {
            // The end mechanism is captured before removal because RemoveEndEffector may change
            // Host.EndEffector.
            Mechanism end = Settings.Target ?? Settings.Host.EndEffector;
            bool removed;
            if (Settings.Target == null) // NOTE: Disconnect=NULL => Host.EndEffector==NULL.
                removed = Settings.Host.RemoveEndEffector(Persistence.Simulated);
            else
                removed = Settings.Host.RemoveSubMechanism(Settings.Target, Persistence.Simulated);
            result = removed;
            // When a placement is known, it is written onto the first incoming edge of the removed
            // mechanism's base, setting where that edge now sits on its source.
            if (placement != null)
            {
                var existingEdge = Session.Current.ObjectGraph.InEdges(end.Base).First();
                existingEdge.LocationOnSource = placement;
            }
        }
        else if (operation == AssemblyOperation.ChangeActiveEndPoint)
        {
            // A named target becomes the end effector. Without one, the host's active end point is
            // set either to SocketOnHost or to a new connection built from the current end point's
            // source with the computed placement.
            if (Settings.Target != null)
                Settings.Host.SetEndEffector(Settings.Target, Persistence.Simulated, true);
            else
                Settings.Host.SetActiveEndPoint(Settings.SocketOnHost ?? new Connection(Settings.Host.ActiveEndPoint.Source as Reference, null, placement), Persistence.Simulated);
            // This branch reports success unconditionally.
            result = true;
        }
        // The action is marked executed and planned even when the Connect or Disconnect call
        // returned false.
        IsExecutionComplete = true;
        PlanningStatus = PlanningStep.Complete;
        return result;
    }

    #endregion METHODS
}
