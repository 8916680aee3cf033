/*
 * Clones a mechanism with its parts, joints, nested sub-mechanisms and end points, and routes the
 * choice of active end point through the mechanism's tree of sub-mechanisms. The internal Clone
 * fills vertex and edge maps from originals to copies, then hands them to the recursive protected
 * Clone, which rebuilds the host and reuses the same maps for every nested sub-mechanism.
 * SetActiveEndPoint, EnsureEndPoint and SetEndEffector work together: choosing an end point inside
 * a sub-mechanism makes that sub-mechanism the end effector. The AddVertex and RemoveVertex
 * overrides keep the _segments list of parts in step with the graph.
 */
using RENDALOR.Catalogs;
using RENDALOR.Control;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Helpers;
using RENDALOR.Motion;
using RENDALOR.Objects.Mechanisms.History;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using Newtonsoft.Json;
using QuikGraph;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Objects.Mechanisms
{
    /// <summary>
    ///     A mechanism represents a serial sequence of mechanically linked segments see
    ///     https://en.wikipedia.org/wiki/Mechanism_(engineering).
    /// </summary>
    public partial class Mechanism : ObjectGraph, IControllableObject
    {
        /// <summary>
        /// The edges leading from the base to the active end point, base first, the end point
        /// last; empty without an active end point.
        /// </summary>
        public List<IObjectGraphEdge> EndToEndJointPath()
        {
            var path = new List<IObjectGraphEdge>();
            var visited = new HashSet<IObjectGraphVertex>();
            IObjectGraphEdge edge = ActiveEndPoint;
            // The visited set stops the backward walk if in-edges form a cycle, so the loop always
            // ends even when Base is never reached.
            while (edge != null && visited.Add(edge.Source))
            {
                // Each step moves one edge closer to the base, so inserting at the front gives
                // base-first order; for a chain Base→A→B ending at B, the result is [Base→A, A→B].
                path.Insert(0, edge);
                if (Equals(edge.Source, Base))
                    break;
                // Only the first in-edge of a vertex is followed, so where several edges lead into
                // a vertex just one branch is traced; a vertex with no in-edges ends the path
                // early without reaching Base.
                edge = ContainsVertex(edge.Source) && TryGetInEdges(edge.Source, out var inEdges) ? inEdges.FirstOrDefault() : null;
            }

            return path;
        }

        #region Constructors

        internal virtual Procedure Connect(Part part, GraphOperation action,
          Procedure procedure = null)
        {
            // The procedure's identifier is the action's description converted to Pascal case.
            var identifier = new Identifier(StringHelpers.ApplyStringConvention(
              GraphOperationDescriptions.Description(action), StringConvention.Pascal));

            // An existing procedure is not extended; it is wrapped as the single child of a new
            // procedure carrying the same identifier.
            var connectProcedure = procedure == null
              ? new Procedure(identifier)
              : new Procedure(new List<Procedure> {procedure}, identifier, true);

            // The action targets the session-wide object graph, with this mechanism as owner and
            // the given part as its only vertex.
            var graphAction = new ObjectGraphAction(
              new ObjectGraphActionSettings(Session.Current.ObjectGraph, action, this, false, null,
                new IObjectGraphVertex[] {part}), null);

            connectProcedure.AddRootLinkedVertex(graphAction, false);
            return connectProcedure;
        }

        #endregion Constructors

        #region Overrides

        public override ObjectGraph Clone()
        {
            return Clone(retainGuid: false);
        }

        public virtual Mechanism Clone(bool retainGuid)
        {
            return Clone(out _, out _, out _, retainGuid);
        }

        #endregion Overrides

        #region Private

        protected virtual Mechanism CloneWithoutContent(bool retainGuid)
        {
            // Only the identity and settings are copied here; vertices, edges and sub-mechanisms
            // are added later by the protected Clone.
            var mechanism = new Mechanism(Identity.Clone(retainGuid))
                            {MaintainSessionGraph = MaintainSessionGraph, EnforceJointMapping = EnforceJointMapping};

            if (IsExtended)
            {
                // The new PropertyManager is built from this mechanism's extension properties but
                // bound to the copy as its owner.
                mechanism._extensionProperties = new PropertyManager(ExtensionProperties, mechanism);
            }

            mechanism.MaintainSerializedContentIdentity = MaintainSerializedContentIdentity;
            return mechanism;
        }

        #endregion Private

        #region Clone

        internal Mechanism Clone(out Dictionary<IObjectGraphVertex, IObjectGraphVertex> vertices,
          out Dictionary<IObjectGraphEdge, IObjectGraphEdge> edges, out Dictionary<Mechanism, Mechanism> subMechanisms,
          bool retainGuid = false, RepresentationLevel? maximumFidelity = RepresentationLevel.High,
          Mechanism host = null)
        {
            vertices = new Dictionary<IObjectGraphVertex, IObjectGraphVertex>();

            // Only Part vertices are cloned at this point, at the requested fidelity; any other
            // vertex must reach the map through base.Clone, or the lookup in the protected Clone
            // throws.
            foreach (var part in Vertices.OfType<Part>())
            {
                vertices[part] = part.Clone(maximumFidelity);
            }

            edges = new Dictionary<IObjectGraphEdge, IObjectGraphEdge>();
            subMechanisms   = new Dictionary<Mechanism, Mechanism>();
            var mechanism   = CloneWithoutContent(retainGuid);
            mechanism.MaintainSessionGraph = MaintainSessionGraph;
            // The maps are passed by ref so base.Clone can add its own vertex and edge entries
            // before they are used below.
            base.Clone(mechanism, ref vertices, ref edges);

            // When a host is supplied, the content goes into that host and the mechanism created
            // above is left unused.
            return Clone(ref vertices, ref edges, ref subMechanisms, retainGuid, host ?? mechanism);
        }

        protected virtual Mechanism Clone(ref Dictionary<IObjectGraphVertex, IObjectGraphVertex> vertices,
          ref Dictionary<IObjectGraphEdge, IObjectGraphEdge> edges,
          ref Dictionary<Mechanism, Mechanism> subMechanisms, bool retainGuid, Mechanism host = null)
        {
            // This is restored onto the host at the end; when no host was given it stays false, so
            // a host created here finishes with MaintainSessionGraph off.
            var maintainSessionGraph = false;

            if (host == null)
            {
                host = CloneWithoutContent(retainGuid);
            }
            else
            {
                maintainSessionGraph = host.MaintainSessionGraph;
                // The host temporarily adopts this mechanism's setting, so AddVertex below mirrors
                // vertices into the session graph only if the original did.
                host.MaintainSessionGraph = MaintainSessionGraph;
            }

            // Every vertex and edge of this mechanism must already be a key in the maps; a missing
            // one throws KeyNotFoundException.
            foreach (var v in Vertices)
            {
                host.AddVertex(vertices[v]);
            }

            foreach (var e in Edges)
            {
                var edge = edges[e];
                host.AddEdge(edge);

                // A copied joint would still point at the original driver, so it is repointed to
                // the driver's copy; drivers outside this clone keep their original reference.
                if (edge is Joint joint && joint.Driver != null && edges.TryGetValue(joint.Driver, out var driverEdge))
                {
                    joint.Driver = (Joint)driverEdge;
                }
            }

            foreach (var subMechanismToGraph in SubMechanisms)
            {
                // The shared dictionary makes a sub-mechanism reached twice get cloned once, so
                // both references lead to the same copy.
                if (!subMechanisms.TryGetValue(subMechanismToGraph.Key, out var subMechanism))
                {
                    // The sub-mechanism's flag is swapped to this mechanism's value only while it
                    // is cloned, then restored, so the original is left unchanged.
                    var subMechanismMaintainSessionGraph = subMechanismToGraph.Key.MaintainSessionGraph;
                    subMechanismToGraph.Key.MaintainSessionGraph = MaintainSessionGraph;
                    subMechanism = subMechanismToGraph.Key.Clone(ref vertices, ref edges, ref subMechanisms, retainGuid);
                    subMechanisms[subMechanismToGraph.Key] = subMechanism;
                    subMechanismToGraph.Key.MaintainSessionGraph        = subMechanismMaintainSessionGraph;
                }

                // The copy is registered with the same value the original sub-mechanism had in
                // SubMechanisms.
                host.SubMechanisms[subMechanism] = subMechanismToGraph.Value;
            }

            if (Base != null)
            {
                host.Base = (Part)vertices[Base];
            }

            if (EndEffector != null)
            {
                // The end effector must be one of the sub-mechanisms cloned above; otherwise this
                // indexer throws.
                host.EndEffector = subMechanisms[EndEffector];
            }

            if (_activeEndPoint != null)
            {
                if (!edges.TryGetValue(_activeEndPoint, out var activeEndPoint))
                {
                    // If the edge is not a key by reference, the first key whose identity matches
                    // is used instead; First throws when no key matches.
                    var maipEndPoint = edges.Keys.First(e => e.Identity.Equals(_activeEndPoint.Identity));

                    activeEndPoint = edges[maipEndPoint];
                }

                host._activeEndPoint = (Connection)activeEndPoint;
            }

            host.OrderEdges();

            // Joint mapping and initial states are rebuilt after every edge is in place, because
            // they depend on the host's copied joints.
            host._jointMapping = RemapJoints(edges, JointMapping);
            host.IsJointMappingGenerated = IsJointMappingGenerated;
            host.MaintainSessionGraph = maintainSessionGraph;

            // The initial positions, speeds and accelerations are rebuilt over the copy's
            // ActiveJoints from the original values, or from null when the original has none.
            host.InitialJointPositions =
              new JointPositions(host.ActiveJoints, InitialJointPositions?.Values, true);

            host.InitialJointSpeeds =
              new JointSpeeds(host.ActiveJoints, InitialJointSpeeds?.Values, true);

            host.InitialJointAccelerations =
              new JointAccelerations(host.ActiveJoints, InitialJointAccelerations?.Values, true);

            return host;
        }

        RENDALOR.Catalogs.ICataloguable ICloneable<RENDALOR.Catalogs.ICataloguable>.Clone()
        {
            return Clone(retainGuid: false);
        }

        #endregion Clone

        #region Properties

        #region Shape

        /// <summary>Sets the active transition.</summary>
        /// <param name="value">The active transition between two vertices.</param>
        public void SetActiveEndPoint(Connection value,
          RENDALOR.Graphs.Persistence persistence = RENDALOR.Graphs.Persistence.Permanent)
        {
            // A null end point is ignored, and because this return comes before the try block,
            // ExpireCache is not called.
            if (value == null)
            {
                return;
            }

            try
            {
                // A flat mechanism whose own vertices contain the connection's source takes the
                // end point directly.
                if ((SubMechanisms == null || SubMechanisms.Count <= 0) && Vertices.Contains(value.Source))
                {
                    // Only on this path, and only for simulated changes, is the previous end point
                    // pushed onto the session's undo stack.
                    if (persistence == RENDALOR.Graphs.Persistence.Simulated)
                    {
                        RENDALOR.Runtime.Session.Current.ObjectGraph.SimulationUndoStack.Push(new ActiveEndPointChange(this, _activeEndPoint));
                    }

                    _activeEndPoint = value;
                    return;
                }

                // An end point inside the current end effector is set there as well as here, so
                // both report the same connection.
                if (EndEffector != null && EndEffector.Segments.Contains(value.Source))
                {
                    EndEffector.SetActiveEndPoint(value, persistence);
                    _activeEndPoint = value;
                    return;
                }

                Mechanism subEffector = null;

                if (SubMechanisms != null)
                {
                    subEffector = SubMechanisms.Keys.FirstOrDefault(e => e.Vertices.Contains(value.Source));
                }

                // When no sub-mechanism owns the source vertex, the search falls back to one whose
                // base-to-end-point path already contains the connection.
                if (subEffector == null && SubMechanisms != null)
                {
                    subEffector =
                      SubMechanisms.Keys.FirstOrDefault(e => e.EndToEndJointPath().Contains(value));
                }

                if (subEffector != null)
                {
                    subEffector.SetActiveEndPoint(value, persistence);
                    // The owning sub-mechanism becomes the end effector with Simulated
                    // persistence, whatever persistence was passed in.
                    SetEndEffector(subEffector, RENDALOR.Graphs.Persistence.Simulated, connectToActiveEndPoint: true);
                    _activeEndPoint = value;
                }
                else if (Vertices.Contains(value.Source))
                {
                    _activeEndPoint = value;
                }
            }
            finally
            {
                // The connection's cache is expired on every non-null call, even when none of the
                // branches above accepted it.
                value.ExpireCache();
            }
        }

        public bool EnsureEndPoint()
        {
            // The end effector's own end point takes priority over any connection found below.
            if (EndEffector != null && EndEffectorActiveEndPoint != null)
            {
                SetActiveEndPoint(EndEffectorActiveEndPoint);
            }

            if (_activeEndPoint == null && Connections != null && Connections.Count > 0)
            {
                // This fallback picks the last end-point connection; if none exists, LastOrDefault
                // yields null, which SetActiveEndPoint ignores, and false is returned.
                SetActiveEndPoint(Connections.LastOrDefault(s => s.IsEndPoint));
            }

            return _activeEndPoint != null;
        }

        /// <summary>
        ///     Sets the provided mechanism as end effector of this mechanism.
        /// </summary>
        /// <param name="effector">Mechanism to be set as end effector</param>
        public bool SetEndEffector(Mechanism effector, RENDALOR.Graphs.Persistence persistence = RENDALOR.Graphs.Persistence.Simulated,
          bool connectToActiveEndPoint = true)
        {
            // This check comes first, so passing null while no end effector is set returns true
            // rather than false.
            if (EndEffector == effector)
            {
                return true;
            }

            if (effector == null)
            {
                EndEffector = null;
                return false;
            }

            // An effector that is not yet a sub-mechanism is added first, attached to the active
            // end point or left unattached, before it becomes the end effector.
            if (!SubMechanisms.ContainsKey(effector))
            {
                if (connectToActiveEndPoint)
                {
                    AddSubMechanismToEndPoint(effector, out _, persistence);
                }
                else
                {
                    AddSubMechanism(effector, null, out _, persistence);
                }
            }

            EndEffector = effector;

            return true;
        }

        public bool RemoveEndEffector(RENDALOR.Graphs.Persistence persistence = RENDALOR.Graphs.Persistence.Permanent)
        {
            return RemoveSubMechanism(EndEffector, persistence);
        }

        #endregion Shape

        #endregion Properties

        #region Vertices and Edges

        public override bool AddVertex(IObjectGraphVertex vertex)
        {
            // A vertex the base graph rejects, such as a duplicate, changes neither _segments nor
            // the session graph.
            if (!base.AddVertex(vertex))
            {
                return false;
            }

            var part = vertex as Part;

            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if (part != null)
            {
                _segments.AddIfUnique(part);
            }

            // The identity check stops the session graph from adding a vertex into itself when
            // this mechanism is the session graph.
            if (MaintainSessionGraph && !Identity.Equals(Session.Current.ObjectGraph.Identity))
            {
                Session.Current.ObjectGraph.AddVertex(vertex);
            }

            return true;
        }

        public override bool RemoveVertex(IObjectGraphVertex vertex)
        {
            if (!base.RemoveVertex(vertex))
            {
                return false;
            }

            var part = vertex as Part;

            // Only Part vertices were recorded in _segments, so only they need removing.
            if (part != null)
            {
                _segments.Remove(part);
            }

            return true;
        }

        #endregion Vertices and Edges
    }
}
