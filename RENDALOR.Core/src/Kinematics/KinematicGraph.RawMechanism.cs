/*
 * Copies a source mechanism into this graph. A mechanism without sub-mechanisms has its own edges
 * copied directly. Otherwise each chosen sub-mechanism becomes a nested KinematicGraph that shares
 * this graph's vertex and edge maps, is added to MechanicalGroups and as a permanent
 * sub-mechanism, and passes its active end point up.
 */
using System.Linq;

namespace RENDALOR.Kinematics
{
    using Graphs;
    using Objects;
    using Objects.Mechanisms;

    public partial class KinematicGraph : Mechanism
    {
        void AddRawMechanism(Mechanism mechanism)
        {
            // Adds the top-level edges of the given mechanism one by one through AddEdge.
            void AddTopLevelEdges(Mechanism m)
            {
                foreach (var edge
                    in m.Edges)
                    AddEdge(edge);
            }
            // Must run after the edges are added, since it searches this graph's own Edges for a
            // Connection equal to the source's active end point; if none matches, FirstOrDefault
            // passes null.
            void UpdateActiveMechanism(Mechanism m)
            {
                SetActiveEndPoint(
                    Edges.OfType<Connection>()
                        .FirstOrDefault(connection =>
                            m.ActiveEndPoint.Equals(connection)),
                    Persistence.Permanent);
            }

            // True only when there are both at least two sub-mechanisms and at least two roots;
            // for example, three sub-mechanisms with one root still take the per-sub-mechanism
            // path below.
            bool usingVertexMap =
                mechanism.SubMechanisms.Count > 1 &&
                mechanism.Roots.Count() > 1;

            if (mechanism.SubMechanisms.Count == 0)
            {
                AddTopLevelEdges(
                    mechanism);

                UpdateActiveMechanism(
                    mechanism);

                return;
            }

            // Builds nested graphs per root rather than per sub-mechanism, so sub-mechanisms
            // reached from no root are left out.
            if (usingVertexMap)
            {
                foreach (var root in mechanism.Roots)
                {
                    // Picks the first sub-mechanism holding a Connection whose Source equals this
                    // root.
                    var subMecha =
                        mechanism
                            .SubMechanisms.Keys
                            .FirstOrDefault(subMechanism =>
                                subMechanism.Edges.Any(edge =>
                                    edge is Connection connection &&
                                    connection.Source.Equals(
                                        root)));

                    // A root with no matching sub-mechanism adds nothing.
                    if (subMecha == null)
                        continue;

                    var creatorEntry =
                        Creator
                            .SubMechanisms
                            .FirstOrDefault(pair =>
                                pair.Key == subMecha);

                    // Passing the shared maps lets nested graphs record vertices and edges in the
                    // same tables as this graph.
                    var nestedGraph =
                        new KinematicGraph(
                            creatorEntry.Key,
                            subMecha,
                            _maximumFidelity,
                            null,
                            true,
                            _vertexMap,
                            _vertexHistory,
                            _vertexOffsets,
                            _edgeMap);

                    MechanicalGroups.Add(
                        nestedGraph);

                    AddSubMechanism(
                        nestedGraph,
                        null,
                        out var n,
                        Persistence.Permanent,
                        null);

                    // Set on each pass, so the last nested graph built decides the final active
                    // end point.
                    SetActiveEndPoint(
                        nestedGraph.ActiveEndPoint,
                        Persistence.Permanent);
                }

                return;
            }

            // Builds one nested graph for each sub-mechanism key, with the same steps as the
            // per-root branch.
            foreach (var sub
                in mechanism
                    .SubMechanisms
                        .Keys)
            {
                var creatorEntry =
                    Creator
                        .SubMechanisms
                        .FirstOrDefault(pair =>
                            pair.Key == sub);

                var mech =
                    new KinematicGraph(
                        creatorEntry.Key,
                        sub,
                        _maximumFidelity,
                        null,
                        true,
                        _vertexMap,
                        _vertexHistory,
                        _vertexOffsets,
                        _edgeMap);

                MechanicalGroups.Add(
                    mech);

                AddSubMechanism(
                    mech,
                    null,
                    out var k,
                    Persistence.Permanent,
                    null);

                SetActiveEndPoint(
                    mech.ActiveEndPoint,
                    Persistence.Permanent);
            }
        }
    }
}
