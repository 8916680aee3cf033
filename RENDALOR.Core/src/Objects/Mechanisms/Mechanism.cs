/*
 * Builds, combines, takes apart and attaches mechanisms through static entry points that the
 * function attributes expose. Create accepts a component list only if it holds exactly one
 * end-point connection. Like Assemble, it disposes any cached instance and rebuilds it under the
 * same identity. Disassemble returns the mechanism's own parts, joints, connections and
 * sub-mechanisms. Attach first undoes the result of its previous call and checks that the two
 * mechanisms share no vertices. It then either wraps the parent in a new mechanism or reuses the
 * parent, and adds the child at a connection. The ref parameters carry state from one call of the
 * same node to the next: the result, the wrapper it created, the old child and the child's old
 * incoming connection.
 */
using RENDALOR.Alerts;
using RENDALOR.Control;
using RENDALOR.Graphs;
using RENDALOR.Motion;
using RENDALOR.Objects.Parts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using QuikGraph;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Objects.Mechanisms
{
    public partial class Mechanism : ObjectGraph, INotifyStateChanged<IMechanismState>, IControllableObject
    {
        /// <summary>
        /// Shared by the FunctionSet attributes below, so that the overloads of one operation fall
        /// into the same set.
        /// </summary>
        private const string assembleSet = "f9f9c5df-39b7-4a94-8f96-006e5a57ca43";
        private const string CompositeMechanismSet = "f47921ac-652e-4f95-b4ad-966c0ec5b124";
        private const string AttachMechanismsSet = "5DB1ECC8-B5ED-4A07-A9D9-CA8F65DF0C65";

        #region C#.NET schema

        [DataMember]
        protected Connection _activeEndPoint;

        private EventHandler getPositionChanged;
        private EventHandler getSpeedChanged;

        private bool initializingPosition;
        private Mechanism lateControlChild;
        private JointPositions getPosition;
        private JointSpeeds getSpeed;
        private JointAccelerations getAcceleration;

        private IController _controller;

        private bool _wasMaintainingSessionGraph;

        private protected Joint[] _mappedJoints;
        private bool _enforceJointMapping;

        [FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        [FunctionSubcategory("5c39c565-6fe6-47fe-9160-3cf2ad405cfc")]
        [FunctionSuite("{617077B0-D649-4BF9-8AD9-759C59B39BBF}", "Assemble", "Assemble", "Assembles a mechanism from components or sub-mechanisms.", 1, "Assemble")]
        [FunctionAttribute("{F39D71E1-566A-47D4-9A22-A67667C046B7}", "Assemble", "Assemble", "", 0, "", false, null)]
        [FunctionSet(assembleSet, "Generic Mechanism", "Assemble", "Assembles a generic mechanism from components.", 0)]
        public static void Create([Cached(true)][Hidden] ref Mechanism instance, 
                                            [Default(null)] string alias, List<IObjectGraphEntity> component, [Default(null)] int[] mapping, [Rendered] out Mechanism mechanism)
        {
            // At most one connection may be flagged as an end point. The second one found raises
            // an alert, and none found raises a different one.
            Connection endPoint = null;
            foreach (Connection connection in component.OfType<Connection>().Where(e => e.IsEndPoint))
            {
                if (endPoint != null)
                    throw new ArgumentInvalidAlert(AlertTopics.Modeling, AlertLevel.Error, $"Mechanism creation failed.", $"Mechanism end points should not have connected parts at creation: {connection} is terminated by {(connection.Target as Part)}.");

                endPoint = connection;
            }

            // A component list with no end-point connection is rejected before any cached instance
            // is disposed.
            if (endPoint == null)
                throw new ArgumentInvalidAlert("No End Point Defined", $"A mechanism must have an end point defined to be used in simulations.");

            alias = string.IsNullOrEmpty(alias) ? "Mechanism" : alias;
            // Reusing the cached instance's identity keeps the identifier stable across repeated
            // evaluations; only its alias is overwritten.
            Identifier identity = instance?.Identity ?? new Identifier(alias);
            identity.Alias = alias;

            // On the first call the cached instance is null, so nothing is disposed.
            instance?.Dispose();
            instance = new Mechanism(identity, component.ToArray())
                { IsRuntimeAssembly = true };
            // The end point found above is set as permanent, then the caller's mapping array is
            // applied.
            instance.SetActiveEndPoint(endPoint, Persistence.Permanent);
            instance.ApplyJointMapping(mapping);

            mechanism = instance;
        }

        [FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        [FunctionAttribute("{C66F423E-341D-41BC-9254-0B561D5407E0}", "Assemble", "Assemble", "", 0, "", false, null)]
        [FunctionSet(assembleSet, "Generic Mechanism", "Assemble", "Assembles a generic mechanism from components.", 0)]
        [FunctionSuite("{617077B0-D649-4BF9-8AD9-759C59B39BBF}", "Assemble", "Assemble", "Assembles a mechanism from components or sub-mechanisms.", 1, "Assemble")]
        [FunctionSubcategory("5c39c565-6fe6-47fe-9160-3cf2ad405cfc")]
        [Obsolete]
        public static void Create([Cached(true)][Hidden] ref Mechanism instance, 
                                            [Default(null)] string alias, List<IObjectGraphEntity> component, [Rendered] out Mechanism mechanism)
        {
            // Forwards to the newer overload with no joint mapping.
            Create(ref instance, alias, component, null, out mechanism);
        }

        [FunctionSet(CompositeMechanismSet, "Compound Mechanism", "Assemble", 
                     "Combines two or more mechanisms into a compound mechanism without creating any additional connections between them.", 3)]
        [FunctionAttribute("{6E0E4877-1116-4306-B6E7-BC4D90B40E10}", "Compound Mechanism", "Assemble", "", 0, "", false, null)]
        [FunctionSuite(id: "{617077B0-D649-4BF9-8AD9-759C59B39BBF}")]
        public static void Assemble([Cached(true)][Hidden] ref Mechanism instance,
                                            [Default(null)] string alias,  [Signature("Mechanism", "Mechanism", "", -1, "", false)] List<Mechanism> toAssemble, [Rendered] out Mechanism mechanism)
        {
            // Uses the same identity-reuse and dispose pattern as Create but a different default
            // alias. No end-point check is made here.
            alias = string.IsNullOrEmpty(alias) ? "Composite Mechanism" : alias;
            Identifier identity = instance?.Identity ?? new Identifier(alias);
            identity.Alias = alias;

            instance?.Dispose();
            instance = Assemble(identity, toAssemble);
            instance.IsRuntimeAssembly = true;

            mechanism = instance;
        }

        [FunctionSuite("{2E465AA6-A91C-486D-81FD-63C082A49EAB}", "Disassemble", "Disassemble", "Retrieves the components of a mechanism.", 2, "Disassemble")]
        [FunctionAttribute("{8A56231A-9BBD-431A-AA73-E1238AC31626}", "Disassemble", "Disassemble", "", 0, "", false, null)]
        [FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        [FunctionSubcategory("5c39c565-6fe6-47fe-9160-3cf2ad405cfc")]
        public static void Disassemble(Mechanism mechanism, out Part @base, out List<Part> part, out List<Joint> joint, out Joint[] mappedJoint, 
                                        out List<Connection> connection, out Connection activeEndpoint,
                                        out Mechanism endEffector, out List<Mechanism> subMechanism, out List<Persistence> persistence)
        {
            // These outputs are preset because they are assigned in only one branch; the other
            // outputs are assigned in both branches to satisfy the out-parameter rules.
            subMechanism = null;
            persistence = null;
            endEffector = null;
            activeEndpoint = null;
            mappedJoint = null;

            if (mechanism != null)
            {
                @base = mechanism.Base;
                part = mechanism._segments;
                joint = mechanism._joints;
                mappedJoint = mechanism.MappedJoints;
                connection = mechanism._connections;
                activeEndpoint = mechanism.ActiveEndPoint;

                // If SubMechanisms is null, both subMechanism and persistence come back null
                // rather than empty.
                subMechanism = mechanism.SubMechanisms?.Keys?.ToList();
                persistence = mechanism.SubMechanisms?.Values?.ToList();
                endEffector = mechanism.EndEffector;
            }
            else
            {
                @base = null;
                part = null;
                joint = null;
                connection = null;
            }
        }

        [FunctionSuite("{2E465AA6-A91C-486D-81FD-63C082A49EAB}", "Disassemble", "Disassemble", "Retrieves the components of a mechanism.", 2, "Disassemble")]
        [FunctionAttribute("{FA53CDE7-AF83-459E-9B13-1D2ED19C07EE}", "Disassemble", "Disassemble", "", 0, "", false, null)]
        [FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        [FunctionSubcategory("5c39c565-6fe6-47fe-9160-3cf2ad405cfc")]
        [Obsolete]
        public static void Disassemble(Mechanism mechanism, out Part @base, out List<Part> part, out List<Joint> joint,
                                        out List<Connection> connection, out Connection activeEndpoint,
                                        out Mechanism endEffector, out List<Mechanism> subMechanism, out List<Persistence> persistence)
        {
            // Forwards to the newer overload and discards the mapped-joint output.
            Disassemble(mechanism, out @base, out part, out joint, out _, out connection, out activeEndpoint, out endEffector, out subMechanism, out persistence);
        }

        /// <summary>
        /// Throws as soon as any vertex of the second set also appears in the first. For example,
        /// if the child already contains the parent's base part, the call fails. Contains runs once
        /// per element of the second set.
        /// </summary>
        private static void PreventCycle(IEnumerable<IObjectGraphVertex> firstSet, IEnumerable<IObjectGraphVertex> secondSet)
        {
            if (secondSet.Any(e => firstSet.Contains(e)))
                throw new Alert(AlertTopics.Modeling, AlertLevel.Error, "Corrupted Session Graph",
                                "This method introduced a cycle in the session object graph.\nThe operation was reverted to prevent a stack overflow.\nPlease make sure that the mechanisms/parts are not already attached to each other.");
        }

        [FunctionSuite("{5F7D8604-ECEA-47CE-8D85-A6FE815D6B78}", "Attach", "Attach", "Attaches an object to a mechanism or part.", 0, "Attach")]
        [FunctionAttribute("{71D5033C-D325-4D2C-ABDC-BBCC44E0655F}", "Attach", "Attach", "", 0, "", false, "DetachMechanism")]
        [FunctionSet(AttachMechanismsSet, "Attach Mechanisms", "Attach", "Attaches two mechanisms together.", 0)]
        [FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        [FunctionSubcategory("5c39c565-6fe6-47fe-9160-3cf2ad405cfc")]
        public static void Attach([Hidden][Cached(true)] ref Mechanism createdInstance, [Hidden][Cached(false)] ref Mechanism instance, [Hidden][Cached(false)] ref Mechanism oldChild, [Hidden][Cached(false)] ref Connection oldConnection,
                                                [Default(null)] string alias, Mechanism parent, Mechanism child, [Rendered] out Mechanism mechanism)
        {
            // Short form: the child becomes the end effector, is attached permanently at the
            // active end point, and has no explicit location.
            Attach(ref createdInstance, ref instance, ref oldChild, ref oldConnection, alias, parent, child, true, false, null, null, true, out mechanism);
        }

        [FunctionAttribute("{9B0F82F9-8934-4EF5-A3DF-BFD2D682FDCF}", "Attach", "Attach", "", 1, "", false, "DetachMechanism")]
        [FunctionSet(AttachMechanismsSet)]
        public static void Attach([Hidden][Cached(true)] ref Mechanism createdInstance, [Hidden][Cached(false)] ref Mechanism instance, [Hidden][Cached(false)] ref Mechanism oldChild, [Hidden][Cached(false)] ref Connection oldConnection,
                                           [Default(null)] string alias, Mechanism parent, Mechanism child, [Default(true)][Signature("Is End-Effector", "IsEndEffector", "", -1, "", false)] bool isEndEffector,
                                           [Default(false)] bool isDetachable, [Default(null)] Connection connection, [Default(null)] MatrixFrame location, [Default(true)] bool inWorld, [Rendered] out Mechanism mechanism)
        {
            // A non-null instance means this node already attached something. That result is
            // detached and its wrapper disposed, so that re-evaluating the node does not stack
            // attachments.
            if (instance != null)
            {
                DetachMechanism(ref createdInstance, ref instance, ref oldChild, ref oldConnection);
                createdInstance?.Dispose();
            }

            parent.ExpireCache();
            child.ExpireCache();
            // The child is remembered for the next detach. createdInstance is cleared so that it
            // only ever holds a wrapper created by this call.
            oldChild = child;
            createdInstance = null;

            // Runs before any sub-mechanism is added, so a rejected pair leaves parent and child
            // unchanged apart from their expired caches.
            PreventCycle(parent.Vertices, child.Vertices);

            alias = string.IsNullOrEmpty(alias) ? "Composite Mechanism" : alias;

            // A parent that is not a runtime assembly, or already has sub-mechanisms, is wrapped
            // in a new mechanism that this node owns and later disposes. A runtime-assembly parent
            // with no sub-mechanisms is changed in place and renamed.
            if (!parent.IsRuntimeAssembly || parent.SubMechanisms.Count > 0)
            {
                mechanism = new Mechanism(new Identifier(alias));
                mechanism.AddSubMechanism(parent, null, out _, Persistence.Permanent, null);
                mechanism.EnsureEndPoint();
                createdInstance = mechanism;
            }
            else
            {
                mechanism = parent;
                mechanism.Identity.Alias = alias;
            }

            // With inWorld set, the given location is re-expressed relative to the parent's active
            // end-point frame, which is itself taken relative to the session root's world
            // location. Otherwise the location is used as given.
            MatrixFrame attachLocation = null;
            if (location != null)
                attachLocation = inWorld
                    ? location.RelativeTo(parent.GetActiveEndPointLocation(true, false).RelativeTo(((ILocatable)Session.Current.ObjectGraph.Root).LocationInWorld(true)))
                    : location;

            // Records the first incoming edge of the child's base in the session graph before
            // attaching; it is null if the child's base had no incoming edge.
            oldConnection = (Connection)Session.Current.ObjectGraph.InEdges(child.Base).FirstOrDefault();
            // An explicit connection overrides the active end point. isDetachable selects
            // Removable persistence instead of Permanent.
            mechanism.AddSubMechanism(child, connection ?? mechanism.ActiveEndPoint, out _, isDetachable ? Persistence.Removable : Persistence.Permanent, attachLocation);

            if (isEndEffector)
            {
                // The end effector uses Simulated persistence. When an explicit connection was
                // used, the end point is ensured again after the change.
                mechanism.SetEndEffector(child, Persistence.Simulated, true);

                if (connection != null)
                    mechanism.EnsureEndPoint();
            }

            // Because of this flag, a later Attach with this result as parent reuses it in place
            // only if it has no sub-mechanisms.
            mechanism.IsRuntimeAssembly = true;
            // Stored so that the next call of this node detaches this result first.
            instance = mechanism;
        }

        #endregion
    }
}
