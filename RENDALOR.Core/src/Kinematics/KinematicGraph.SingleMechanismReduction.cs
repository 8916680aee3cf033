/*
 * Folds a mechanism's rigid connections into merged parts so that only joints remain between
 * separate bodies. CompressConnection merges a connection's target into its source, adding masses
 * and grouping bodies. It records in _vertexHistory the surviving vertex that each removed vertex
 * now lives in, and in _vertexOffsets the frame that places it there. ReduceSingleMechanism runs
 * these compressions first, then re-attaches joints, the active end point and the base to the
 * surviving vertices. RemapEdge and UpdateEdgeMap apply the same records to other edges and to
 * _edgeMap, and AddDependentsFromSession copies session edges into this graph, compressing each
 * one.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Motion;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Runtime;
using RENDALOR.Spatial;

#endregion

namespace RENDALOR.Kinematics
{
    public partial class KinematicGraph : Mechanism
    {
        #region Private Methods

        /// <summary>
        /// Order matters: every connection must be compressed before joints are re-attached, since
        /// re-attachment reads the history that compression writes.
        /// </summary>
        private void ReduceSingleMechanism(Mechanism mechanism, List<KinematicGraph> parallelGroups)
        {

            // The ToList snapshot is needed because CompressConnection removes edges from
            // mechanism.Edges while this loop runs.
            foreach (var connection in mechanism.Edges.OfType<Connection>().Where(c => c.Target is Joint).ToList())
            {
                CompressConnection(mechanism, connection);
            }

            // Snapshotted again because UpdateEdge adds and removes joints in the mechanism.
            foreach (var joint in mechanism.Joints.ToList())
            {
                void UpdateEdge()
                {
                    // A joint whose source was never merged keeps its original edge.
                    if (!_vertexHistory.TryGetValue(joint.Source, out var sourceTest)) return;

                    var newEdge = joint.CloneEdgeTo(sourceTest, joint.Target);
                    // The old mount point is re-expressed in the surviving vertex's frame by
                    // multiplying the removed source's offset on the left.
                    newEdge.LocationOnSource = _vertexOffsets[joint.Source].Multiply(joint.LocationOnSource);

                    mechanism.AddEdge(newEdge);
                    UpdateEdgeMap(joint, newEdge);
                    mechanism.RemoveEdge(joint);
                }

                UpdateEdge();
            }

            if(mechanism.ActiveEndPoint != null)
            {
                var sourceVertex = mechanism.ActiveEndPoint.Source;

                void UpdateActiveEndPoint()
                {
                    if (!_vertexHistory.TryGetValue(sourceVertex, out var sourceTest)) return;

                    var newEdge = mechanism.ActiveEndPoint.CloneEdgeTo(sourceTest, mechanism.ActiveEndPoint.Target);
                    // Unlike the joint update, the location here is built from the clone's
                    // TargetLocationInParent rather than from LocationOnSource.
                    newEdge.LocationOnSource = _vertexOffsets[sourceVertex].Multiply(newEdge.TargetLocationInParent);

                    var previousEdge = mechanism.ActiveEndPoint;
                    mechanism.RemoveEdge(mechanism.ActiveEndPoint);
                    mechanism.AddEdge(newEdge);
                    // By this point ActiveEndPoint may already refer to the new edge, so the edge
                    // taken before removal is used for the lookup.
                    UpdateEdgeMap(previousEdge, newEdge);
                }

                UpdateActiveEndPoint();

                // Vertices folded away by compression are left with no edges and are dropped here.
                mechanism.RemoveIsolatedVertices();
            }

            // The base is replaced only if it was merged and its surviving vertex is a Part;
            // otherwise the current base stays.
            if (!_vertexHistory.TryGetValue(mechanism.Base, out var baseTest)) return;
            if (!(baseTest is Part basePart)) return;

            mechanism.Base = basePart;
        }

        /// <summary>
        /// Works on the already-merged representatives of both ends, so chains of compressions
        /// accumulate into one vertex.
        /// </summary>
        private void CompressConnection(Mechanism host, IObjectGraphEdge connection)
        {
            var sourceHasHistory = _vertexHistory.TryGetValue(connection.Source, out var source);
            var combineOrigin = sourceHasHistory ? source : connection.Source;
            var combineTarget = _vertexHistory.TryGetValue(connection.Target, out var target) ? target : connection.Target;
            var sourcePart = combineOrigin as Part;
            var relativeLocation = connection.LocationOnSource;

            if (sourceHasHistory)
            {
                // A source that was itself merged sits at an offset inside its survivor, so that
                // offset is put in front of the mount location.
                relativeLocation = _vertexOffsets[connection.Source].Multiply(relativeLocation);
            }

            // Collected before the history is rewritten below, so it still finds the vertices
            // folded into the target earlier.
            var affectedObjects    = _vertexHistory.Where(v => v.Value == combineTarget).Select(v => v.Key).ToList();

            // Mass and body merge only when both ends are Parts; the history is updated in every
            // case.
            if (sourcePart != null && combineTarget is Part combinableTarget)
            {
                if (combinableTarget.Mass != null)
                {
                    if (sourcePart.Mass == null)
                    {
                        sourcePart.Mass = combinableTarget.Mass?.Clone();
                    }
                    else
                    {
                        sourcePart.Mass.Value += combinableTarget.Mass.Value;
                    }
                }

                // The first merge wraps the existing body in a BodyGroup at identity; later merges
                // add to that same group.
                if (!(sourcePart.Body is BodyGroup bodyGroup))
                {
                    var previousBody = sourcePart.Body;
                    bodyGroup = new BodyGroup();
                    sourcePart.Body = bodyGroup;
                    bodyGroup.Add(previousBody, MatrixFrame.Identity);
                }

                bodyGroup.Add(combinableTarget.Body, relativeLocation);
            }

            foreach (var affectedObject in affectedObjects)
            {
                _vertexHistory[affectedObject] = combineOrigin;
                // Example: if B was folded into C at offset O, and C now merges into A at R, B's
                // new offset is R·O.
                _vertexOffsets[affectedObject] = relativeLocation.Multiply(_vertexOffsets[affectedObject]);
            }

            _vertexHistory[combineTarget] = combineOrigin;
            _vertexOffsets[combineTarget]  = relativeLocation;

            host.RemoveEdge(connection);
        }

        /// <summary>
        /// Returns the edge unchanged when neither end was merged; otherwise it returns a clone
        /// attached to the survivors with both mount frames adjusted by the stored offsets.
        /// </summary>
        private IObjectGraphEdge RemapEdge(IObjectGraphEdge edge)
        {
            var checkSourceHistory = _vertexHistory.TryGetValue(edge.Source, out var sourceHistory);
            var checkTargetHistory = _vertexHistory.TryGetValue(edge.Target, out var targetHistory);

            if (!checkSourceHistory && !checkTargetHistory)
            {
                return edge;
            }

            var source = checkSourceHistory ? sourceHistory : edge.Source;
            var target = checkTargetHistory ? targetHistory : edge.Target;
            var newEdge = edge.CloneEdgeTo(source, target);

            if (checkSourceHistory)
            {
                // The offset is multiplied on the left here, the same order used in the joint
                // update above.
                newEdge.LocationOnSource = _vertexOffsets[edge.Source].Multiply(newEdge.LocationOnSource);
            }

            if (checkTargetHistory)
            {
                newEdge.LocationOnTarget = newEdge.LocationOnTarget.Multiply(_vertexOffsets[edge.Target]);
            }

            return newEdge;
        }

        /// <summary>
        /// Sets BaseLocation when root is this graph's base; otherwise it passes the call down to
        /// every mechanical group, but only when this graph contains root.
        /// </summary>
        private void RegisterBaseLocation(IObjectGraphVertex root, MatrixFrame location)
        {
            if (Base == root)
            {
                BaseLocation = location;
                return;
            }

            if (!ContainsVertex(root))
            {
                return;
            }

            foreach (var group in MechanicalGroups)
            {
                group.RegisterBaseLocation(root, location);
            }
        }

        /// <summary>
        /// Copies a session edge and everything reachable from its target, depth first, folding
        /// each copied target into its source as it goes.
        /// </summary>
        private void AddDependentsFromSession(IObjectGraphEdge edge, ref Dictionary<IObjectGraphEdge, IObjectGraphEdge> edgeMap)
        {
            {
                if (edge is Joint)
                {
                    return;
                }

                var target = edge.Target;

                IObjectGraphVertex Fork()
                {
                    return target is Part part
                        ? part.Clone(_maximumFidelity, true)
                        : ((ICloneable<IObjectGraphVertex>) target).Clone();
                }

                // An edge already copied ends the recursion, which stops repeated or cyclic paths.
                if (edgeMap.ContainsKey(edge))
                {
                    return;
                }

                // Each session vertex is forked at most once; later edges reuse the copy in
                // _vertexMap.
                if (!_vertexMap.TryGetValue(target, out var test))
                {
                    test = Fork();
                    AddVertex(test);
                    _vertexMap[target] = test;
                }

                // _vertexMap must already hold a copy of the edge's source, or this lookup throws.
                var newEdge = edge.CloneEdgeTo(_vertexMap[edge.Source], test);

                AddEdge(newEdge);
                edgeMap[edge] = newEdge;

                // Compression removes newEdge again right away, while edgeMap keeps pointing at
                // it.
                CompressConnection(this, newEdge);

                foreach (var dependentEdge in Session.Current.ObjectGraph.OutEdges(target))
                {
                    AddDependentsFromSession(dependentEdge, ref edgeMap);
                }
            }
        }

        private void UpdateEdgeMap(IObjectGraphEdge previousEdge, IObjectGraphEdge newEdge)
        {
            if (_edgeMap.ContainsKey(previousEdge))
            {
                _edgeMap[previousEdge] = newEdge;
                return;
            }

            // Finds an entry whose value is the previous edge; when none exists, the default pair
            // has a null key and nothing changes.
            var mapEdge = _edgeMap.FirstOrDefault(e => e.Value == previousEdge);

            if (mapEdge.Key == null) return;

            _edgeMap[mapEdge.Key] = newEdge;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Jogs this graph by passing itself to the two-argument overload.
        /// </summary>
        public void Jog(JointPositions position)
        {
            Jog(position, this);
        }

        /// <summary>
        /// Delegates to Clone(true).
        /// </summary>
        public override ObjectGraph Clone()
        {
            return Clone(true);
        }

        #endregion
    }
}
