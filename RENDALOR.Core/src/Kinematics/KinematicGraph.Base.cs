/*
 * Builds a kinematic graph by cloning a mechanism and then either copying the clone unchanged or
 * reducing it into groups. It then pulls in session dependents, registers root locations, remaps
 * joints, analyzes morphology and creates solvers. Vertex and edge maps link each original session
 * entity (key) to its copy (value), and later steps read them. Static wrappers return their
 * results through out parameters, and property setters raise change notifications only when the
 * value actually differs.
 */
using RENDALOR.Kinematics.SolverManagers;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Utilities;
using MathNet.Numerics.LinearAlgebra;
using QuikGraph;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Kinematics
{
  [System.Runtime.Serialization.DataContractAttribute]
  public partial class KinematicGraph : Mechanism
  {
    #region Fields/Constants

    private Mechanism _creator;
    private MatrixFrame _baseLocation;
    private IForwardKinematicsSolver _forwardSolver;
    private IInverseKinematicsSolver _inverseSolver;
    private IInverseKinematicsSolver _coordinatedCentralizedInverseSolver;
    /// <summary>
    /// Backing fields for the morphology counts, which are exposed only through the private
    /// properties below.
    /// </summary>
    private int _cyclomaticComplexity;
    private int _mobilityDegree;
    private int _kinematicsEquations;
    private int _kinematicsUnknowns;
    private int _hyperstaticDegree;
    private int _redundancyDegree;
    private const string LocateInKinematicGraphComponent = "{C8E2AE67-95AB-4098-95BB-7702F9182E4C}";
    private MechanismMorphology _morphology;
    private MechanismGroupMorphology? _groupMorphology;
    private PositionerType _groupPosition;
    /// <summary>
    /// Keys are the original vertices and edges and values are their copies; the main constructor
    /// reads these maps to find session dependents, root locations and joint remapping.
    /// </summary>
    private Dictionary<IObjectGraphVertex, IObjectGraphVertex> _vertexMap;
    private Dictionary<IObjectGraphVertex, IObjectGraphVertex> _vertexHistory;
    private Dictionary<IObjectGraphVertex, MatrixFrame> _vertexOffsets;
    private Dictionary<IObjectGraphEdge, IObjectGraphEdge> _edgeMap;
    private List<KinematicGraph> _parallelGroups;
    private List<KinematicGraph> _serialGroups;
    private List<KinematicGraph> _serialPositionerGroups;
    private MechanismGroupSolvingHierarchy _hierarchy;
    private bool _maintainSessionGraph;
    private RepresentationLevel? _maximumFidelity;
    public const string KinematicGraphOverrideKeyword = "KinematicGraphOverride";

    /// <summary>
    /// rawMechanism is passed as skipReduce, so true keeps the clone unreduced. Vertices are added
    /// to the session graph before edges, and ExpireCache runs only after the graph has been
    /// inserted.
    /// </summary>
    public static void Create(Mechanism instance, [RENDALOR.Reflection.Attributes.Default(false)] bool rawMechanism, out KinematicGraph kinematicGraph)
    {
      var kinematicGraphVar = new KinematicGraph(instance, RepresentationLevel.High, rawMechanism);

      foreach (var currentVertex in kinematicGraphVar.Vertices)
        Session.Current.ObjectGraph.AddVertex(currentVertex);

      foreach (var currentEdge in kinematicGraphVar.Edges)
        Session.Current.ObjectGraph.AddEdge(currentEdge);

      // Links the session root to the graph's Base at BaseLocation, placing the whole graph in the
      // session.
      Session.Current.ObjectGraph.AddEdge(new Connection((Reference)Session.Current.ObjectGraph.Root, kinematicGraphVar.Base, kinematicGraphVar.BaseLocation));

      kinematicGraphVar.ExpireCache();

      kinematicGraph = kinematicGraphVar;
    }

    /// <summary>
    /// inBase true gives the location relative to the graph base, and false gives world
    /// coordinates; the same switch is used by all three overloads.
    /// </summary>
    public static void LocateInBase(KinematicGraph kinematicGraph, IObjectGraphVertex vertex, [RENDALOR.Reflection.Attributes.Default(false)] bool inBase, out MatrixFrame location)
    {
      location = inBase ?
        kinematicGraph.LocateInBase(vertex) : kinematicGraph.LocateInWorld(vertex);
    }

    public static void LocateInBase(KinematicGraph kinematicGraph, Motion.Settings.Target target, [RENDALOR.Reflection.Attributes.Default(false)] bool inBase, out MatrixFrame location)
    {
      location = inBase ?
        kinematicGraph.LocateInBase(target) : kinematicGraph.LocateInWorld(target);
    }

    public static void LocateInBase(KinematicGraph kinematicGraph, Spatial.ReferencedFrame frame, [RENDALOR.Reflection.Attributes.Default(false)] bool inBase, out MatrixFrame location)
    {
      location = inBase ?
        kinematicGraph.LocateInBase(frame) : kinematicGraph.LocateInWorld(frame);
    }

    public static void Clone(KinematicGraph instance, out KinematicGraph clone)
    {
      clone = (KinematicGraph)instance.Clone();
    }

    /// <summary>
    /// The inverse solver settings produced by the other Combine overload are discarded.
    /// </summary>
    public static void Combine(List<KinematicGraph> mechanicalGroup, [RENDALOR.Reflection.Attributes.Default(null)] KinematicSettings settings, out KinematicGraph combo)
    {
      Solvers.Inverse.InverseSolverSettings unityResult;
      combo = Combine(mechanicalGroup, settings, out unityResult);
    }

    public List<KinematicGraph> MechanicalGroups { get; } = new List<KinematicGraph>();
    #endregion

    #region Construction

    /// <summary>
    /// Leaves every field at its default value, so the maps, solvers and creator are null.
    /// </summary>
    public KinematicGraph()
    {
    }

    /// <summary>
    /// Delegates with no existing clone and no parallel groups, so the private constructor clones
    /// the mechanism itself and fills the maps.
    /// </summary>
    public KinematicGraph(
      Mechanism mechanism,
      RepresentationLevel? maximumFidelity = RepresentationLevel.Volumetric,
      bool skipReduce = false)
      : this(mechanism, null, maximumFidelity, null, skipReduce)
    {
    }

    private KinematicGraph(
      Mechanism mechanism,
      Mechanism existingClone,
      RepresentationLevel? maximumFidelity = RepresentationLevel.Volumetric,
      List<KinematicGraph> parallelGroups = null,
      bool skipReduce = false,
      Dictionary<IObjectGraphVertex, IObjectGraphVertex> vertexMap = null,
      Dictionary<IObjectGraphVertex, IObjectGraphVertex> vertexHistory = null,
      Dictionary<IObjectGraphVertex, MatrixFrame> vertexOffsets = null,
      Dictionary<IObjectGraphEdge, IObjectGraphEdge> edgeMap = null)
      : base(mechanism.Identity)
    {
      _creator = mechanism;
      _maximumFidelity = maximumFidelity;
      // Null histories and offsets become empty dictionaries, so later steps never see null here.
      _vertexHistory = vertexHistory ?? new Dictionary<IObjectGraphVertex, IObjectGraphVertex>();
      _vertexOffsets = vertexOffsets ?? new Dictionary<IObjectGraphVertex, MatrixFrame>();

      // The creator's MaintainSessionGraph flag is saved and cleared around the clone call and
      // then restored, so the creator ends in its prior state while the clone's flag stays false.
      var copyExisting = existingClone != null;
      var maintainSessionGraph = Creator.MaintainSessionGraph;
      Creator.MaintainSessionGraph = false;

      // When no clone is given, Clone fills _vertexMap and _edgeMap as out parameters.
      var clone = existingClone ?? Creator.Clone(out _vertexMap, out _edgeMap, out _, true, _maximumFidelity);

      clone.MaintainSessionGraph = false;
      Creator.MaintainSessionGraph = maintainSessionGraph;

      // Clone is not called for a supplied clone, so the maps come from the arguments or start
      // empty; with empty maps the dependents loop below does nothing.
      if (copyExisting)
      {
        _edgeMap = edgeMap ?? new Dictionary<IObjectGraphEdge, IObjectGraphEdge>();
        _vertexMap = vertexMap ?? new Dictionary<IObjectGraphVertex, IObjectGraphVertex>();
      }

      // skipReduce copies the clone as is and then orders the edges; otherwise ReduceMechanism
      // builds the graph, with parallelGroups passed along.
      if (skipReduce)
      {
        AddRawMechanism(clone);
        OrderEdges();
      }
      else
        ReduceMechanism(clone, parallelGroups);

      Base = clone.Base;

      // Add any dependents of all objects that have been moved into group.
      foreach (var vertex in _vertexMap.Where(v => Vertices.Contains(v.Value) && Session.Current.ObjectGraph.ContainsVertex(v.Key)).Select(v => v.Key).ToList()) // Do an initial copy list to allow update on copying of dependents
      {
        // Each outgoing session edge of a surviving original is examined, and _edgeMap is passed
        // by ref so the dependents that are added extend the map.
        foreach (var outEdge in Session.Current.ObjectGraph.OutEdges(vertex))
          AddDependentsFromSession(outEdge, ref _edgeMap);
      }

      // Root registration is done only for fresh clones, because a supplied clone may come with
      // maps that do not cover its roots.
      if (!copyExisting)
      {
        foreach (var root in this.Roots)
        {
          // Reverse lookup by value scans the whole map; if no original maps to this root, the
          // default pair gives a null key and the root is skipped.
          var currentlyMappedRoot = _vertexMap.FirstOrDefault(v => v.Value == root).Key;

          if (currentlyMappedRoot != null)
          {
            // Register the root of this group with the base location of the corresponding element in the original kinematic graph.
            RegisterBaseLocation(root, ((ILocatable)currentlyMappedRoot).LocationInWorld());
          }
        }
      }

      // Runs after dependents are added, so vertices left unconnected by reduction are dropped,
      // but vertices that gained a dependent edge are kept.
      RemoveIsolatedVertices();

      // The creator's joint mapping is translated through the edge map, so joints refer to the
      // copied edges.
      _jointMapping = RemapJoints(_edgeMap, Creator.JointMapping);

      IsJointMappingGenerated = Creator.IsJointMappingGenerated;

      // These steps run only after all vertices and edges are settled, so morphology analysis and
      // the solvers see the final graph; SimplifyHistories runs last.
      EnsureEndPoint();
      AnalyzeMorphology();
      CreateSolvers();
      SimplifyHistories();
    }

    /// <summary>
    /// Builds directly from the given components with no clone or maps; edges are ordered before
    /// analysis, and no end point is ensured.
    /// </summary>
    public KinematicGraph(Identifier identity, params IObjectGraphEntity[] components) : base(identity, components)
    {
      OrderEdges();
      this.AnalyzeMorphology();
      CreateSolvers();
    }

    /// <summary>
    /// A null argument leaves an empty graph with no morphology analysis and no solvers.
    /// </summary>
    private KinematicGraph(IEnumerable<KinematicGraph> mechanicalGroups)
    {
      if (mechanicalGroups != null)
      {
        foreach (var mechanicalGroup in mechanicalGroups)
          AddMechanicalGroup(mechanicalGroup);

        RecursiveBuildMaps();

        foreach (var kvp in _edgeMap)
        {
          var edge = kvp.Value;
          // Adds a mapped edge only if it is not already present and both of its endpoints are in
          // the combined graph, which avoids duplicates and dangling edges.
          if (!ContainsEdge(edge) && ContainsVertex(edge.Source) && ContainsVertex(edge.Target))
            AddEdge(edge);
        }

        EnsureEndPoint();
        AnalyzeMorphology();
        CreateSolvers();
      }
    }
    #endregion

    #region Properties

    /// <summary>
    /// The constructor assigns _creator directly, so setting the creator during construction raises
    /// no notification.
    /// </summary>
    public Mechanism Creator
    {
      get
      {
        return _creator;
      }
      private set
      {
        if (Equals(_creator, value))
          return;

        _creator = value;
        OnPropertyChanged();
      }
    }

    public MatrixFrame BaseLocation
    {
      get
      {
        return _baseLocation;
      }
      set
      {
        // Compared with ==, so an equal frame raises no notification.
        if (_baseLocation == value)
          return;

        _baseLocation = value;
        OnPropertyChanged();
      }
    }

    public IForwardKinematicsSolver ForwardSolver
    {
      get
      {
        return _forwardSolver;
      }
      set
      {
        if (Equals(_forwardSolver, value))
          return;

        _forwardSolver = value;
        OnPropertyChanged();
      }
    }

    public IInverseKinematicsSolver InverseSolver
    {
      get
      {
        return _inverseSolver;
      }
      set
      {
        if (Equals(_inverseSolver, value))
          return;

        _inverseSolver = value;
        OnPropertyChanged();
      }
    }

    public IInverseKinematicsSolver CoordinatedCentralizedInverseSolver
    {
      get
      {
        return _coordinatedCentralizedInverseSolver;
      }
      set
      {
        if (Equals(_coordinatedCentralizedInverseSolver, value))
          return;

        _coordinatedCentralizedInverseSolver = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// The analysis counts are private and notify only on change, so repeating the analysis with
    /// the same results is silent.
    /// </summary>
    private int CyclomaticComplexity
    {
      get
      {
        return _cyclomaticComplexity;
      }
      set
      {
        if (_cyclomaticComplexity == value)
          return;

        _cyclomaticComplexity = value;
        OnPropertyChanged();
      }
    }

    private int MobilityDegree
    {
      get
      {
        return _mobilityDegree;
      }
      set
      {
        if (_mobilityDegree == value)
          return;

        _mobilityDegree = value;
        OnPropertyChanged();
      }
    }

    private int KinematicsEquations
    {
      get
      {
        return _kinematicsEquations;
      }
      set
      {
        if (_kinematicsEquations == value)
          return;

        _kinematicsEquations = value;
        OnPropertyChanged();
      }
    }

    private int KinematicsUnknowns
    {
      get
      {
        return _kinematicsUnknowns;
      }
      set
      {
        if (_kinematicsUnknowns == value)
          return;

        _kinematicsUnknowns = value;
        OnPropertyChanged();
      }
    }

    private int HyperstaticDegree
    {
      get
      {
        return _hyperstaticDegree;
      }
      set
      {
        if (_hyperstaticDegree == value)
          return;

        _hyperstaticDegree = value;
        OnPropertyChanged();
      }
    }

    private int RedundancyDegree
    {
      get
      {
        return _redundancyDegree;
      }
      set
      {
        if (_redundancyDegree == value)
          return;

        _redundancyDegree = value;
        OnPropertyChanged();
      }
    }

    public MechanismMorphology Morphology
    {
      get
      {
        return _morphology;
      }
      // Only this class can set the morphology.
      private set
      {
        if (_morphology == value)
          return;

        _morphology = value;
        OnPropertyChanged();
      }
    }
    #endregion
  }
}
