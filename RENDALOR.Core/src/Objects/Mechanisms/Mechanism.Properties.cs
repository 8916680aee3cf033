using RENDALOR.Alerts;
using RENDALOR.Catalogs;
using RENDALOR.Control;
using RENDALOR.Graphs;
using RENDALOR.Motion;
using RENDALOR.Objects.Parts;
using Newtonsoft.Json;
using QuikGraph;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using static RENDALOR.Helpers.StringHelpers;
using static RENDALOR.Resources.AlertTopics;
using RENDALOR.Spatial;

namespace RENDALOR.Objects.Mechanisms
{
    /// <summary>
    /// Provides means for constructing and evaluating tree-shaped object graphs composed of <see cref="IObjectGraphVertex"/>, i.e. 
    /// <see cref="Objects.Parts.Part"/> vertices and <see cref="IObjectGraphEdge"/>, i.e. <see cref="Joint"/> and <see
    /// cref="Connection"/> edges. The graph is subject to the following<br/>
    /// Graph requirements:
    /// <list type="bullet">
    ///     <item>The graph must be tree-shaped and hence not contain any cycles.</item>
    ///     <item>The first part passed to construction will be the base part of the graph.</item>
    ///     <item>Each joint may have only one independent child and each child must be connected with the help of a joint.</item>
    ///     <item>Joints may neither have multiple parents nor children.</item>
    ///     <item>Parts representing joint bases can be left out during construction but will be added automatically.</item>
    ///     <item>Connections are considered flanges (i.e. the preferred active end point). Multiple flanges per part are allowed.</item>
    /// </list>
    /// <br/>
    /// Some additional notes:
    /// <list type="bullet">
    ///     <item>Each part represents a graph vertex, i.e. a node that might have several adjacent edges.</item>
    ///     <item>Each joint represents a directed edge from the joint base part to the joint tip part.</item>
    ///     <item>Mechanisms can be nested, i.e. they can have sub-mechanisms that will be considered in all kinematic calculations.</item>
    ///     <item>Embedding a mechanism as sub-mechanism usually requires a <see cref="Connection"/> as loop back to the original mechanism.</item>
    ///     <item>If the mechanism is moved to runtime, the main mechanism will mark the embedded sub-mechanism as runtime part.</item>
    ///     <item>In order to remove ambiguity in graphs with multiple active joints, the joint mapping <see cref="JointMapping"/> may be
    ///           specified. This is recommended for robots that have more than a single mapping, such as dual arm robots for instance.</item>
    /// </list>
    /// </summary>
    /// <seealso cref="IObjectGraphVertex"/>
    /// <seealso cref="IObjectGraphEdge"/>
    /// <seealso cref="Connection"/>
    /// <seealso cref="Joint"/>
    /// <seealso cref="Objects.Parts.Part"/>
    public partial class Mechanism : ObjectGraph, INotifyStateChanged<IMechanismState>, ICached, IControllableObject
    {
        // Backing fields of the properties below.
        private bool _isRuntimeAssembly;
        private bool _maintainSessionGraph;
        private Mechanism _endEffector;
        private JointPositions _initialJointPositions;
        private JointSpeeds _initialJointSpeeds;
        private JointAccelerations _initialJointAccelerations;
        private bool _isJointMappingGenerated;

