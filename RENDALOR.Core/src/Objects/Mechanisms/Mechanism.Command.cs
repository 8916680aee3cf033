using RENDALOR.Alerts;
using RENDALOR.Catalogs;
using RENDALOR.Helpers;
using RENDALOR.Kinematics;
using RENDALOR.Motion;
using RENDALOR.Objects.Parts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Objects.Mechanisms
{
    public partial class Mechanism
    {
        [Function("{C5057CA8-5474-4420-9B19-B50F63B5FFBB}", "Relocate Mechanism", "Relocate", "", 0, "", false, nameof(ReinstateEdges))]
        [FunctionSuite("{EEA9B0A4-5FFD-4A8C-9825-6BBB101D0C39}")]
        [FunctionSet("9d5bf3e6-2a2d-4bb1-bf6b-bcc5d43db2c1", "Relocate Mechanism", "Relocate", "Relocates a mechanism to a specified location.", 0)]
        public static void Relocate([Hidden][Cached(false)] ref Mechanism instance, [Hidden][Cached(false)] ref List<IObjectGraphEdge> priorInstances, [Hidden][Cached(false)] ref List<IObjectGraphEdge> oldEdges,
            [Signature("Mechanism", "Mechanism", "", -1)]Mechanism mechanismIn, MatrixFrame location, [Rendered]out Mechanism mechanism)
        {
            // Both lists are rebuilt on each run and kept index-aligned: entry i of priorInstances
            // pairs with entry i of oldEdges, which ReinstateEdges relies on for undo.
            priorInstances = new List<IObjectGraphEdge>();
            oldEdges = new List<IObjectGraphEdge>();

            // The incoming mechanism is stored in instance so the undo handler named in the
            // Function attribute receives it.
            instance = mechanism = mechanismIn;

            // relocate to the new position
            priorInstances.Add(Part.Relocate(mechanism.Base, location, false, out IObjectGraphEdge edge, out MatrixFrame locationWorld));
            // The base is relocated first because its world location is reused for the other
            // roots.
            oldEdges.Add(edge);

            // fix connections been made from default location
            var tree = mechanism.Roots.ToList();
            // With a single root only the base exists, so there are no extra connections to move.
            if (tree.Count > 1)
            {
                foreach (var target in tree)
                    if (!mechanism.Base.Equals(target) && target is Part part)
                    {
                        // Other root parts were connected from the default location; they are
                        // moved by the base's new world frame, so they keep their place relative
                        // to it.
                        priorInstances.Add(Part.Relocate(part, locationWorld, true, out edge, out MatrixFrame _));
                        oldEdges.Add(edge);
                    }
            }

            // apply updates
            mechanism.ExpireCache();
        }

        /// <summary>
        /// Reinstates previously deleted edges on a mechanism.
        /// </summary>
        /// <param name="instance">The instance of the mechanism.</param>
        /// <param name="edgesToRemove">The edges that were removed and need to be restored.</param>
        /// <param name="edgesToReinstate">The new edges that were generated to restore previously deleted edges.</param>
        private static IEnumerable<IIdentifiable> ReinstateEdges(Mechanism instance, List<IObjectGraphEdge> edgesToRemove, List<IObjectGraphEdge> edgesToReinstate)
        {
            // The mechanism is returned even when no edges are reinstated, so it is still
            // refreshed.
            var objects = new List<IIdentifiable>();

            // update the mechanism
            if (instance != null)
                objects.Add(instance);

            // update all attached edges
            if (instance?.VertexCount > 0 && Session.Current.ObjectGraph.ContainsVertex(instance.Vertices.ElementAt(0)) && edgesToRemove != null && edgesToRemove.Count != 0)
            {
                // Edge restoration runs only when the mechanism is still in the session graph and
                // there is something to undo.
                IIdentifiable target = instance;
                for (var i = 0; i < edgesToRemove.Count; i++)
                {
                    var edgeToRemove = edgesToRemove[i];
                    // edgesToReinstate is indexed in step with edgesToRemove, so both lists must
                    // have the same length and order.
                    var edgeToReinstate = edgesToReinstate[i];
                    Part.ReinstateEdge(ref target, ref edgeToRemove, ref edgeToReinstate);
                }
            }
            return objects;
        }

        [Function("{D6ED9EED-400B-415B-B965-27D8F416AA7E}", "Robot", "Robot", "", 0, "", false, null)]
        [FunctionSuite("{5A448CC9-661A-4EEC-A88B-323F08DC9CD5}", "Robot", "Robot", "Places a robot in the document.", 0, "Robot Preset")]
        [FunctionSubcategory("2f24a9bc-0658-4989-b7d2-7f1b9a7ac4a2")]
        [FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        public static void PlaceRobot([Hidden][FromCatalog("robot")][Cached(true)]ref Mechanism instance, [Default(null)]string alias, [Default(null)]MatrixFrame location,
            [Default(null)]double[] position, [Default(null)]int[] mapping, [Rendered] out Mechanism mechanism)
        {
            Place(ref instance, alias, location, position, mapping, out mechanism);
        }

        [Function("{2B084AEB-869A-4098-A4A7-BF1AFAC399DE}", "Positioner", "Positioner", "", 0, "", false, null)]
        [FunctionSuite("{1391382A-8DFF-47A6-85A3-324568A3FC10}", "Positioner", "Positioner", "Places a positioner in the document.", 2, "Positioner Preset")]
        [FunctionSubcategory("2f24a9bc-0658-4989-b7d2-7f1b9a7ac4a2")]
        [FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        public static void PlacePositioner([FromCatalog("positioner")][Cached(true)][Hidden] ref Mechanism instance, [Default(null)]string alias, [Default(null)]MatrixFrame location,
            [Default(null)]double[] position, [Default(null)]int[] mapping, [Rendered]out Mechanism mechanism)
        {
            Place(ref instance, alias, location, position, mapping, out mechanism);
        }

        protected static void Place(ref Mechanism instance, string alias, MatrixFrame location, double[] position, int[] mapping, out Mechanism mechanism)
        {
            // Place needs a preset from the catalog; with none selected it fails with an alert
            // instead of building an empty mechanism.
            mechanism = instance ?? throw new ArgumentMissingAlert(AlertTopics.Argument, AlertLevel.Error, "Mechanism Instantiation Failed",
                $"No preset is selected.");

            mechanism.Identity.Alias = alias;

            if (position != null)
            {
                // fill in position
                if (position.Length != mechanism.DegreesOfFreedom)
                {
                    // A single value is broadcast to every active joint, so { 0 } on a six-axis
                    // robot becomes six zeros; any other length mismatch is rejected.
                    if (position.Length != 1)
                        throw new ArgumentInvalidAlert("Mechanism initialization failed.", nameof(position));

                    position = CollectionHelpers.FillArray(position[0], mechanism.DegreesOfFreedom);
                }

                // assign kinematic initialization data
                mechanism.InitialJointPositions = new JointPositions(mechanism.ActiveJoints, position, true);
                // Start speeds and accelerations are rebuilt together with the positions, so the
                // three stay sized to the same active joints.
                mechanism.InitialJointSpeeds = new JointSpeeds(mechanism.ActiveJoints, null, true);
                mechanism.InitialJointAccelerations = new JointAccelerations(mechanism.ActiveJoints, null, true);
            }
            else if (instance.InitialJointPositions != null)
            {
                // With no positions given, the preset's start values are cloned so later jogs of
                // the placed mechanism do not change the preset's arrays.
                mechanism.InitialJointPositions = instance.InitialJointPositions.Clone();
                mechanism.InitialJointSpeeds = instance.InitialJointSpeeds.Clone();
                mechanism.InitialJointAccelerations = instance.InitialJointAccelerations.Clone();
            }

            if (mapping != null)
                mechanism.ApplyJointMapping(mapping);

            // A mechanism without a base has nothing to add to the object graph, so alias, joint
            // values and mapping are set but nothing is placed or jogged.
            if (instance.Base == null)
                return;

            // copy vertices
            foreach (var vertex in instance.Vertices)
                Session.Current.ObjectGraph.AddVertex(vertex);

            // copy edges
            foreach(var edge in instance.Edges)
                Session.Current.ObjectGraph.AddEdge(edge);

            // initiate a connection to the world
            Session.Current.ObjectGraph.AddEdge(new Connection((Reference)Session.Current.ObjectGraph.Root, mechanism.Base, location) { IsDefaultRootConnection = true });

            // force the end
            mechanism.EnsureEndPoint();

            // jog to the assigned position
            if (mechanism.InitialJointPositions != null)
            {
                // The kinematic graph is built only after the edges and root connection are in the
                // session graph.
                var kinematicGraph = new KinematicGraph(mechanism);
                mechanism.Jog(mechanism.InitialJointPositions, kinematicGraph, mechanism.InitialJointSpeeds, mechanism.InitialJointAccelerations);
            }

            // Writing the placed mechanism back into the cached instance keeps the next run
            // working on the same object.
            instance = mechanism;
            mechanism.ExpireCache();
        }

        /// <summary>
        /// Clones a mechanism.
        /// </summary>
        /// <param name="cloned">The cloned instance of the instance, for use in methods that depend on the edges of the source mechanism.</param>
        /// <param name="clone">The cloned instance of the original for use in other derived editors of this instance in methods that operate independently.</param>
        /// <param name="instance">The instance to be cloned.</param>
        /// <param name="mechanism">A new instance of this part.</param>
        public static void Clone([Cached(true)][Hidden]ref Mechanism cloned, [Cached(true)][Hidden]ref Mechanism clone, Mechanism instance, [Rendered]out Mechanism mechanism)
        {
            // A new copy is made only on the first run or when the source differs from the one cloned
            // before; otherwise the cached copy is added again.
            if (clone == null || !Equals(cloned, instance))
            {
                cloned = instance;
                clone = (Mechanism)instance.Clone();
            }

            // create mechanism
            foreach (var vertex in clone.Vertices)
                Session.Current.ObjectGraph.AddVertex(vertex);

            // copy edges
            foreach (var edge in clone.Edges)
                Session.Current.ObjectGraph.AddEdge(edge);

            // initiate a connection to the world
            Session.Current.ObjectGraph.AddEdge(new Connection((Reference)Session.Current.ObjectGraph.Root, clone.Base, instance.Base.LocationInWorld(true)) { IsDefaultRootConnection = true });

            // force the end
            clone.EnsureEndPoint();

            // The clone's root connection keeps the source base's current world location, so the
            // copy is placed on top of the original.
            mechanism = clone;
        }
    }
}
