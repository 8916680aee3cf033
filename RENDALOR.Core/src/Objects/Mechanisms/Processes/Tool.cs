/*
 * Defines a mechanism made of a body part plus one or more tool center point (TCP) connections,
 * with a mass, a center of mass and a set of effects. All three Create overloads follow the same
 * path. InitializeCreation reuses or builds the identity and the base part. The tool is then built
 * with its TCP connections. FinalizeCreation assigns the mass and center of mass last. Place takes
 * a different route: it gets the tool through the generic mechanism placement and then renames its
 * active endpoint.
 */
using RENDALOR.Alerts;
using RENDALOR.Display;
using RENDALOR.Graphs;
using RENDALOR.Objects.Parts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Force;
using RENDALOR.Units.Mass;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Temperature;
using RENDALOR.Units.Torque;
using RENDALOR.Reflection;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Objects.Mechanisms.Processes
{
    [DataContract]
    public class Tool : Mechanism
    {
        /// <summary>
        /// Set identifier shared by the three Create overloads through their FunctionSet
        /// attributes.
        /// </summary>
        const string GenericToolFactorySet = "514f37fe-e3c3-49e9-9bca-3b5ed40cfdc5";

        [Function("{31D35B12-0008-4407-B614-75C7BC16A968}", "Tool", "Tool")]
        [FunctionSuite("{E01A5A16-B5EC-41BA-A559-71C702B9D223}", "Tool", "Tool", "Places a tool in the document.", 1, "Tool Preset")]
        [FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        [FunctionSubcategory("2f24a9bc-0658-4989-b7d2-7f1b9a7ac4a2")]
        public static void Place(
             [FromCatalog("tool"), Cached(true), Hidden] ref Mechanism instance
            , [Default(null)]string alias
            , [Default(null)]MatrixFrame location
            , [Default(null)]double[] position
            , [Rendered]out Tool tool)
        {
            // Placement is handed to the generic mechanism routine, whose result must be a Tool or
            // the alert below is thrown.
            Mechanism.Place(ref instance, alias, location, position, null, out Mechanism mechanism);

            tool = mechanism as Tool;

            if (tool == null)
            {
                throw new ArgumentInvalidAlert("Tool instantiation failed.", "mechanism");
            }

            // Renames only when an alias is given and the active endpoint has an identity; for
            // alias "Gripper" the endpoint becomes "Gripper TCP", the same pattern as GetTCPAlias.
            if (!string.IsNullOrEmpty(alias) && tool.ActiveEndPoint?.Identity != null)
            {
                tool.ActiveEndPoint.Identity.Alias = alias + " TCP";
            }
        }

        [FunctionSet(GenericToolFactorySet, "Generic Tool", "Tool", "Creates a generic tool.", -1)]
        [Obsolete()]
        [Function("{398C895B-CC6A-46EA-A9CC-52ED9AF2B351}", "Tool", "Tool", "", 0)]
        [FunctionSuite("{541510C7-8C7D-4DD5-9130-AC26D34C5E9C}", "Create Tool", "Tool", "Creates a tool.", 0, "Tool")]
        [FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        [FunctionSubcategory("fd2dfc1b-5fc9-467f-9ec2-982ccb6d55a3")]
        public static void Create(
            [Hidden, Cached(true)]ref Tool instance,
            [Default("Tool")]string alias,
            MatrixFrame frame,
            [Default(null)]List<Mesh> body,
            [Default(null)]Mass mass,
            MatrixFrame toolFrame,
            [Rendered]out Tool tool)
        {
            // Forwards with null color and null center of mass, so FinalizeCreation can only
            // assign the mass.
            Create(ref instance, alias, frame, body, null, mass, null, toolFrame, out tool);
        }

        [FunctionSuite("{541510C7-8C7D-4DD5-9130-AC26D34C5E9C}")]
        [FunctionSet(GenericToolFactorySet)]
        [Function("{AE1A6440-B6A0-4DE5-B19D-7F1A849A0F8F}", "Tool", "Tool", "", 1)]
        public static void Create(
            [Hidden, Cached(true)]ref Tool instance,
            [Default("Tool")]string alias,
            MatrixFrame frame,
            [Default(null)]List<Mesh> body,
            [Default(null)]List<MeshDisplayStyle> color,
            [Default(null)]Mass mass,
            [Default(null)]MatrixFrame centerOfMass,
            MatrixFrame toolFrame,
            [Rendered]out Tool tool)
        {
            // The returned frame is the tool frame expressed relative to the base part's world
            // location, which the constructor below appends as the TCP connection.
            toolFrame = InitializeCreation(instance, alias, frame, body, color, mass, centerOfMass, toolFrame, out Identifier identity, out Part basePart, true);

            instance = new Tool(identity, toolFrame, basePart)
            {
                IsRuntimeAssembly = true,
            };

            FinalizeCreation(instance, mass, centerOfMass);

            tool = instance;

            WarnIfHeavy(tool.Base.Body.HighestResolution);
        }

        [Function("{2CD2EB88-8E47-4748-AAC5-B877A83691D2}", "Tool", "Tool", "", 2)]
        [FunctionSet(GenericToolFactorySet)]
        [FunctionSuite("{541510C7-8C7D-4DD5-9130-AC26D34C5E9C}")]
        public static void Create(
            [Hidden, Cached(true)]ref Tool instance,
            [Default("Tool")]string alias,
            MatrixFrame frame,
            [Default(null)]List<Mesh> body,
            [Default(null)]List<MeshDisplayStyle> color,
            [Default(null)]Mass mass,
            [Default(null)]MatrixFrame centerOfMass,
            [Default(null)]List<string> endpointAlias,
            List<MatrixFrame> endpointFrame,
            [Rendered]out Tool tool,
            out List<Connection> endPoint)
        {
            // At least one endpoint frame is required, since an empty list throws here; this
            // overload ignores the frame InitializeCreation returns and converts each endpoint
            // itself below.
            MatrixFrame toolFrame = endpointFrame[0];

            InitializeCreation(instance, alias, frame, body, color, mass, centerOfMass, toolFrame, out Identifier identity, out Part basePart, true);

            // Name of the first endpoint: the first given alias, else the tool alias plus " TCP",
            // or just "TCP" when the alias is empty.
            string prefix = endpointAlias?.Count >= 1 ? endpointAlias[0] : GetTCPAlias(identity.Alias);

            // Later endpoints use their own alias when one exists at that index, else the prefix
            // plus the index; with no aliases, alias "Tool" and three frames this yields "Tool
            // TCP", "Tool TCP1", "Tool TCP2".
            string GetAlias(int i)
            {
                if (i == 0)
                {
                    return prefix;
                }

                if (endpointAlias != null && endpointAlias.Count > i)
                {
                    return endpointAlias[i];
                }

                return $"{prefix}{i}";
            }

            List<IObjectGraphEntity> parts = new List<IObjectGraphEntity>() { basePart };

            // Endpoint frames arrive in world coordinates and are stored relative to the base
            // part, so the base part's world location is computed once before the loop.
            MatrixFrame worldFrame = basePart.LocationInWorld(true);

            Connection activeEndPoint = null;

            for (int i = 0; i < endpointFrame.Count; ++i)
            {
                MatrixFrame relativeFrame = endpointFrame[i].RelativeTo(worldFrame);

                Connection endPointNew = CreateTCP(basePart, relativeFrame, GetAlias(i));

                parts.Add(endPointNew);

                // Only the first endpoint is made active; the others remain extra connections.
                if (i == 0)
                {
                    activeEndPoint = endPointNew;
                }
            }

            instance = new Tool(identity, parts.ToArray())
            {
                IsRuntimeAssembly = true,
            };

            instance.SetActiveEndPoint(activeEndPoint, Persistence.Permanent);

            FinalizeCreation(instance, mass, centerOfMass);

            tool = instance;

            // Copies the finished tool's connections into a new list for the endpoint output.
            endPoint = tool.Connections.ToList();

            WarnIfHeavy(tool.Base.Body.HighestResolution);
        }

        protected static void WarnIfHeavy(IEnumerable<Mesh> meshes, int faceCountThreshold = 5000)
        {
        }

        /// <summary>
        /// Shared first stage of the Create overloads: a cached instance keeps its identity and
        /// base part, and its identity is renamed when an alias is given; without an instance a new
        /// identifier is made from the alias.
        /// </summary>
        protected static MatrixFrame InitializeCreation(Tool instance
            , string alias
            , MatrixFrame frame
            , List<Mesh> body
            , List<MeshDisplayStyle> material
            , Mass mass
            , MatrixFrame centerOfMass
            , MatrixFrame toolFrame
            , out Identifier identity
            , out Part basePart
            , bool cleanupGeneratedParts = false)
        {
            basePart = null;

            if (instance != null)
            {
                basePart = instance.Base;
            }

            if (instance?.Identity != null && !string.IsNullOrEmpty(alias))
            {
                instance.Identity.Alias = alias;
            }

            identity = instance?.Identity ?? new Identifier(alias);

            // With cleanup requested, every vertex of the previous instance is removed from the
            // session object graph, so its old parts and endpoints are not left there when the
            // tool is rebuilt.
            if (instance != null && cleanupGeneratedParts)
            {
                foreach (IObjectGraphVertex vertex in instance.Vertices)
                {
                    // Remove child edges / vertices:
                    Session.Current.ObjectGraph.RemoveVertex(vertex);
                }
            }

            // Creates the base part, or updates the reused one through ref, named after the
            // identity alias plus " body".
            Part.Create(ref basePart, identity.Alias + " body", frame, body, null
                , true, material, mass, centerOfMass, out basePart);

            // Converts the world tool frame into the base part's frame, so the TCP is kept
            // relative to the body.
            return toolFrame.RelativeTo(basePart.LocationInWorld(true));
        }

        protected static void FinalizeCreation(
            Tool instance
            , Mass mass
            , MatrixFrame centerOfMass)
        {
            // Null arguments are skipped rather than assigned, so the setters raise change
            // notifications only for values that were supplied.
            if (mass != null)
            {
                instance.Mass = mass;
            }

            if (centerOfMass != null)
            {
                instance.CenterOfMass = centerOfMass;
            }
        }

        private Mass mass;

        [DataMember]
        public Mass Mass
        {
            get => mass;
            set
            {
                // A notification is raised only when the new value differs by the type's
                // inequality operator.
                if (mass != value)
                {
                    mass = value;

                    OnPropertyChanged(nameof(Mass));
                }
            }
        }

        private MatrixFrame centerOfMass;

        [DataMember]
        public MatrixFrame CenterOfMass
        {
            get => centerOfMass;
            set
            {
                if (centerOfMass != value)
                {
                    centerOfMass = value;

                    OnPropertyChanged(nameof(CenterOfMass));
                }
            }
        }

        private HashSet<IToolEffect> effects = new HashSet<IToolEffect>();

        public virtual HashSet<IToolEffect> Effects
        {
            get => effects;
            set
            {
                // Compared with object.Equals, so assigning the same set instance raises no
                // notification, and adding or removing items in the set never raises one.
                if (!object.Equals(effects, value))
                {
                    effects = value;

                    OnPropertyChanged(nameof(Effects));
                }
            }
        }

        /// <summary>
        /// Builds a new ToolState for this tool on every call; subclasses may override it to return
        /// their own state type.
        /// </summary>
        public virtual IToolState GetState() => new ToolState(this, false);

        /// <summary>
        /// Adds the new endpoint as an extra connection at the end of the connection list and makes
        /// it active; earlier endpoints stay attached.
        /// </summary>
        public void SetTCP(MatrixFrame tcp, string alias = null)
        {
            Connection newEndpoint = CreateTCP(tcp, alias);

            AddEdge(newEndpoint, Connections.Count, -1, -1, Connections.Count);

            SetActiveEndPoint(newEndpoint, Persistence.Permanent);
        }

        /// <summary>
        /// Without an alias, the endpoint is named from the tool alias; for example "Drill" gives
        /// "Drill TCP".
        /// </summary>
        private Connection CreateTCP(MatrixFrame tcp, string alias = null)
            => CreateTCP(Base, tcp, string.IsNullOrEmpty(alias) ? GetTCPAlias(Identity.Alias) : alias);

        /// <summary>
        /// A null alias becomes an empty identifier name.
        /// </summary>
        private static Connection CreateTCP(Reference root, MatrixFrame tcp, string alias = null)
            => new Connection(root, null, tcp, null, new Identifier(alias ?? string.Empty), true);

        private static string GetTCPAlias(string alias)
            => string.IsNullOrEmpty(alias) ? "TCP" : alias + " TCP";

        /// <summary>
        /// Copies the components and adds one TCP connection rooted at the first component, which
        /// must exist because First throws on an empty array; the TCP is named from the identity
        /// alias.
        /// </summary>
        private static IObjectGraphEntity[] AppendTCP(Identifier identity, MatrixFrame tcp, params IObjectGraphEntity[] components)
        {
            IObjectGraphEntity[] newComponents = new IObjectGraphEntity[components.Length + 1];

            for (int i = 0; i < components.Length; ++i)
            {
                newComponents[i] = components[i];
            }

            newComponents[components.Length] = CreateTCP(components.First() as Reference, tcp, GetTCPAlias(identity.Alias));
            
            return newComponents;
        }

        protected override Mechanism CloneWithoutContent(bool retainGuid)
        {
            // Copies the identity, a clone of the mass and a new set holding the same effect
            // objects, so adding or removing effects on the clone leaves the original's set
            // unchanged.
            Tool tool = new Tool()
            {
                Identity = Identity.Clone(retainGuid),
                Mass = Mass?.Clone(),
                Effects = new HashSet<IToolEffect>(Effects),
            };

            return tool;
        }

        [JsonConstructorAttribute]
        protected Tool() : base() { }

        protected Tool(Identifier identity, params IObjectGraphEntity[] components) : base(identity, components)
        {
        }

        /// <summary>
        /// Used by the single-frame Create overload: AppendTCP runs before the base constructor and
        /// adds the TCP connection to the components.
        /// </summary>
        protected Tool(Identifier identity, MatrixFrame tcp, params IObjectGraphEntity[] components) : base(identity, AppendTCP(identity, tcp, components))
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The active endpoint's edge is removed before base disposal runs.
            RemoveEdge(ActiveEndPoint, true);

            base.Dispose(disposing);
        }
    }
}