        /// <summary>
        /// Constructs a new instance of a mechanism graph. For a detailed explanation of the graph, see the class description,
        /// <see cref="Mechanism"/>.
        /// </summary>
        /// <param name="identity"> The identifier for this mechanism. </param>
        /// <param name="activeJointIndices"> A mapping of type <see cref="Int32"/>[] specifying which index value (or control value) will be mapped to
        ///                                   which active joint index (or the index of this joint in the list of active joints. For instance, an array
        ///                                   given as <see langword="new"/> <see cref="Int32"/>[] <c>{ 11000, 10100 }</c> defines two mappings, where the
        ///                                   first entry <c>11000</c> will be mapped to the first active joint in the list and the second entry <c>10100
        ///                                   </c> will be mapped to the second active joint in the list, respectively.<br/>
        ///                                   The mapping is only relevant for mechanisms that have more than one active joint. A joint is considered
        ///                                   active if it is not passive. Furthermore, the joint mapping essentially creates a bijection from graph
        ///                                   joint space to coordinate space. Thus, no two active joints may have the same control value.<br/>
        ///                                   If the mapping is not specified, the mapping will be generated automatically.</param>
        /// <param name="components">
        /// A list of object graph components that will be considered when constructing this mechanism. The first
        /// <see cref="Parts.Part"/> given will be the base of the object graph.
        /// </param>
        /// <exception cref="ArgumentInvalidAlert"> The mechanism can not be constructed because the passed parts are invalid.
        ///                                         This might be raised, for instance, if a part has multiple active parent joints
        ///                                         or if parts referenced by edges are not listed as components. </exception>
        /// <exception cref="ArgumentInvalidAlert"> The mechanism can not be constructed because the first component is not a part. </exception>
        /// <exception cref="ArgumentConflictAlert"> The mechanism can not be constructed because the given joint mapping does not match the active
        ///                                          joint count. </exception>
        public Mechanism(
            Identifier identity,
            Int32[] activeJointIndices = null,
            params IObjectGraphEntity[] components) : this(identity)
        {
            // Store all given vertices (parts)..
            var vertices = components.OfType<IObjectGraphVertex>().ToList();

            // .. and all edges (joints and connections).
            var edges = components.OfType<IObjectGraphEdge>().ToList();

            // Collect all parts that are referenced by edges but not listed as components.
            var orderedObjectChain = new List<IObjectGraphVertex>();

            // Targets of active joints encountered so far.
            var activeJointTargets = new HashSet<Guid>();

            #region Graph Integrity Checks

            // 1) Make sure all edges, sources and targets..
            foreach (var edge in edges)
            {
                // .. have sources that are vertices, and .. 
                if (!vertices.Contains(edge.Source))
                {
                    // A source missing from the vertex list is gathered rather than thrown at
                    // once, so one alert can name every missing part.
                    orderedObjectChain.Add(edge.Source);
                }

                // .. have targets that are vertices, unless they are placeholder parts.
                if (!(edge.Target is Placeholder) && !vertices.Contains(edge.Target))
                {
                    // Placeholder targets are exempt, so an edge may end in a placeholder without
                    // listing it as a component.
                    orderedObjectChain.Add(edge.Target);
                }

                // 2) Make sure no part has more than one active parent joint.
                var joint = edge as Joint;

                // Only active joints count toward the one-parent rule; passive joints and
                // connections may share a target with an active joint.
                if (joint != null && !joint.IsPassive)
                {
                    // The target is identified by GUID, so two distinct objects sharing one
                    // identity still count as the same part.
                    var targetGuid = ((IIdentifiable)edge.Target).Identity.GUID;

                    // A second active joint onto an already seen target fails construction at
                    // once, before the missing-part check below runs.
                    if (activeJointTargets.Contains(targetGuid))
                    {
                        throw new ArgumentInvalidAlert(Modeling, AlertLevel.Error, "Mechanism creation failed.",
                            String.Format("The following part has multiple active parent joints: {0}.", edge.Target));
                    }

                    activeJointTargets.Add(targetGuid);
                }
            }

            // This runs only after every edge was visited, so an active-parent conflict is
            // reported before missing parts.
            if (orderedObjectChain.Count > 0)
            {
                String subject;
                // Singular and plural wording only; both branches lead to the same alert.
                if (orderedObjectChain.Count == 1)
                {
                    subject = "The following part is not listed as component: " + orderedObjectChain[0];
                }
                else
                {
                    subject = "The following parts are not listed as components: " +
                              String.Join(", ", orderedObjectChain.Select(v => v.ToString()));
                }

                throw new ArgumentInvalidAlert(Modeling, AlertLevel.Error, "Mechanism creation failed.", subject);
            }
            #endregion

            #region Graph map creation
            // Ensure the first body specified will be the mechanism root.
            var baseComponent = true;

            // Add all vertices to the object graph.
            foreach (var o in vertices)
            {
                AddVertex(o);

                // Only the first vertex is tested for being a part; later vertices of other vertex
                // types are accepted.
                if (!baseComponent) continue;

                var baseObject = o as Part;

                if (baseObject == null)
                {
                    // The vertex was already added before this throw, but the instance is not
                    // returned since the constructor fails.
                    throw new ArgumentInvalidAlert("Mechanism creation failed.",
                    "The first component is not a part.");
                }

                // Base writes through to the graph root, so the root is the first listed vertex,
                // not one inferred from the edges.
                Base = baseObject;

                baseComponent = false;
            }

            // Add edges in an unordered way first.
            foreach (var edge in edges)
            {
                // Edges go in exactly as given; their direction is not corrected until the end of
                // construction.
                AddEdge(edge);
            }
            #endregion

            #region New mapping logic and segment caches
            // Edges must be ordered first, because the mapping indexes into the active joint list
            // that ordering produces.
            OrderEdges();
            // A null mapping makes the joint map generate itself; a mapping whose length differs
            // from the active joint count throws here, after vertices and edges were already
            // added.
            ApplyJointMapping(activeJointIndices);
            #endregion

            #region Cache end effector and flange information
            // End point and initial positions are derived from the ordered, mapped graph, so they
            // must follow the two calls above.
            EnsureEndPoint();
            EnsureInitialJointPositions();
            #endregion
            #region Assure all edges point away from base
            // Edge direction is settled last, after ordering and mapping have already run on the
            // edges as they were given.
            EnsureDirectedMechanism();
            #endregion
        }

