/*
 * Defines a part as a graph vertex holding a body, an optional mass and an optional centre of
 * mass, along with static functions that create, import, place, attach, relocate and clone parts
 * inside Session.Current.ObjectGraph. Create, ImportSerializedPart and PlacePart add the part as a
 * vertex, link it to the graph root through a Connection flagged IsDefaultRootConnection at the
 * requested frame, and call ExpireFrom on it. The interactive functions keep state in ref
 * parameters: priorInstance holds the edge a run added and oldEdge the edge it removed. On the
 * next run, ReinstateEdge removes the first and restores the second before any new edge is made.
 * The clone-and-relocate helpers also copy targets or procedures and adjust those hosted on the
 * original part.
 */
using RENDALOR.Procedures;
using RENDALOR.Spatial;
using RENDALOR.Units.Length;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Procedures.Actions;
using RENDALOR.Resources;
using m = RENDALOR.Units.Length.m;
using Mass = RENDALOR.Units.Mass.Mass;
using RENDALOR.Graphs;
using System;
using System.IO;
using RENDALOR.Reflection.Attributes;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using RENDALOR.Catalogs;
using RENDALOR.Alerts;
using RENDALOR.Display;
using RENDALOR.Helpers;
using RENDALOR.Motion.Settings;
using RENDALOR.Runtime;

namespace RENDALOR.Objects.Parts
{
    /// <summary>
    /// A part composes a <see cref="Body"/>.
    /// </summary>
    [DataContract]
    public class Part : Reference, ICataloguable, ICloneable<ICataloguable>, IGraphItem<Part>, ICloneable<Part>
    {
        /// <summary>
        /// Set identifiers shared by the overloads below. Overloads with the same FunctionSet id
        /// belong to one set, and only the first declaration of each set passes the display
        /// strings.
        /// </summary>
        private const string MechanicalPartSet = "85fdf02c-e0a8-43d6-9c2a-ddba362013d2";
        private const string RelocateSet = "2ea021b6-171b-49ca-b08a-8c793466082e";
        private const string CloneAndRelocateSet = "c3776315-3983-4e65-a4ed-1f904cce771b";

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Part"/> class.
        /// </summary>
        /// <param name="body">Body</param>
        /// <param name="mass"><see cref="Mass"/></param>
        /// <param name="centerOfMass">Center of mass</param>
        [JsonConstructor]
        public Part(Identifier identity, Body body, Mass mass = null, MatrixFrame centerOfMass = null) : base(identity)
        {
            // Stores the arguments as given. Mass and centre of mass may stay null; Create passes
            // no centre of mass here and sets it afterwards.
            _body = body;
            _mass = mass;
            _centerOfMass = centerOfMass;
        }

        /// <inheritdoc />
        protected Part(Part clonee, RepresentationLevel? maximumFidelity = RepresentationLevel.High, bool ensureGeometricRepresentation = false) : base(clonee)
        {
            // Deep copy used by Clone. The body is cloned at the requested maximum fidelity, and
            // any member that is null on the source stays null on the copy.
            _body = clonee.Body?.Clone(maximumFidelity, ensureGeometricRepresentation);
            _mass = clonee.Mass?.Clone();
            _centerOfMass = clonee.CenterOfMass?.Clone();
        }
        
        #endregion

        #region Functions

