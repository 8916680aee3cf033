/*
 * Flattens a Mechanism's tree of submechanisms into this kinematic graph. ReduceMechanism picks a
 * strategy from the counts of submechanisms and roots: a leaf mechanism is reduced directly,
 * several roots become separate or grouped child graphs, and otherwise children are either merged
 * in by ReduceIntoThis or added as groups joined by cloned in-edges. Child graphs built from
 * submechanisms share _vertexMap, _vertexHistory, _vertexOffsets and _edgeMap, so vertex merges
 * one child records are visible when edges are reconnected here. End effector and active end point
 * are resolved last, by identity, against what has been added.
 */
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Graphs;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Mechanisms.Processes;
using RENDALOR.Spatial;
using QuikGraph;

namespace RENDALOR.Kinematics
{
    public partial class KinematicGraph : Mechanism
    {
        private void ReduceMechanism(Mechanism mechanism, List<KinematicGraph> parallelGroups)
        {
            // Materialized once so the root count can be compared with the submechanism count
            // below.
            var roots = mechanism.Roots.ToList();

            // No submechs? Done here. Just Reduce what we have:
            if (mechanism.SubMechanisms.Count == 0)
            {
                ReduceSingleMechanism(mechanism, parallelGroups);

                // Reduce incoming and outgoing edges
                foreach (var edge in mechanism.Edges) AddEdge(edge);
                OrderEdges();     // Sorts edges for precedence visualization
            }
            else if (mechanism.SubMechanisms.Count > 1 && roots.Count > 1)
            {
                // Is there only a one to one relationship between the submechs and roots?
                if (mechanism.SubMechanisms.Count == roots.Count)
                {
                    // In that case we can just reduce the submechanism into this mechanism
                    foreach (var subMecha in mechanism.SubMechanisms.Keys)
                    {
                        // The creator is Creator's submechanism with the same Identity; with no
                        // Creator the child gets null.
                        var creator = Creator?.SubMechanisms.FirstOrDefault(pair => pair.Key.Identity.Equals(subMecha.Identity)).Key;
                        AddMechanicalGroup(new KinematicGraph(creator, subMecha, _maximumFidelity, null, false, _vertexMap, _vertexHistory, _vertexOffsets, _edgeMap));
                    }
                }
                else
                {
                    // Now we get to the tough part. Parallels. We know that there is not a one-to-one relationship
                    // between roots and submechanisms.

                    // The first step to solve this, is first to associate submechanisms with entry edges on nodes
                    var edgeMap = new Dictionary<Mechanism, Mechanism>(mechanism.SubMechanisms.Count);
                    foreach (var subMecha in mechanism.SubMechanisms.Keys)
                    {
                        // Values become the sibling owning the source of the first in-edge into
                        // this submechanism's base, or null when there is no such edge or owner.
                        var inEdge = mechanism.InEdges(subMecha.Base)?.FirstOrDefault();
                        edgeMap[subMecha] = null;
                        if (inEdge != null) edgeMap[subMecha] = mechanism.SubMechanisms.Keys.FirstOrDefault(sub => sub.Vertices.Contains(inEdge.Source));
                    }

                    // Groups siblings fed by the same predecessor. Example: A has no in-edge, B
                    // and C are fed from A, so A keys as (A, true) while B and C share (A, false),
                    // giving groups {A} and {B, C}.
                    var orderedEdges = edgeMap.GroupBy(pair => ((pair.Value ?? pair.Key).Identity, pair.Value == null), pair => pair.Key);

                    foreach (var group in orderedEdges)
                    {
                        // Within a group, higher numeric values of the submechanism's enum entry
                        // come first.
                        var collection = group
                            .OrderByDescending(sub => (uint)mechanism.SubMechanisms[sub])
                            .Select(sub => new KinematicGraph(Creator?.SubMechanisms.FirstOrDefault(pair => pair.Key.Identity.Equals(sub.Identity)).Key, sub, _maximumFidelity, null, false, _vertexMap, _vertexHistory, _vertexOffsets, _edgeMap))
                            .ToList();

                        // A lone member is added as is; several are wrapped in one combined graph.
                        if (collection.Count == 1) AddMechanicalGroup(collection[0]);
                        else AddMechanicalGroup(new KinematicGraph(collection));
                    }
                }
            }
            else
            {
                var rootCount = mechanism.SubMechanisms.Keys.Count;
                var reducedMechanisms = new List<KinematicGraph>(rootCount);
                var parallels = new List<KinematicGraph>(rootCount);
                var parallelMechanisms = new List<Mechanism>(rootCount);

                // Ascending order here means the reverse loop below adds the highest value first.
                var mechanisms = mechanism.SubMechanisms.Keys.OrderBy(sub => (uint)mechanism.SubMechanisms[sub]).ToList();

                foreach (var subMecha in mechanisms)
                {
                    var parallelCreator = Creator.SubMechanisms.FirstOrDefault(pair => pair.Key.Identity.Equals(subMecha.Identity)).Key;
                    // Each child receives the parallels list as accepted so far.
                    var kinematicGraph = new KinematicGraph(parallelCreator, subMecha, _maximumFidelity, parallels, false, _vertexMap, _vertexHistory, _vertexOffsets, _edgeMap);

                    var isEnd = mechanism is Tool || subMecha.Joints.Count < 1;
                    var sharesEndPoint = ReferenceEquals(subMecha.ActiveEndPoint, mechanism.ActiveEndPoint);
                    var isPlaceholder = subMecha.ActiveEndPoint?.Target is Placeholder;

                    // Only end pieces (the parent is a Tool or the child has no joints) whose
                    // active end point targets a Placeholder and differs from the parent's are
                    // merged flat; all others stay separate groups.
                    if (isEnd && isPlaceholder && !sharesEndPoint)
                    {
                        reducedMechanisms.Add(kinematicGraph);
                        continue;
                    }

                    parallels.Add(kinematicGraph);
                    parallelMechanisms.Add(subMecha);
                }

                // This retains a good reflection of what connection objects were used
                for (int i = parallels.Count - 1; i >= 0; i--)
                {
                    // parallels and parallelMechanisms are appended together, so index i pairs a
                    // graph with its source mechanism.
                    var graph = parallels[i];
                    AddMechanicalGroup(graph);

                    var edge = mechanism.InEdges(parallelMechanisms[i].Base).FirstOrDefault();

                    // Edges that are already part of this graph are not connected again
                    if (edge == null || ContainsEdge(edge)) continue;

                    IObjectGraphVertex source = edge.Source;
                    MatrixFrame offset = null;

                    // Translated the edge for purposes of visualization
                    if (!ContainsVertex(source) && _vertexHistory.TryGetValue(source, out var merged)) { source = merged; offset = _vertexOffsets[edge.Source]; }

                    var clone = ((IGraphConnection<IObjectGraphVertex, IObjectGraphEdge>)edge).CloneEdgeTo(source, graph.Base, true);
                    // Shifts the attachment point into the merged vertex's frame.
                    if (offset != null) clone.LocationOnSource = clone.LocationOnSource.Multiply(offset);
                    AddEdge(clone);
                }

                // Merged after all parallel groups and their edges are in place.
                foreach (var group in reducedMechanisms) ReduceIntoThis(group, mechanism);
            }

            if (mechanism.EndEffector != null)
            {
                // Looks up the matching group among this graph's own submechanisms, not the source
                // mechanism's.
                var mechanismPair = SubMechanisms.FirstOrDefault(pair => pair.Key.Identity.Equals(mechanism.EndEffector.Identity));
                SetEndEffector(mechanismPair.Key, Persistence.Permanent, false);
            }

            if (mechanism.ActiveEndPoint != null)
            {
                SetActiveEndPoint(Edges.OfType<Connection>().FirstOrDefault(c => c.Identity.Equals(mechanism.ActiveEndPoint.Identity)), Persistence.Permanent);
            }
        }

        /// <summary>
        /// Reduces one kinematic graph into another
        /// </summary>
        /// <param name="kinematicGraph"></param>
        /// <param name="creator"></param>
        private void ReduceIntoThis(KinematicGraph kinematicGraph, Mechanism creator)
        {
            // Vertices go in first so the edges added next have both ends present.
            foreach (var vertex in kinematicGraph.Vertices) AddVertex(vertex);
            foreach (var connection in kinematicGraph.Edges)
            {
                AddEdge(connection);
                // Joints are kept; every other connection is compressed.
                if (!(connection is Joint)) CompressConnection(this, connection);
            }

            // Find the out edge to point to
            var outEdge = creator?.ActiveEndPoint;
            // Without an active end point on the creator, nothing further is compressed.
            if (outEdge == null) return;

            var edge = InEdges(kinematicGraph.Base).FirstOrDefault();
            if (edge == null) return;

            // The in-edge into the merged base is compressed unless it is the creator's active end
            // point, which stays as a visible connection.
            if (!outEdge.Identity.Equals(edge.Identity)) CompressConnection(this, edge);
        }
    }
}