        #region Cloning construct
        /// <summary>Constructs a deep clone based on an existing mechanism graph.</summary>
        /// <param name="clonee"> The mechanism graph that will be cloned by this new instances. </param>
        protected Mechanism(Mechanism clonee) : this(clonee.Identity.Clone(false))
        {
            // The clone populates this new instance directly, passed as the target; the returned
            // vertex, edge and mechanism maps are not used here.
            clonee.Clone(out var vertexMap, out var edgeMap, out var mechanismMap, false, RepresentationLevel.High, this);
        }
        #endregion

        #region Properties

        /// <inheritdoc />
        public IReadOnlyList<Part> Segments => _segments;

        /// <inheritdoc />
        public IReadOnlyList<Joint> Joints => _joints;

        /// <inheritdoc />
        public IReadOnlyList<Joint> ActiveJoints => _activeJoints;

        /// <inheritdoc />
        public IReadOnlyList<Connection> Connections => _connections;

        /// <inheritdoc />
        public IReadOnlyList<IObjectGraphEdge> OrderedEdges => _orderedEdges;

        /// <summary>
        /// Determines sub-mechanisms that are dependent on the state of this main mechanism. A scenario following
        /// this setup can be found in featuring a positioner (e.g. positioning table) that is combined with a robot.
        /// For this use case the robot is a subordinated mechanism.
        /// </summary>
        /// <seealso cref="IsRuntimeAssembly"/>
        public Dictionary<Mechanism, Persistence> SubMechanisms
        {
            get => _subMechanisms;
            protected set
            {
                // Assigning the same dictionary instance raises no notifications.
                if (Equals(_subMechanisms, value)) return;

                _subMechanisms = value;
                // The surrogate and HasStationaryTool are derived from this dictionary, so their
                // listeners are notified as well.
                OnPropertyChanged(nameof(SubMechanismCollectionSurrogate));
                OnPropertyChanged(nameof(HasStationaryTool));
                OnPropertyChanged(nameof(SubMechanisms));
            }
        }

        /// <summary>
        /// Property surrogate for <see cref="SubMechanisms"/>.
        /// </summary>
        /// <seealso cref="SubMechanismCollectionSurrogate"/>
        [DataMember(Order = 3)]
        // ReSharper disable once UnusedMember.Local
        protected SubMechanismCollectionSurrogate SubMechanismCollectionSurrogate
        {
            get => new SubMechanismCollectionSurrogate(SubMechanisms);
            set
            {
                // The comparison uses a freshly built surrogate, so it depends on how the
                // surrogate defines equality.
                if (Equals(SubMechanismCollectionSurrogate, value)) return;

                if (value != null)
                {
                    for (var i = 0; i < value.Mechanisms.Count; i++)
                    {
                        // Entries are merged into the existing dictionary by index, so Mechanisms
                        // and Persistence are expected to have equal length; existing keys are
                        // overwritten, others kept.
                        SubMechanisms[value.Mechanisms[i]] = value.Persistence[i];
                    }
                }

                OnPropertyChanged("SubMechanismCollectionSurrogate");
            }
        }