        [FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        [FunctionSubcategory("fd2dfc1b-5fc9-467f-9ec2-982ccb6d55a3")]
        [FunctionSuite("{56834E96-F9AA-4E2A-8ABA-241570EB5DA3}", "Create Part", "Part", "Creates a part.", 2, "Part")]
        [FunctionSet(MechanicalPartSet, "Mechanical Part", "Part", "Creates a part.", 0, "", null)]
        [Function("{8B40B7F8-24CF-4D54-93ED-3862503F30CD}", "Mechanical Part", "Part", "", 0, "", false, null)]
        public static void Create([Hidden, Cached(true)] ref Part instance,
            [Default("Custom Part")] string alias,
            MatrixFrame frame,
            [Default(null)] List<Mesh> body,
            [Default(null)] Mass mass,
            [Rendered] out Part part)
        {
            // This is the simplest overload. It forwards to the colour-aware overload with no
            // colours and no centre of mass.
            Create(ref instance, alias, frame, body, null, mass, null, out part);
        }

        [Function("{489D3F8F-BC07-4883-A680-FAED012A9093}", "Part", "Part", "", 1, "", false, null)]
        [FunctionSet(MechanicalPartSet)]
        public static void Create([Hidden, Cached(true)] ref Part instance,
            [Default("Custom Part")] string alias,
            MatrixFrame frame,
            [Default(null)] List<Mesh> body,
            [Default(null)] List<MeshDisplayStyle> color,
            [Default(null)] Mass mass,
            [Default(null)] MatrixFrame centerOfMass,
            [Rendered] out Part part)
        {
            // Forwards with lowResBody null and generateHulls false, so this overload never builds
            // a hull list.
            Create(ref instance, alias, frame, body, null, false, color, mass, centerOfMass, out part);
        }

        [Function("{42959AF3-6AE8-4377-9551-76E685111313}", "Part", "Part", "", 2, "", false, null)]
        [FunctionSet(MechanicalPartSet)]
        public static void Create([Hidden, Cached(true)] ref Part instance,
            [Default("Custom Part")] string alias,
            MatrixFrame frame,
            [Default(null)] List<Mesh> body,
            [Default(null)] List<Mesh> lowResBody,
            [Default(true)] bool generateHulls,
            [Default(null)] List<MeshDisplayStyle> color,
            [Default(null)] Mass mass,
            [Default(null)] MatrixFrame centerOfMass,
            [Rendered] out Part part)
        {
            // Applies one display style per body mesh. color[i] is read for each index of body, so
            // the list returned by GetSimilarLength must cover body.Count entries. Without body or
            // color, the meshes keep their own styles.
            if (body != null && color != null)
            {
                color = CollectionHelpers.GetSimilarLength(body, color);
                for (int i = 0; i < body.Count; i++)
                    body[i].DisplayStyle = color[i];
            }

            // This check runs after the styles are applied, so the meshes in body are already
            // restyled when a null frame raises the alert.
            if (frame == null)
                throw new ArgumentInvalidAlert("Part Creation Failed", nameof(frame));
            
            // A convex hull is built only when generateHulls is set and at least one mesh list has
            // entries. It comes from lowResBody when that is not null, otherwise from body.
            // Example: generateHulls true, body with 3 meshes and lowResBody null gives one hull
            // made from those meshes; with both lists null or empty, no hull list is passed.
            var b = new Body(frame, body, lowResBody, generateHulls && (body?.Count > 0 || lowResBody?.Count > 0) ? new List<Mesh> { Mesh.TryCreateConvexHull(lowResBody ?? body, true) } : null);
            // The body is built with frame and then relocated to MatrixFrame.Identity. The same
            // frame is used again as the root connection location below.
            b.Relocate(MatrixFrame.Identity, false);

            // Without a cached instance a new part is made. Otherwise the cached part object is
            // updated in place, keeping its identity, after its vertex is taken out of the graph
            // so it can be re-added with a fresh root connection.
            if (instance == null)
            {
                part = new Part(new Identifier(alias), b, mass);
            }
            else
            {
                Session.Current.ObjectGraph.RemoveVertex(instance);
                part = instance;
                part.Identity.Alias = alias;
                part.Body = b;
                part.Mass = mass;
                Session.Current.ObjectGraph.ExpireFrom(part);
            }
            
            // Each created part hangs from the graph root at frame. The flag marks this as the
            // root connection that Relocate looks for.
            var c = new Connection((Reference)Session.Current.ObjectGraph.Root, part, frame, null, null)
            {
                IsDefaultRootConnection = true
            };

            Session.Current.ObjectGraph.AddVertex(part); 
            Session.Current.ObjectGraph.AddEdge(c);
            Session.Current.ObjectGraph.ExpireFrom(part);
            // Written back so the next call receives this part as instance and takes the reuse
            // branch.
            instance = part;

            // Applied after the part is in the graph. When centerOfMass is null, a reused instance
            // keeps its earlier centre of mass and a new part has none.
            if (centerOfMass != null)
                part.CenterOfMass = centerOfMass;
        }


        /// <summary>
        /// Loads a part from a compressed JSON file and places it under the root. If the graph
        /// still holds the cached instance's vertex, that vertex is removed first.
        /// </summary>
        public static void ImportSerializedPart(
            [Hidden, Cached(true)] ref Part instance, 
            string path,
            [Default(null)] string alias,
            [Default(null)] MatrixFrame location,
            [Rendered] out Part part
            )

        {
            // An empty path or a missing file raises a warning-level alert and leaves instance and
            // the graph unchanged.
            if (!String.IsNullOrEmpty(path) && File.Exists(path))
            {
                part = SerializationHelpers.DeserializeCompressedJson<Part>(path);
                // The alias stored in the file is kept unless a non-empty alias is given.
                if (!String.IsNullOrEmpty(alias))
                    part.Identity.Alias = alias;

                if (instance != null)
                {
                    if (Session.Current.ObjectGraph.ContainsVertex(instance))
                    {
                        Session.Current.ObjectGraph.RemoveVertex(instance);
                    }
                }
                instance = part;
                // location defaults to null and is passed straight to the root connection.
                Connection c = new Connection((Reference)Session.Current.ObjectGraph.Root, part, location, null, null) { IsDefaultRootConnection = true };
                Session.Current.ObjectGraph.AddVertex(part);
                Session.Current.ObjectGraph.AddEdge(c);
                Session.Current.ObjectGraph.ExpireFrom(part);
            }
            else
                throw new ArgumentMissingAlert(AlertTopics.Argument, AlertLevel.Warning, "Part Instantiation Failed", "Invalid path.");
        }
        #region INTERACTIVE FUNCTIONS

        [Function("{29FEF864-C59C-450D-B5D4-30DEE977872F}", "Attach", "Attach", "", 0, "", false, "ReinstateEdge")]
        [FunctionSet("03FBF5D4-5F33-4A4C-9CF5-475EE0168CF1", "Attach Parts", "Attach", "Attaches one part to another part.", 1, "", null)]
        [FunctionSuite("{5F7D8604-ECEA-47CE-8D85-A6FE815D6B78}")]
        public static void Attach(
            [Hidden, Cached(false)] ref Part attached,
	        [Hidden, Cached(true)] ref IObjectGraphEdge priorInstance, 
            [Hidden, Cached(false)] ref IObjectGraphEdge oldEdge,
            Reference parent, 
            Part child,
            [Default(null)] MatrixFrame location,
            [Default(true)] bool inWorld,
	        [Rendered] out Part part,
            out Connection connection
            )
        {
            // A non-null oldEdge means an earlier run replaced the child's incoming edge. That
            // run's connection (priorInstance) is removed and the replaced edge restored. Both are
            // then cleared, so the steps below start from the graph as it was before that run.
            if (oldEdge != null)
            {
                IIdentifiable i = attached;
                ReinstateEdge(ref i, ref priorInstance, ref oldEdge);
                oldEdge = null;
                priorInstance = null;
            }

            // Captured before the new connection is created, so FirstOrDefault sees the child's
            // existing incoming edge.
            IObjectGraphEdge inEdge = Session.Current.ObjectGraph.InEdges(child).FirstOrDefault();

            // The resulting connection is stored as priorInstance so the next run can remove it
            // again.
            Connection.Create(ref priorInstance, null, parent, child, location, inWorld, false, out connection);
            priorInstance = connection;
            
            // The former incoming edge is removed and remembered in oldEdge for the restore step.
            // A child with no incoming edge leaves oldEdge null.
            if (inEdge != null)
            {
                oldEdge = inEdge;
                Session.Current.ObjectGraph.RemoveEdge(inEdge);
            }

            // The ref local only aliases attached. Afterwards part, attached and child are the
            // same object.
            ref Part instance  = ref attached;
            part = instance = child;
            Session.Current.ObjectGraph.ExpireFrom(part);
        }

        /// <summary>
        /// Non-interactive variant. It detaches the child's first incoming edge, reports it through
        /// oldEdge and returns the new connection; earlier edges are not restored here.
        /// </summary>
        internal static IObjectGraphEdge Attach(Part parent, Part child, MatrixFrame location, bool inWorld, out IObjectGraphEdge oldEdge)
        {
            oldEdge = null;

            IObjectGraphEdge inEdge = Session.Current.ObjectGraph.InEdges(child).FirstOrDefault();
            Connection c;

            if (inEdge != null)
            {
                Session.Current.ObjectGraph.RemoveEdge(inEdge);
                oldEdge = inEdge;
                Session.Current.ObjectGraph.ExpireFrom(child);
            }
            Connection.Create(ref inEdge, null, parent, child, location, inWorld, false, out c);

            return c;
        }


        [FunctionSet(RelocateSet, "Relocate Part", "Relocate", "Relocates a part to a specified location.", 1, "", null)]
        [FunctionSubcategory("dbee5c61-49fb-4d21-ba9f-2a79213e79b2")]
        [FunctionSuite("{EEA9B0A4-5FFD-4A8C-9825-6BBB101D0C39}", "Relocate", "Relocate", "Relocates an object to a specified location.", -1, "Relocate")]
        [FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        [Function("{7288A150-ADBD-4D29-A006-0FCF4CFC5126}", "Relocate Part", "Relocate", "", 0, "", false, "ReinstateEdge")]
        public static void Relocate(
            [Hidden, Cached(false)] ref Part instance, 
            [Hidden, Cached(false)] ref IObjectGraphEdge priorInstance,
            [Hidden, Cached(false)] ref IObjectGraphEdge oldEdge,
            [Signature("Part", "Part", "", -1, "", false)]Part partIn, 
            MatrixFrame location,
            [Rendered] out Part part
            )
        {
            // Undoes the previous run by removing its edge and restoring the edge it replaced. The
            // ref values are not cleared here because both are overwritten below.
            if (oldEdge != null)
            {
                IIdentifiable i = instance;
                ReinstateEdge(ref i, ref priorInstance, ref oldEdge);
            }

            // Relocation is absolute (relative is false): location becomes the new root location
            // of partIn.
            instance = part = partIn;
            // The returned edge becomes priorInstance, and the replaced root edge comes back
            // through oldEdge for the next undo.
            priorInstance = Relocate(part, location, false, out oldEdge, out var _);
            Session.Current.ObjectGraph.ExpireFrom(part);
        }

        [FunctionSuite("{EEA9B0A4-5FFD-4A8C-9825-6BBB101D0C39}")]
        [FunctionSet(CloneAndRelocateSet, "Clone And Relocate Part", "CloneAndRelocate", "Clone and Relocates a part to a specified location. Clone targets for which the part is a reference.", 2, "", null)]
        [Function("{c83720ab-a88b-4fc5-8381-9b439d2ab96a}", "Clone And Relocate Part", "CloneRelocate", "", 0, "", false, "ReinstateEdge")]
        public static void CloneAndRelocate(
            [Hidden, Cached(false)] ref Part instance, 
            [Hidden, Cached(false)] ref IObjectGraphEdge priorInstance,
            [Hidden, Cached(false)] ref IObjectGraphEdge oldEdge,
            [Signature("Part", "Part", "", -1, "", false)]Part partIn, 
            MatrixFrame location,
            [Rendered] out Part part)
        {
            // Forwards to the target overload with no targets. The (List<Target>) cast selects
            // that overload, since a bare null would also match the procedure overload.
            CloneAndRelocate(ref instance, ref priorInstance, ref oldEdge, partIn, location, (List<Target>)null, out part, out var _);
        }

        [Function("{82AB4989-7886-48C2-9793-9DB33A102AEE}", "Clone And Relocate Part", "CloneRelocate", "", 1, "", false, "ReinstateEdge")]
        [FunctionSet(CloneAndRelocateSet)]
        [FunctionSuite("{EEA9B0A4-5FFD-4A8C-9825-6BBB101D0C39}")]
        public static void CloneAndRelocate(
            [Hidden, Cached(false)] ref Part instance, 
            [Hidden, Cached(false)] ref IObjectGraphEdge priorInstance,
            [Hidden, Cached(false)] ref IObjectGraphEdge oldEdge,
            [Signature("Part", "Part", "", -1, "", false)]Part partIn, 
            MatrixFrame location,
            [Signature("Targets", "Targets", "", -1, "", false)]List<Target> targetIn, 
            [Rendered] out Part part,
            [Rendered] out List<Target> targets)
        {
            // Restores the root edge swapped by the previous run before that run's clone is
            // dropped.
            if (oldEdge != null)
            {
                IIdentifiable obj = instance;
                ReinstateEdge(ref obj, ref priorInstance, ref oldEdge);
            }

            // The clone made by the previous run is removed from the graph, so repeated runs do
            // not accumulate clones.
            if (instance != null && Session.Current.ObjectGraph.ContainsVertex(instance))
            {
                Session.Current.ObjectGraph.RemoveVertex(instance);
            }

            // The fresh clone replaces instance. priorInstance receives the clone's new root edge,
            // and oldEdge receives the provisional root edge that ClonePart gave it and Relocate
            // replaced.
            priorInstance = CloneAndRelocate(partIn, location, false, targetIn, out instance, out targets, out oldEdge, out _);
            part = instance;
            Session.Current.ObjectGraph.ExpireFrom(part);
        }

        [FunctionSuite("{EEA9B0A4-5FFD-4A8C-9825-6BBB101D0C39}")]
        [FunctionSet(CloneAndRelocateSet)]
        [Function("{C22E544A-1249-418E-A250-870D8A59BB9B}", "Clone And Relocate Part", "CloneRelocate", "", 2, "", false, "ReinstateEdge")]
        public static void CloneAndRelocate(
            [Hidden, Cached(true)] ref Part instance, 
            [Hidden, Cached(true)] ref IObjectGraphEdge priorInstance,
            [Hidden, Cached(true)] ref IObjectGraphEdge oldEdge,
            [Signature("Part", "Part", "", -1, "", false)]Part partIn, 
            MatrixFrame location,
            [Signature("Procedure", "Procedure", "", -1, "", false)]List<Procedure> procedureIn,
            [Rendered] out Part part, 
            [Rendered] out List<Procedure> procedures)
        {
            // Uses the same undo-and-clone cycle as the target overload, with procedures copied
            // instead of targets.
            if (oldEdge != null)
            {
                IIdentifiable obj = instance;
                ReinstateEdge(ref obj, ref priorInstance, ref oldEdge);
            }

            if (instance != null && Session.Current.ObjectGraph.ContainsVertex(instance))
            {
                Session.Current.ObjectGraph.RemoveVertex(instance);
            }

            // Here the procedures and their motion targets are cloned before the clone is
            // relocated.
            priorInstance = CloneAndRelocate(partIn, location, false, procedureIn, out instance, out procedures, out oldEdge, out _);
            part = instance;
            Session.Current.ObjectGraph.ExpireFrom(part);
        }
        #endregion

        #region Util functions
        internal static IObjectGraphEdge Relocate(Part part, MatrixFrame location, bool relative,
            out IObjectGraphEdge oldEdge, out MatrixFrame relativeTransformation)
        {
            // A part for which the graph reports no in-edges, or whose in-edges include none from
            // the root, raises the same modeling error.
            if (!Session.Current.ObjectGraph.TryGetInEdges(part, out var inEdges))
            {
                throw new Alert(AlertTopics.Modeling, AlertLevel.Error, "Relocation failed.", "The part is not connected to the world.");
            }
            
            
            // The root edge is the one flagged IsDefaultRootConnection or sourced at the graph
            // root. Other incoming edges are ignored.
            oldEdge = inEdges.FirstOrDefault(e => e.IsDefaultRootConnection || e.Source == Session.Current.ObjectGraph.Root);
            if (oldEdge == null)
            {
                throw new Alert(AlertTopics.Modeling, AlertLevel.Error, "Relocation failed.", "The part is not connected to the world.");
            }
            
            // Needs to create new edge clone as some properties in Edge are immutable and requires new instance.
            var edge = oldEdge.CloneEdge();

            // The original edge is removed and its clone added back with the new location. The
            // returned edge is therefore a different object from oldEdge, which callers keep for
            // restoring.
            Session.Current.ObjectGraph.RemoveEdge(oldEdge);

            // With current root location C and argument L: absolute mode sets the edge to L and
            // returns L.RelativeTo(C), while relative mode sets the edge to C.Multiply(L) and
            // returns L itself as relativeTransformation.
            if (!relative)
            {
                relativeTransformation = location.RelativeTo(edge.LocationOnSource);
            }
            else
            {
                relativeTransformation = location;
                location = edge.LocationOnSource.Multiply(location);
            }

            edge.LocationOnSource = location;
            
            Session.Current.ObjectGraph.AddEdge(edge);
            Session.Current.ObjectGraph.ExpireFrom(part);
            return edge;
        }

        internal static IObjectGraphEdge CloneAndRelocate(Part part, MatrixFrame location, bool relative,
            List<Target> targets, out Part clonedPart, out List<Target> relocatedTarget, out IObjectGraphEdge oldEdge, out MatrixFrame relativeTransformation)
        {
            // The clone is first attached to the root through ClonePart and then moved. oldEdge is
            // therefore the clone's provisional root edge, whose location is copied from the
            // original's first in-edge.
            clonedPart = ClonePart(part);
            var iedge = Relocate(clonedPart, location, relative, out oldEdge, out relativeTransformation);
            
            var dictionary = new Dictionary<Target, Target>();
            relocatedTarget = new List<Target>();

            // With no targets, the result is the relocated clone and an empty relocatedTarget
            // list.
            if (targets == null)
                return iedge;

            foreach (var target in targets)
            {
                Target t = target.Clone();
                // Targets hosted on the original part get their frame relocated from the
                // provisional root location to the new one. Other targets are copied unchanged.
                if (target.Frame.CartesianFrame.Host.Equals(part))
                {
                    t.Frame.CartesianFrame = new ReferencedFrame(part,
                        target.Frame.CartesianFrame.Frame.Relocate(oldEdge.LocationOnSource, iedge.LocationOnSource));
                }

                relocatedTarget.Add(t);
                // When the same target appears twice, the map keeps the first copy, but both
                // copies are still added to relocatedTarget.
                if (!dictionary.ContainsKey(target))
                    dictionary.Add(target, t);
            }
            // Copies that point at another target through ITargetReferencedResolver are repointed
            // to that target's copy when one exists in the map.
            EnsureClonedTargetReferences(dictionary, relocatedTarget);
            return iedge;
        }

        internal static IObjectGraphEdge CloneAndRelocate(Part part, MatrixFrame location, bool relative,
            List<Procedure> procedures, out Part clonedPart, out List<Procedure> clonedProcedures, out IObjectGraphEdge oldEdge, out MatrixFrame relativeTransformation)
        {
            // procedures is enumerated without a null check, so it must not be null. Unlike the
            // target overload, the clone is relocated only at the end, after all procedures are
            // copied.
            clonedPart = ClonePart(part);
            clonedProcedures = new List<Procedure>();
            var dictionary = new Dictionary<Target, Target>();

            foreach (var p in procedures)
            {
                // The cloned procedure keeps the source alias.
                var procedure = p.Clone();
                procedure.Identity.Alias = p.Identity.Alias;

                foreach (var action in procedure.Vertices.OfType<MotionAction>())
                {
                    // s is the target the action held before MakeSettingsUnique. It serves as the
                    // map key for every action that shared it.
                    var s = action.Settings.Target;
                    action.MakeSettingsUnique(false);

                    Target target;
                    // The first action that meets s keeps its own target produced by
                    // MakeSettingsUnique. Later actions with the same original target, even in
                    // other procedures, reuse that object, so actions that shared a target still
                    // share one.
                    if (!dictionary.TryGetValue(s, out target))
                    {
                        target = action.Settings.Target;
                    }

                    // Reference equality: only targets hosted by this exact part object are moved
                    // to the clone, keeping the same frame value.
                    if (ReferenceEquals(part, s?.Frame?.CartesianFrame?.Host))
                    {
                        target.Frame.CartesianFrame = new ReferencedFrame(clonedPart,
                            target.Frame.CartesianFrame.Frame);
                    }

                    action.Settings.Target = target;
                    
                    // For a repeated key the map is set to the same object it already holds.
                    if(dictionary.ContainsKey(s))
                        dictionary[s] = target;
                    else
                    {
                        dictionary.Add(s, target);
                    }
                }

                // Called once per procedure, after all of its actions have their targets replaced.
                procedure.UpdateSimulationGraph();
                clonedProcedures.Add(procedure);
            }

            // Repoints targets that reference other targets before the clone is relocated.
            EnsureClonedTargetReferences(dictionary, clonedProcedures);
            return Relocate(clonedPart, location, relative, out oldEdge, out relativeTransformation);
        }

        internal static void EnsureClonedTargetReferences(Dictionary<Target, Target> clonedTargets, List<Procedure> procedures)
        {
            foreach (var action in procedures.SelectMany(procedure => procedure.Vertices.OfType<MotionAction>()))
            {
                
                // Only targets implementing ITargetReferencedResolver with a non-null
                // ReferencedTarget are touched.
                if (!(action.Settings.Target is ITargetReferencedResolver resolver && resolver.ReferencedTarget != null))
                    continue;
                
                clonedTargets.TryGetValue(resolver.ReferencedTarget, out var t);
                resolver.ReferencedTarget = t;

            }
        }

        internal static void EnsureClonedTargetReferences(Dictionary<Target, Target> clonedTargets, IEnumerable<Target> targets)
        {
            foreach (var target in targets)
            {
                if (!(target is ITargetReferencedResolver resolver && resolver.ReferencedTarget != null))
                    continue;
                
                // A referenced target absent from the map keeps its current reference.
                if (clonedTargets.TryGetValue(resolver.ReferencedTarget, out var t))
                    resolver.ReferencedTarget = t;
            }
        }
        /// <summary>
        /// Clones the part and gives the copy a root edge built from the original's first in-edge.
        /// The original must have at least one in-edge, because First is called on it.
        /// </summary>
        private static Part ClonePart(Part part)
        {
            var clonedPart = part.Clone() as Part;
            Session.Current.ObjectGraph.TryGetInEdges(part, out var e);

            var edge = e.First().CloneEdgeTo(Session.Current.ObjectGraph.Root, clonedPart, false);
            Session.Current.ObjectGraph.AddVertex(clonedPart);
            Session.Current.ObjectGraph.AddEdge(edge);
            Session.Current.ObjectGraph.ExpireFrom(clonedPart);
            return clonedPart;
        }
        /// <summary>
        /// This undo step is named in the interactive Function attributes. It removes the edge a
        /// run added and re-adds the one it replaced, but only while both ends of that edge are
        /// still graph vertices. It returns a one-element list holding instance.
        /// </summary>
        internal static IEnumerable<IIdentifiable> ReinstateEdge(ref IIdentifiable instance, ref IObjectGraphEdge edgeToRemove, ref IObjectGraphEdge edgeToReinstate)
        {
            Session.Current.ObjectGraph.RemoveEdge(edgeToRemove);
            if (Session.Current.ObjectGraph.ContainsVertex(edgeToReinstate.Source) &&
                Session.Current.ObjectGraph.ContainsVertex(edgeToReinstate.Target))
            {
                Session.Current.ObjectGraph.AddEdge(edgeToReinstate);
            }
            return new List<IIdentifiable>
            {
                instance
            };
        }
        #endregion
        #endregion

        #region Runtime functions


        public static void PlacePart(
            [Hidden, FromCatalog(new[] { "part" }), Cached(true)] ref Part instance,
            [Default(null)] string alias,
            [Default(null)] MatrixFrame location,
            [Rendered] out Part part
            )
        {
            // instance comes from the catalog, and a warning alert is raised when none is
            // selected. The alias is overwritten even when null.
            part = instance ?? throw new ArgumentMissingAlert(AlertTopics.Argument, AlertLevel.Warning, "Part Instantiation Failed", "No preset is selected.");
            part.Identity.Alias = alias;
            
            // The vertex is removed first so the part ends up with a single fresh root connection
            // at location.
            if (Session.Current.ObjectGraph.ContainsVertex(instance))
            {
                Session.Current.ObjectGraph.RemoveVertex(instance);
            }
            
            Session.Current.ObjectGraph.ExpireFrom(part);
            instance = part;
            Connection c = new Connection((Reference)Session.Current.ObjectGraph.Root, part, location, null, null) { IsDefaultRootConnection = true };
            Session.Current.ObjectGraph.AddVertex(part);
            Session.Current.ObjectGraph.AddEdge(c);
        }
        #endregion

        #region IGraphItem

        public static void GetProperties(Part part,
            [Default(null)] ObjectGraph objectGraph,
            out List<IObjectGraphVertex> inVertices, out List<IObjectGraphVertex> outVertices,
            out List<IObjectGraphEdge> inEdges, out List<IObjectGraphEdge> outEdges,
            out MatrixFrame neutralLocationInWorld, out MatrixFrame currentLocationInWorld, out MatrixFrame locationInParent,
            out List<Mesh> body, out List<Mesh> volumetricRepresentation)
        {
            ObjectGraph.GetVertexProperties(part, objectGraph, out inVertices, out outVertices, out inEdges, out outEdges, out neutralLocationInWorld, out currentLocationInWorld, out locationInParent);
            // Highest-resolution meshes are returned as body and lowest-resolution meshes as the
            // volumetric representation. A null part, body or resolution yields null lists.
            body = part?.Body?.HighestResolution?.ToList();
            volumetricRepresentation = part?.Body?.LowestResolution?.ToList();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Body
        /// </summary>
        [DataMember]
        public Body Body
        {
            get { return _body; }
            set
            {
                // Assigning an equal body is ignored, so OnPropertyChanged fires only on a change.
                if (Equals(_body, value))
                    return;

                _body = value;
                OnPropertyChanged();
            }
        }
        private Body _body;

        /// <summary>
        /// <see cref="Mass"/>.
        /// </summary>
        [DataMember]
        public Mass Mass
        {
            get { return _mass; }
            set
            {
                if (_mass == value)
                    return;

                _mass = value;
                OnPropertyChanged();
            }
        }
        private Mass _mass;

        /// <summary>
        /// Center of mass.
        /// </summary>
        [DataMember]
        public MatrixFrame CenterOfMass
        {
            get { return _centerOfMass; }
            // With a protected setter, outside code sets the centre of mass only through the
            // constructors or Create.
            protected set
            {
                if (_centerOfMass == value)
                    return;

                _centerOfMass = value;
                OnPropertyChanged();
            }
        }
        private MatrixFrame _centerOfMass;
        #endregion

        #region ICloneable

        /// <inheritdoc />
        public override IObjectGraphVertex Clone()
        {
            // The default clone keeps the highest fidelity. The overload below lets callers cap it
            // and request a geometric representation.
            return new Part(this, RepresentationLevel.High);
        }

        /// <inheritdoc />
        public virtual IObjectGraphVertex Clone(RepresentationLevel? fidelity, bool ensureGeometricRepresentation = false)
        {
            return new Part(this, fidelity, ensureGeometricRepresentation);
        }


        /// <summary>
        /// Both interface clones go through Clone(), so they also copy at high fidelity.
        /// </summary>
        ICataloguable ICloneable<ICataloguable>.Clone() => (Part)Clone();

        Part ICloneable<Part>.Clone() => (Part)Clone();

        #endregion

        #region Methods

        /// <summary>
        /// Gets body located on its parent.
        /// </summary>
        /// <param name="graph"><see cref="ObjectGraph"/> associated with the part.</param>
        /// <param name="neutral">True to use parent's <see cref="KinematicState.Neutral"/> location, false to use the host's <see cref="KinematicState.Current"/> location.</param>
        /// <returns>Model body located at parent.</returns>
        public Body GetBodyOnParent(ObjectGraph graph = null, bool neutral = true)
        {
            // Returns null when there is no body or it is invalid. Otherwise a clone of the body
            // is moved to the part's location in its parent, taken from the given graph or the
            // session graph, and Body itself is left unchanged.
            if (Body != null)
            {
                graph = graph ?? Session.Current.ObjectGraph;
                if (!Body.IsValid) return null;
                var l = graph.LocateInParent(this, 0, neutral);
                var body = Body.Clone();
                body.Relocate(l);
                return body;
            }

            return null;
        }


        /// <summary>
        /// Finds the closest point and distance to the specified <paramref name="point"/>.
        /// </summary>
        public Vector3D ClosestPoint(Vector3D point, out m distance)
        {
            // Without a valid body, the part's world origin is used: the result is that position,
            // and distance is measured to it.
            if (Body != null && Body.IsValid)
            {
                return Body.ClosestPoint(point, out distance);
            }
            var l = LocationInWorld().Position;
            distance = point.DistanceTo(l);
            return l;
        }

        /// <summary>
        /// Calculates the distance to a provided part through mesh bodies.
        /// </summary>
        public m DistanceTo(Part part)
        {
            // Body is dereferenced directly, so this part must have one. A null part passes a null
            // body on.
            return Body.DistanceTo(part?.Body); 
        }

        #endregion
    }
}
