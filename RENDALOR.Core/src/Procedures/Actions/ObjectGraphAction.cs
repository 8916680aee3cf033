/*
 * Builds and runs procedure steps that change parent-child links in the session's object graph.
 * The static Connect, Disconnect and Relocate entry points each wrap one ObjectGraphAction in a
 * new Procedure through ChangeConnection, which keeps the identity of a cached instance when there
 * is one. Before execution, InitializePlanning takes the parent from a mechanism when one is set
 * and rejects parts that are not in the graph. Execute then applies the operation to each child
 * with simulated persistence and marks the action complete. On connect it also removes a child's
 * other incoming edges and tells children that are references about their old and new parents.
 */
using RENDALOR.Alerts;
using RENDALOR.Graphs;
using RENDALOR.Helpers;
using RENDALOR.Motion.Planning;
using RENDALOR.Objects;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using Newtonsoft.Json;
using QuikGraph;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions {
    /// <summary>
    /// Action which connects one or multiple objects to a parent frame.
    /// </summary>
    [DataContract]
    public class ObjectGraphAction : Action<ObjectGraphActionSettings>, IObjectGraphModifyingAction {
        /// <summary>
        /// Suite identifier shared by Connect, Disconnect and Relocate so all three are grouped
        /// together; only Connect's attribute supplies the suite's names and description.
        /// </summary>
        private const string ConnectDisconnectSuite = "{B17068F7-7321-45FD-B7A2-5F588F725FAD}";

        /// <summary>
        /// Connects two parts
        /// </summary>
        /// <param name="instance">The instance to add to or update</param>
        /// <param name="alias">The instance alias.</param>
        /// <param name="parent">The parent part</param>
        /// <param name="child">The child part</param>
        [FunctionSubcategory("b4dd48ea-963c-4724-819a-45380b10ecc3")]
        [FunctionSuite(ConnectDisconnectSuite, "Connect / Disconnect", "Connect / Disconnect", "Connect or disconnect parts during procedure execution.", 0, "Connect")]
        [FunctionSet("{46F32EFC-185A-479B-AF8B-C42E0AE988EF}", "Connect", "Connect", "Connects one part to another part during procedure execution.", 0, null, null)]
        [Function("{3AD40A17-0DCD-404A-9B06-D5F970F052CE}", "Connect", "Connect", null, 0, null, false, null)]
        [FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
        public static void Connect([Hidden, Cached] ref Procedure instance,
            [Default("Connect")] string alias,
            Part parent,
            Part child,
            out Procedure action) {
            // The same procedure goes to both the cached ref instance and the out action, so the
            // next call reuses its identity. No offset is passed, so the connection carries no
            // offset unless Execute gets an override.
            instance = action = ChangeConnection(alias,
                instance,
                GraphOperation.Connect,
                false,
                null,
                parent,
                child);
        }

        /// <summary>
        /// Disconnects two parts
        /// </summary>
        /// <param name="instance">The instance to add to or update</param>
        /// <param name="alias">The instance alias.</param>
        /// <param name="parent">The parent part</param>
        /// <param name="child">The child part</param>
        /// <param name="mirrored">if set to <c>true</c> [mirrored].</param>
        [Function("{4BBEF4FC-5173-4BAB-9995-041E8205F1C9}", "Disconnect", "Disconnect", null, 0, null, false, null)]
        [FunctionSuite(ConnectDisconnectSuite)]
        [FunctionSet("{36EE331B-AEA6-4749-941A-FAF5733EBC13}", "Disconnect", "Disconnect", "Disconnects one part from another part during procedure execution.", 1, null, null)]
        public static void Disconnect([Hidden, Cached] ref Procedure instance,
            [Default("Disconnect")] string alias,
            Part parent,
            Part child,
            [Default(false)] bool mirrored,
            out Procedure action) {
            // Same as Connect except for the operation and the mirrored flag, which is stored in
            // the action's settings.
            instance = action = ChangeConnection(alias,
                instance,
                GraphOperation.Disconnect,
                mirrored,
                null,
                parent,
                child);
        }

        /// <summary>
        /// Relocates one part to a different location frame in the same parent
        /// </summary>
        /// <param name="instance">The instance to add to or update</param>
        /// <param name="alias">The instance alias.</param>
        /// <param name="reference">The part to relocate</param>
        /// <param name="location">The target location</param>
        [Function("{E17F205F-A389-45E2-8BE2-BA1A7928F66E}", "Relocate", "Relocate", null, 0, null, false, null)]
        [FunctionSet("{B8C76D0F-EF41-4AAA-BCA4-E416395898D0}", "Relocate", "Relocate", "Relocates a part during procedure execution.", 2, null, null)]
        [FunctionSuite(ConnectDisconnectSuite)]
        public static void Relocate([Hidden, Cached] ref Procedure instance,
            [Default("Relocate")] string alias,
            Part reference,
            MatrixFrame location,
            out Procedure action) {
            // The current parent is the source of the part's first incoming edge in the session
            // graph. It is null when the part has no incoming edge or that source is not a
            // Reference.
            Reference parent = Session.Current.ObjectGraph.InEdges(reference).FirstOrDefault()?.Source as Reference;
            // A relocation is a Connect to the same parent with the target frame as offset.
            // Execute then removes every other incoming edge of the part, which leaves it under
            // that parent only at the new frame.
            instance = action = ChangeConnection(alias,
                instance,
                GraphOperation.Connect,
                false,
                location,
                parent,
                reference);
        }

        /// <summary>
        /// Builds a fresh procedure on every call. Identity comes from the cached instance when
        /// present, else a new Identifier from the alias, and the alias is overwritten either way.
        /// The single action becomes a root vertex, and the simulation graph is rebuilt so the
        /// procedure reflects it.
        /// </summary>
        private static Procedure ChangeConnection(string alias, Procedure instance, GraphOperation operation, bool mirrored, MatrixFrame offset, Reference parent, params Part[] children) {
            Procedure p = new Procedure { Identity = instance?.Identity ?? new Identifier(alias) };
            p.Identity.Alias = alias;
            p.AddRootLinkedVertex(new ObjectGraphAction(new ObjectGraphActionSettings(Session.Current.ObjectGraph, operation, parent, mirrored, offset, children)), false);
            p.UpdateSimulationGraph(false, null);
            return p;
        }

        /// <summary>
        /// Display label for this action type.
        /// </summary>
        public override string TypeAlias { get; } = "World Modification";

        /// <inheritdoc />
        [JsonConstructor]
        public ObjectGraphAction(ObjectGraphActionSettings settings, string alias = null)
            : base(settings, alias) {
        }

        /// <inheritdoc />
        protected internal ObjectGraphAction(ObjectGraphAction clonee, bool keepIdentity = false)
            : base(clonee, keepIdentity) {
        }

        /// <inheritdoc />
        public ObjectGraphAction(Procedure procedure, Action parent, ObjectGraphActionSettings settings, string alias = null) : base(procedure, parent, settings, alias) {
        }

        /// <inheritdoc />
        public override Action Clone() => new ObjectGraphAction(this);

        /// <inheritdoc />
        public override string GetDescription() {
            // A null or empty child list reads as "nothing". With parent A and children B and C,
            // the text becomes "<operation description> A and B, C".
            string children = Settings.Children != null && Settings.Children.Any()
                ? string.Join(", ", Settings.Children.Select(c => c.ToString()))
                : "nothing";
            return $"{GraphOperationDescriptions.Description(Settings.Operation).ToSentenceCase()} {Settings.Parent} and {children}";
        }

        /// <inheritdoc />
        public override void InitializePlanning(ProcedureSolverBase solver) {
            // When a mechanism is set, it overrides the stored parent with the source of its
            // active end point; the cast yields null if that source is not a Reference.
            if (Settings.Mechanism != null) {
                Settings.Parent = Settings.Mechanism.ActiveEndPoint.Source as Reference;
            }
            ObjectGraph graph = Settings.Graph ?? Session.Current.ObjectGraph;
            // Falls back to the session graph and fails planning with an alert if there is no
            // graph or if the parent or any child is missing from it.
            if (graph == null ||
                !graph.ContainsVertex(Settings.Parent) ||
                !Settings.Children.All(graph.ContainsVertex)) {
                throw new ArgumentInvalidAlert("Object graph action solving failed.", "Some manipulated parts do not belong to the host graph.");
            }
        }

        /// <inheritdoc />
        public override void ResetExecution() {
            base.ResetExecution();
        }

        /// <inheritdoc />
        public override bool Execute(ProcedureExecutorBase executor) => Execute(executor, null);

        /// <summary>
        /// The override offset, when given, wins over Settings.Offset for every child. Returns the
        /// AND of the per-child results, so one failed child makes the result false while the
        /// remaining children are still processed. An operation other than Connect or Disconnect
        /// returns false and leaves the completion state unchanged.
        /// </summary>
        public bool Execute(ProcedureExecutorBase executor, MatrixFrame offsetOverride) {
            bool success = true;
            // The parent is resolved again here as well as in planning, so execution uses
            // whichever end point is active at this moment.
            if (Settings.Mechanism != null) {
                Settings.Parent = Settings.Mechanism.ActiveEndPoint.Source as Reference;
            }
            ObjectGraph og = Settings.Graph ?? Session.Current.ObjectGraph;
            GraphOperation op = Settings.Operation;
            IObjectGraphVertex[] childArray;
            if (op == GraphOperation.Connect) {
                childArray = Settings.Children;
                for (int i = 0; i < childArray.Length; ++i) {
                    IObjectGraphVertex child = childArray[i];
                    // The fourth argument is true only when an offset exists, from the override or
                    // the settings.
                    success &= og.Connect(Settings.Parent, child, out IObjectGraphEdge newEdge, (offsetOverride ?? Settings.Offset) != null, Persistence.Simulated, offsetOverride ?? Settings.Offset);
                    // Cleanup only runs when a new edge was produced and the child's incoming
                    // edges can be read.
                    if (newEdge == null || !og.TryGetInEdges(child, out IEnumerable<IObjectGraphEdge> inEdgesUntyped)) {
                        continue;
                    }
                    // Copied into a list before removal so the loop does not enumerate the
                    // collection it is changing; the new edge is excluded so it survives.
                    List<IObjectGraphEdge> inEdges = inEdgesUntyped.Where(edge => !edge.Equals(newEdge)).ToList();
                    foreach (var edge in inEdges) {
                        og.RemoveEdge(edge);
                    }
                    Reference formerParent = child as Reference;
                    if (formerParent != null) {
                        // The sources of the removed edges are reported as the old parents, and
                        // the connect target as the new parent.
                        formerParent.NotifyParentChanged(inEdges.Select(e => (Reference)e.Source).ToList(), new List<Reference>{ Settings.Parent });
                    }
                }
            } else if (op == GraphOperation.Disconnect) {
                childArray = Settings.Children;
                for (int i = 0; i < childArray.Length; ++i) {
                    IObjectGraphVertex child = childArray[i];
                    // The same override-or-settings offset is passed to the disconnect.
                    success &= og.Disconnect(Settings.Parent, child, out IObjectGraphEdge removedEdge, Persistence.Simulated, offsetOverride ?? Settings.Offset);

                    Reference parent = child as Reference;
                    if (parent != null) {
                        // The removed edge may be null, in which case a null entry is passed.
                        parent.NotifyParentChanged(new List<Reference>{ Settings.Parent }, new List<Reference> { (Reference)removedEdge?.Source });
                    }
                }
            } else {
                return false;
            }
            // Both flags are set after any Connect or Disconnect pass, whether or not every child
            // succeeded.
            IsExecutionComplete = true;
            PlanningStatus = PlanningStep.Complete;
            return success;
        }
    }
}