        /// <summary>If this mechanism is embedded in another mechanism (e.g. robot mounted on a positioner), this property
        /// may be used to mark this mechanism as an embedded runtime mechanism.</summary>
        public Boolean IsRuntimeAssembly
        {
            get => _isRuntimeAssembly;
            set
            {
                if (_isRuntimeAssembly == value) return;

                _isRuntimeAssembly = value;

                OnPropertyChanged("IsRuntimeAssembly");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a session graph should be maintained.
        /// </summary>
        /// <remarks>
        /// Default value is <c>false</c>.
        /// </remarks>
        protected internal virtual bool MaintainSessionGraph
        {
            get => _maintainSessionGraph;
            set
            {
                if (_maintainSessionGraph == value)
                {
                    return;
                }

                _maintainSessionGraph = value;
                OnPropertyChanged("MaintainSessionGraph");
            }
        }

        /// <summary>
        /// The base part of this mechanism (i.e. the root of the object graph).
        /// </summary>
        [DataMember] public Part Base
        {
            // The cast throws if the root was set to a vertex that is not a part.
            get => (Part)Root;
            set
            {
                if (Equals(Base, value)) return;

                Root = value;

                OnPropertyChanged(nameof(Base));
            }
        }

        /// <summary>
        /// Gets or sets the end effector mechanism. If this property is set, the end effector mechanism will be integrated in 
        /// all relevant forward and inverse kinematics.
        /// </summary>
        [DataMember]
        public Mechanism EndEffector
        {
            get => _endEffector;
            protected set
            {
                if (Equals(_endEffector, value)) return;

                _endEffector = value;

                // ActiveEndPoint and Flange-related values depend on the end effector, so their
                // listeners are notified before the property itself.
                OnPropertyChanged(nameof(EndEffectorActiveEndPoint));
                OnPropertyChanged(nameof(ActiveEndPoint));
                OnPropertyChanged(nameof(Flange));
                OnPropertyChanged(nameof(EndEffector));
            }
        }

        /// <summary>
        /// Gets end effector mechanism flange (i.e. end point).
        /// </summary>
        public Connection EndEffectorActiveEndPoint => EndEffector?.ActiveEndPoint;

        /// <summary> Gets the flange (or active end point of this mechanism). </summary>
        public Connection ActiveEndPoint => EndEffectorActiveEndPoint ?? _activeEndPoint;

        /// <summary>Gets the flange (or active end point of this mechanism).</summary>
        public Connection Flange => _activeEndPoint;

        /// <summary>
        /// Indicates whether the mechanism is stationary, i.e. the flange position in world coordinate space will not change for any 
        /// joints.
        /// </summary>
        public Boolean IsStatic => Joints.Count <= 0;

        /// <summary>
        /// Indicates whether the mechanism has active (or free) joints, i.e. the flange position might change in local speace of the
        /// mechanism.
        /// </summary>
        public Boolean IsActive => ActiveJoints.Count > 0;

        /// <summary>
        /// Indicates whether all joint coordinates of this mechanism are passive, i.e. their position can not be
        /// actively controlled.
        /// </summary>
        public Boolean IsPassive => Joints.All(j => j.IsPassive);

        /// <summary>
        /// Indicates whether a cluster of sub-mechanisms with a tool and a workpiece, or similar is available. This property
        /// is used for calculations involving TCP frame transformations.
        /// </summary>
        public Boolean HasStationaryTool
        {
            get
            {
                // True only with more than one sub-mechanism and exactly two roots, and then only
                // when at least one sub-mechanism has no joints.
                if (SubMechanisms.Count > 1 && Roots.Count() == 2)
                {
                    return SubMechanisms.Keys.Any(m => m.IsStatic);
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the degrees of freedom of this mechanism (i.e. number of active joints).
        /// </summary>
        public Int32 DegreesOfFreedom => _activeJoints.Count;

        /// <summary>
        /// Gets or sets the initial joint positions of this mechanism.
        /// </summary>
        [DataMember]
        public JointPositions InitialJointPositions
        {
            get => _initialJointPositions;
            set
            {
                if (Equals(_initialJointPositions, value)) return;

                _initialJointPositions = value;
                OnPropertyChanged("InitialJointPositions");
            }
        }

        /// <summary>
        /// Gets or sets the initial joint speeds of this mechanism.
        /// </summary>
        [DataMember] public JointSpeeds InitialJointSpeeds
        {
            get => _initialJointSpeeds;
            set
            {
                if (Equals(_initialJointSpeeds, value)) return;

                _initialJointSpeeds = value;

                OnPropertyChanged("InitialJointSpeeds");
            }
        }

        /// <summary>
        /// Gets or sets the initial joint accelerations of this mechanism.
        /// </summary>
        [DataMember] public JointAccelerations InitialJointAccelerations
        {
            get => _initialJointAccelerations;
            set
            {
                if (Equals(_initialJointAccelerations, value)) return;

                _initialJointAccelerations = value;

                OnPropertyChanged("InitialJointAccelerations");
            }
        }

        /// <summary>
        /// Gets or sets the mechanism controller that manages all control signals for joint positions.
        /// </summary>
        [DataMember]
        public IController Controller
        {
            get => _controller;
            set
            {
                // The old controller is detached before the new one is attached, so this mechanism
                // is never registered with both; setting the same controller removes and re-adds
                // it.
                Controller?.RemoveControlledObject(this);

                _controller = value;

                Controller?.AddControlledObject(this);

                OnPropertyChanged("Controller");
            }
        }

        /// <summary>
        /// Gets an array of mapped joints. Array indices denote the control value positions of <see cref="JointPositions"/>.
        /// </summary>
        /// <remarks>
        /// This property is not settable. Please use <see cref="ApplyJointMapping(int[])"/> for reassignment.
        /// </remarks>
        public Joint[] MappedJoints => _mappedJoints ?? (_mappedJoints = FillJointMap());

        /// <summary>
        /// Gets a mapping of joints and their corresponding index. This property denotes the order index of control values
        /// for <see cref="JointPositions"/>.
        /// </summary>
        /// <remarks>
        /// This property is not settable. The assignment works solely using <see cref="ApplyJointMapping(int[])"/>. The 
        /// property is mainly used for querying.
        /// </remarks>
        /// <seealso cref="MappedJoints"/>
        public IReadOnlyDictionary<Joint, Int32> JointMapping => _jointMapping;

        /// <summary>
        /// Property surrogate for joint mapping.
        /// </summary>
        [DataMember(Order = 555)]
        private List<KeyValuePair<Joint, Int32>> JointMappingStore
        {
            get => JointMapping.ToList();
            set
            {
                if (Equals(JointMappingStore, value)) return;

                // Duplicate joint keys in the stored list make this throw.
                _jointMapping = value.ToDictionary(v => v.Key, v => v.Value);
                // Clearing the cached array forces MappedJoints to rebuild it from the restored
                // dictionary on next read.
                _mappedJoints = null;
                OnPropertyChanged("JointMappingStore");
            }
        }

        /// <summary>
        /// Indicates whether <see cref="JointMapping"/> was generated automatically (i.e. <c>true</c>) or not (i.e. <c>false</c>).
        /// </summary>
        [DataMember]
        protected internal Boolean IsJointMappingGenerated
        {
            get => _isJointMappingGenerated;
            set
            {
                if (_isJointMappingGenerated == value) return;

                _isJointMappingGenerated = value;
                OnPropertyChanged("IsJointMappingGenerated");
            }
        }

        /// <summary>
        /// Gets or sets an indicator whether inverse kinematics should be calculated using the chain of active joints or using the
        /// joint mapping (<see cref="JointMapping"/>) between natural joint space and coordinate space. 
        /// </summary>
        /// <remarks>
        /// Enforcing the joint mapping requires a valid mapping (see <see cref="IsMappingValid"/>):
        /// <list type="bullet">
        ///     <item>The joint mapping has exactly as many elements as there are active joints.</item>
        ///     <item>No two active joints are mapped to the same control value.</item>
        /// </list>
        /// </remarks>
        /// <exception cref="ArgumentConflictAlert"> The joint mapping is enforced but does not match the active joints
        ///                                          (<see cref="DegreesOfFreedom"/>). </exception>
        [DataMember]
        public Boolean EnforceJointMapping
        {
            get => _enforceJointMapping;
            set
            {
                if (_enforceJointMapping == value) return;

                _enforceJointMapping = value;

                OnPropertyChanged("EnforceJointMapping");

                // The new value is stored and announced before validation, so a throw leaves
                // enforcement switched on.
                if (_enforceJointMapping && !IsMappingValid)
                {
                    throw new ArgumentConflictAlert(Configuration, AlertLevel.Error, "Joint mapping misconfiguration",
                        $"Joint mappings for {Identity.Alias} are invalid:{Environment.NewLine}" +
                        $"{string.Join(Environment.NewLine, JointMapping.Select(kvp => $"{kvp.Key.Identity.Alias}: {kvp.Value}"))}.");
                }
            }
        }

        /// <summary>
        /// Indicates whether the joint mapping in <see cref="JointMapping"/> is considered valid.
        /// </summary>
        public Boolean IsMappingValid => JointMapping.Count == _activeJoints.Count && 
                                         JointMapping.Values.Distinct().Count() == _activeJoints.Count;
        #endregion

        #region Methods

        /// <summary>
        /// Returns a string representation of this object.
        /// </summary>
        /// <returns> System.String.</returns>
        public override string ToString() => this.ToStringFromAlias(null, true);

        /// <summary>
        /// Sets a joint mapping of Type <see cref="Joint"/> and <see cref="Int32"/>.
        /// </summary>
        /// <param name="activeJointIndices"> Defines a bijection between active joint indices and control values. If <c>null</c>,
        ///                                   the mapping is generated automatically. </param>
        /// <exception cref="ArgumentConflictAlert"> The mapping can not be applied because the number of values does not match
        ///                                          the number of active joints. </exception>
        public void ApplyJointMapping(int[] activeJointIndices)
        {
            #region Setup joint mapping, generated if user didn't specify one

            // The old map is cleared first, so even an early return leaves no stale mapping
            // behind.
            ClearJointMap();

            // Without active joints there is nothing to map.
            if (_activeJoints.Count == 0) return;

            if (activeJointIndices == null)
            {
                // Auto mapping: The joint map will be generated.
                IsJointMappingGenerated = true;
            }
            else
            {
                // A mismatch throws after the old map was cleared, leaving the mechanism without a
                // mapping.
                if (_activeJoints.Count != activeJointIndices.Length)
                {
                    // Otherwise throw a wobbly.
                    throw new ArgumentConflictAlert(Configuration, AlertLevel.Error, "Joint mapping mismatch",
                        $"The number of mapping values doesn't match the number of joints.");
                }

                IsJointMappingGenerated = false;

                // The i-th given value goes to the i-th active joint, in the order OrderEdges
                // produced.
                for (int i = 0; i < _activeJoints.Count; ++i)
                {
                    MapJoint(_activeJoints[i], activeJointIndices[i]);
                }
            }

            // The generated flag is stored before filling, so the fill can tell an automatic map
            // from a given one.
            FillJointMap();
            #endregion
        }

        /// <summary>
        /// This method will order edges and cache fixed and variable parts of the object graph.
        /// </summary>
        protected internal void OrderEdges()
        {
            _orderedEdges.Clear();

            // Let A be the set of all cached edges.
            var cachedEdges = new HashSet<IObjectGraphEdge>();

            // Every root is walked so edges in disconnected subtrees are also cached.
            var objects = Roots.ToList();

            // Base goes first so its edges are cached ahead of other roots; it is inserted only
            // when it is not already a root.
            if (!(Base is null) && !objects.Contains(Base)) objects.Insert(0, Base);

            foreach (var o in objects)
            {
                // The shared set is passed by reference so an edge reachable from several roots is
                // cached only once.
                CacheEdges(o, ref cachedEdges);
            }

            // The caches are sorted only after all roots were walked.
            OrderCaches();
        }

        #endregion
    }
}
