using RENDALOR.Kinematics;
using RENDALOR.Kinematics.SolverManagers;
using RENDALOR.Objects.Parts;
using QuikGraph;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Objects.Mechanisms
{
    /// <summary>
    /// Reads the topology of a kinematic graph: whether it is a serial chain, a tree, a parallel or
    /// a hybrid mechanism, how its mechanical groups are arranged, what kind of positioner it is,
    /// and, for a hybrid mechanism, the serial main chain and the loop chains closing on it.
    /// </summary>
    public class MechanismMorphologyAnalyzer
    {
        /// <summary>
        /// Analyses the graph as it stands; the graph is not changed.
        /// </summary>
        public MechanismMorphologyAnalyzer(KinematicGraph kinematicGraph)
        {
            var cycles = CyclesDetection(kinematicGraph);
            CyclomaticComplexity = cycles.Count;
            RedundancyDegree = Math.Max(0, kinematicGraph.ActiveJoints.Count - 6);
            PositionerType = GetPositionerType(kinematicGraph.ActiveJoints);
            GroupMorphology = GetGroupMorphology(kinematicGraph.MechanicalGroups);

            if (!kinematicGraph.Edges.Any())
                Morphology = MechanismMorphology.Unknown;
            else if (cycles.Count == 0)
                Morphology = IsBranching(kinematicGraph) ? MechanismMorphology.Tree : MechanismMorphology.Serial;
            else if (kinematicGraph.Joints.All(joint => cycles.Any(cycle => cycle.ContainsEdge(joint))))
                Morphology = MechanismMorphology.Parallel;
            else
                Morphology = MechanismMorphology.Hybrid;

            if (Morphology == MechanismMorphology.Hybrid)
                BuildVirtualChains(kinematicGraph, cycles);
        }

        public MechanismMorphology Morphology { get; }

        /// <summary>
        /// Null for a graph without mechanical groups.
        /// </summary>
        public MechanismGroupMorphology? GroupMorphology { get; }

        public PositionerType PositionerType { get; }

        /// <summary>
        /// The number of independent closed loops of the graph.
        /// </summary>
        public int CyclomaticComplexity { get; }

        /// <summary>
        /// The active joints beyond the six a pose needs.
        /// </summary>
        public int RedundancyDegree { get; }

        public List<KinematicGraph> VirtualMainChainMechanisms { get; } = new List<KinematicGraph>();

        public List<KinematicGraph> VirtualSubMechanisms { get; } = new List<KinematicGraph>();

        public List<KinematicGraph> VirtualLoopChainMechanisms { get; } = new List<KinematicGraph>();

        /// <summary>
        /// Finds the independent closed loops of the mechanism, edge directions ignored: one loop
        /// for each edge that closes a cycle over a spanning tree of the graph.
        /// </summary>
        public static List<UndirectedGraph<IObjectGraphVertex, IObjectGraphEdge>> CyclesDetection(Mechanism mechanism)
        {
            var cycles = new List<UndirectedGraph<IObjectGraphVertex, IObjectGraphEdge>>();
            var parentEdge = new Dictionary<IObjectGraphVertex, IObjectGraphEdge>();
            var depth = new Dictionary<IObjectGraphVertex, int>();
            var treeEdges = new HashSet<IObjectGraphEdge>();
            var edges = mechanism.Edges.ToList();

            var adjacency = new Dictionary<IObjectGraphVertex, List<IObjectGraphEdge>>();
            foreach (var edge in edges)
            {
                foreach (var vertex in new[] { edge.Source, edge.Target })
                {
                    if (!adjacency.TryGetValue(vertex, out var list))
                        adjacency[vertex] = list = new List<IObjectGraphEdge>();
                    list.Add(edge);
                }
            }

            // Spanning forest, breadth first from every vertex not reached yet.
            foreach (var start in adjacency.Keys)
            {
                if (depth.ContainsKey(start))
                    continue;
                depth[start] = 0;
                var queue = new Queue<IObjectGraphVertex>();
                queue.Enqueue(start);
                while (queue.Count > 0)
                {
                    var vertex = queue.Dequeue();
                    foreach (var edge in adjacency[vertex])
                    {
                        var other = edge.Source == vertex ? edge.Target : edge.Source;
                        if (depth.ContainsKey(other))
                            continue;
                        depth[other] = depth[vertex] + 1;
                        parentEdge[other] = edge;
                        treeEdges.Add(edge);
                        queue.Enqueue(other);
                    }
                }
            }

            // Each edge off the tree closes one loop with the tree paths of its two ends.
            foreach (var edge in edges.Where(e => !treeEdges.Contains(e)))
            {
                var cycle = new UndirectedGraph<IObjectGraphVertex, IObjectGraphEdge>(true);
                cycle.AddVerticesAndEdge(edge);
                var first = edge.Source;
                var second = edge.Target;
                while (first != second)
                {
                    if (depth[first] >= depth[second])
                    {
                        var up = parentEdge[first];
                        cycle.AddVerticesAndEdge(up);
                        first = up.Source == first ? up.Target : up.Source;
                    }
                    else
                    {
                        var up = parentEdge[second];
                        cycle.AddVerticesAndEdge(up);
                        second = up.Source == second ? up.Target : up.Source;
                    }
                }

                cycles.Add(cycle);
            }

            return cycles;
        }

        /// <summary>
        /// A mechanism whose joints are all prismatic is a prismatic (Cartesian) positioner; one or
        /// two revolute joints make a rotary positioner and up to three mixed joints a mixed one.
        /// Anything else is a manipulator and has no positioner type.
        /// </summary>
        private static PositionerType GetPositionerType(IReadOnlyList<Joint> activeJoints)
        {
            if (activeJoints.Count == 0)
                return PositionerType.Unknown;
            if (activeJoints.All(joint => joint.Type == JointType.Prismatic))
                return PositionerType.Prismatic;
            if (activeJoints.All(joint => joint.Type == JointType.Revolute))
                return activeJoints.Count <= 2 ? PositionerType.Rotary : PositionerType.Unknown;
            return activeJoints.Count <= 3 ? PositionerType.Mixed : PositionerType.Unknown;
        }

        /// <summary>
        /// Groups mounted one on the end point of another are vertical; groups standing side by side
        /// are horizontal.
        /// </summary>
        private static MechanismGroupMorphology? GetGroupMorphology(List<KinematicGraph> mechanicalGroups)
        {
            if (mechanicalGroups == null || mechanicalGroups.Count == 0)
                return null;

            bool mounted = mechanicalGroups.Any(carrier => carrier.ActiveEndPoint != null &&
                mechanicalGroups.Any(group => group != carrier && group.Roots.Contains(carrier.ActiveEndPoint.Target)));
            return mounted || mechanicalGroups.Count == 1 ? MechanismGroupMorphology.Vertical : MechanismGroupMorphology.Horizontal;
        }

        /// <summary>
        /// True when some vertex starts more than one branch that holds a joint.
        /// </summary>
        private static bool IsBranching(KinematicGraph kinematicGraph)
        {
            var holdsJoint = new Dictionary<IObjectGraphVertex, bool>();

            bool HoldsJoint(IObjectGraphVertex vertex)
            {
                if (holdsJoint.TryGetValue(vertex, out var known))
                    return known;
                holdsJoint[vertex] = false;
                bool result = kinematicGraph.TryGetOutEdges(vertex, out var outEdges)
                    && outEdges.Any(edge => edge is Joint || HoldsJoint(edge.Target));
                holdsJoint[vertex] = result;
                return result;
            }

            return kinematicGraph.Vertices.Any(vertex => kinematicGraph.TryGetOutEdges(vertex, out var outEdges)
                && outEdges.Count(edge => edge is Joint || HoldsJoint(edge.Target)) > 1);
        }

        /// <summary>
        /// The main chain runs from the base to the active end point through every active joint;
        /// each loop leaves the edges of the main chain as a chain closing on it.
        /// </summary>
        private void BuildVirtualChains(KinematicGraph kinematicGraph, List<UndirectedGraph<IObjectGraphVertex, IObjectGraphEdge>> cycles)
        {
            var endPoint = kinematicGraph.ActiveEndPoint;
            if (kinematicGraph.Base == null || endPoint == null)
                return;

            List<IObjectGraphEdge> mainPath = null;
            foreach (var path in GetPaths(kinematicGraph, kinematicGraph.Base, endPoint.Source, new HashSet<IObjectGraphVertex>()))
            {
                int activeCount = path.OfType<Joint>().Count(joint => !joint.IsPassive);
                if (mainPath == null || activeCount > mainPath.OfType<Joint>().Count(joint => !joint.IsPassive)
                    || activeCount == mainPath.OfType<Joint>().Count(joint => !joint.IsPassive) && path.Count < mainPath.Count)
                    mainPath = path;
            }

            if (mainPath == null)
                return;

            mainPath.Add(endPoint);
            VirtualMainChainMechanisms.Add(CreateChain(kinematicGraph, " main chain", kinematicGraph.Base, mainPath));

            var mainVertices = new HashSet<IObjectGraphVertex>(mainPath.SelectMany(edge => new[] { edge.Source, edge.Target }));
            int index = 0;
            foreach (var cycle in cycles)
            {
                var loopEdges = cycle.Edges.Where(edge => !mainPath.Contains(edge)).ToList();
                var start = loopEdges.Select(edge => edge.Source).FirstOrDefault(vertex => mainVertices.Contains(vertex));
                if (loopEdges.Count == 0 || start == null)
                    continue;
                VirtualLoopChainMechanisms.Add(CreateChain(kinematicGraph, " loop chain " + ++index, start, loopEdges));
            }
        }

        /// <summary>
        /// Every directed path of edges from the vertex to the goal.
        /// </summary>
        private static IEnumerable<List<IObjectGraphEdge>> GetPaths(KinematicGraph graph, IObjectGraphVertex from, IObjectGraphVertex goal, HashSet<IObjectGraphVertex> visited)
        {
            if (from == goal)
            {
                yield return new List<IObjectGraphEdge>();
                yield break;
            }

            if (!visited.Add(from) || !graph.TryGetOutEdges(from, out var outEdges))
                yield break;

            foreach (var edge in outEdges)
            {
                foreach (var rest in GetPaths(graph, edge.Target, goal, visited))
                {
                    rest.Insert(0, edge);
                    yield return rest;
                }
            }

            visited.Remove(from);
        }

        /// <summary>
        /// A kinematic graph of the edges, starting at the vertex.
        /// </summary>
        private static KinematicGraph CreateChain(KinematicGraph kinematicGraph, string suffix, IObjectGraphVertex start, List<IObjectGraphEdge> edges)
        {
            var vertices = new List<IObjectGraphVertex> { start };
            vertices.AddRange(edges.SelectMany(edge => new[] { edge.Source, edge.Target }).Where(vertex => !(vertex is Placeholder)).Distinct().Where(vertex => vertex != start));
            var components = vertices.Cast<IObjectGraphEntity>().Concat(edges).ToArray();
            return new KinematicGraph(new Identifier(kinematicGraph.Identity?.Alias + suffix), components);
        }
    }
}
