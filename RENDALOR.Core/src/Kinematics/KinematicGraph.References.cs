/*
 * Converts between flange, reference and end-point locations, and resolves references, vertices
 * and edges against this kinematic graph or its nested mechanical groups. Most lookups go through
 * GetEquivalentVertex, which follows _vertexMap, _vertexHistory and _vertexOffsets when a vertex
 * map exists and otherwise falls back to plain graph membership. When a lookup fails here, several
 * methods recurse into MechanicalGroups and take the first non-null result. Each location
 * conversion locates two frames in the graph at its current state, takes their relative transform,
 * and right-multiplies it onto the supplied pose.
 */
using RENDALOR.Helpers;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Spatial;

using System;
using System.Linq;

namespace RENDALOR.Kinematics
{
    public partial class KinematicGraph
        : Mechanism
    {
        /// <summary>
        /// Returns the pose of vertex's reference for a flange placed at flangeLocation, or null
        /// when vertex has no equivalent in this graph.
        /// </summary>
        public MatrixFrame GetReferenceLocationFromFlangeLocation(IObjectGraphVertex vertex, MatrixFrame flangeLocation)
        {
            var flangeWorld = ((ILocatable)KinematicGraphFlange.Source).LocationIn(this, true).Multiply(KinematicGraphFlange.LocationOnSource);
            var equivalent = GetEquivalentVertex(vertex, out var offset);
            if (equivalent == null)
                return null;
            var referenceWorld = ((ILocatable)equivalent).LocationIn(this, true);
            // For a vertex with no history entry the offset stays Identity, so this multiply only
            // matters for remapped vertices.
            if (offset != null)
                referenceWorld = referenceWorld.Multiply(offset);

            // The flange-to-reference transform is fixed for the current joint state, so applying
            // it to any flange pose gives the matching reference pose.
            var flangeToReference = referenceWorld.RelativeTo(flangeWorld);
            return flangeLocation.Multiply(flangeToReference);
        }

        /// <summary>
        /// Does the reverse conversion, from an end-point pose to the matching flange pose.
        /// </summary>
        public MatrixFrame GetFlangePositionFromActiveEndPointLocation(MatrixFrame activeEndPointPosition)
        {
            var aEP = ActiveEndPoint;
            var fl = KinematicGraphFlange;
            KinematicGraph fK = this;
            // With a stationary tool, the first active mechanical group supplies the end point,
            // the flange and the graph to locate them in. First throws if no group is active.
            if (HasStationaryTool)
            {
                var eKG = MechanicalGroups.First(mG => mG.IsActive);
                aEP = eKG.ActiveEndPoint;
                fl = eKG.KinematicGraphFlange;
                fK = eKG;
            }
            var aEPW = ((ILocatable)aEP.Source).LocationIn(fK, true).Multiply(aEP.LocationOnSource);
            var flange = ((ILocatable)fl.Source).LocationIn(fK, true).Multiply(fl.LocationOnSource);
            var aEPtoF = flange.RelativeTo(aEPW);
            return activeEndPointPosition.Multiply(aEPtoF);
        }

        /// <summary>
        /// Computes the active end point location relative to the base by forward kinematics.
        /// </summary>
        /// <param name="jointPositions">If null, all active joints at zero are used.</param>
        /// <param name="baseLocation">If null, BaseLocation will be used.</param>
        public MatrixFrame GetActiveEndPointLocationRelativeToBase(JointPositions jointPositions = null, MatrixFrame baseLocation = null)
        {
            // The default is zero for every active joint.
            if (jointPositions == null)
                jointPositions = new JointPositions(ActiveJoints, CollectionHelpers.FillArray(0.0, ActiveJoints.Count), false);

            if (baseLocation == null)
                baseLocation = BaseLocation;

            var fkSettings = new ForwardSolverSettings(this, jointPositions, baseLocation, false);
            ForwardSolver.SolveDual(fkSettings, out var fkResults);

            // The end point's target frame is read from the solver results and expressed relative
            // to the same base location the solver used.
            return LocationFromForwardSolver(ActiveEndPoint.Target, fkResults).RelativeTo(baseLocation);
        }

        /// <summary>
        /// Searches depth-first for the graph whose Base is vertex and returns that graph's
        /// BaseLocation, or null if none matches.
        /// </summary>
        internal MatrixFrame LocateBase(IObjectGraphVertex vertex)
        {
            if (Base == vertex) return BaseLocation;

            foreach (var group in MechanicalGroups)
            {
                var location = group.LocateBase(vertex);
                if (location != null) return location;
            }

            return null;
        }

        /// <summary>
        /// Null and world references are never contained. Otherwise the reference is contained
        /// exactly when an equivalent vertex resolves. On a failed lookup, offset may still hold
        /// Identity rather than null.
        /// </summary>
        public bool ContainsReference(Reference reference, out IObjectGraphVertex vertex, out MatrixFrame offset)
        {
            bool contains;
            if (reference == null)
                contains = false;
            else
                contains = !reference.IsWorld;

            if (contains)
            {
                vertex = GetEquivalentVertex(reference, out offset);
                contains &= vertex != null;
            }
            else
            {
                vertex = null;
                offset = null;
            }
            return contains;
        }

        public bool ContainsReference(Reference reference)
        {
            return ContainsReference(reference, out _, out _);
        }

        /// <summary>
        /// A reference counts as movable when the path from Base to its vertex crosses at least one
        /// Joint edge. The base itself is never movable. When this graph has no path, the answer
        /// comes from the nested groups.
        /// </summary>
        public bool IsReferenceMovable(Reference reference)
        {
            var found = ContainsReference(reference, out var vertex, out _);
            if (found)
            {
                // Shortest paths are computed before TryGetPath is queried.
                EnsureShortestPathsComputed();
                if (Base.Equals(vertex))
                    return false;

                ShortestPath.TryGetPath(Base, vertex, out var segments);
                if (segments == null)
                    return MechanicalGroups.Any(mG => mG.IsReferenceMovable(reference));
                return segments.Any(e => e is Joint);
            }
            return false;
        }

        public bool IsReferenceMovable(Target target)
        {
            // A null anywhere in the chain reaches ContainsReference as null, so the result is
            // false.
            return IsReferenceMovable(target?.Frame?.CartesianFrame?.Host);
        }

        /// <summary>
        /// Returns a clone carrying the re-referenced frame and leaves the input target unchanged.
        /// It returns null when the frame is missing or its host cannot be resolved.
        /// </summary>
        public Target ReReference(Target target)
        {
            if (target == null) return null;

            if (target.Frame?.CartesianFrame?.Frame == null)
                return null;
            var referencedFrame = ReReference(target.Frame.CartesianFrame);
            if (referencedFrame == null)
                return null;
            var clone = target.Clone();
            clone.Frame.CartesianFrame = referencedFrame;
            return clone;
        }

        public ReferencedFrame ReReference(ReferencedFrame referencedFrame)
        {
            if (referencedFrame?.Frame == null || referencedFrame.Host == null)
                return null;
            // Without a vertex map, resolution is left to the nested groups.
            if (_vertexMap == null)
                return MechanicalGroups.Select(group => group.ReReference(referencedFrame)).FirstOrDefault(t => t != null);

            var v = GetEquivalentVertex(referencedFrame.Host, out var vO);

            MatrixFrame frameT;
            if (v == null)
                return null;
            // The vertex offset is applied before the original frame, so the frame is expressed
            // relative to the equivalent vertex.
            if (vO != null)
                frameT = vO.Multiply(referencedFrame.Frame);
            else
                frameT = referencedFrame.Frame;
            // If the equivalent vertex is not a Reference, the new frame gets a null host.
            return new ReferencedFrame(v as Reference, frameT, false);
        }

        /// <summary>
        /// A mapped edge returns its logical counterpart, an edge of this graph returns itself, and
        /// any other edge returns null.
        /// </summary>
        public IObjectGraphEdge GetEquivalentEdge(IObjectGraphEdge edge)
        {
            if (_edgeMap.TryGetValue(edge, out var logical))
                return logical;
            if (!base.ContainsEdge(edge))
                return null;
            return edge;
        }

        public IObjectGraphVertex GetEquivalentVertex(IObjectGraphVertex vertex, out MatrixFrame offset)
        {
            offset = MatrixFrame.Identity;
            if (_vertexMap == null)
                return base.ContainsVertex(vertex) ? vertex : null;

            // A vertex of this graph stands for itself.
            if (!_vertexMap.TryGetValue(vertex, out var regular))
                return base.ContainsVertex(vertex) ? vertex : null;
            // A regular vertex without a history entry is its own equivalent and keeps the
            // Identity offset.
            if (!_vertexHistory.TryGetValue(regular, out var v))
                return regular;
            // Every key in _vertexHistory needs a matching entry in _vertexOffsets, because the
            // indexer throws otherwise.
            offset = _vertexOffsets[regular];
            return v;
        }

        public KinematicGraph ExtractMechanicalGroupFor(Identifier identity)
        {
            return ExtractMechanicalGroupFor(identity, out var _);
        }

        /// <summary>
        /// Searches depth-first for the graph with this identity. parent is set to the graph that
        /// directly contains the match, and stays null when the match is this graph.
        /// </summary>
        internal KinematicGraph ExtractMechanicalGroupFor(Identifier identity, out KinematicGraph parent)
        {
            parent = null;
            if (Identity.Equals(identity))
            {
                return this;
            }
            KinematicGraph result = null;
            foreach (var group in MechanicalGroups)
            {
                result = group.ExtractMechanicalGroupFor(identity, out parent);
                if (result != null)
                {
                    // A nested call leaves parent null when the group itself matched, so the
                    // containing graph is this one.
                    if (parent == null)
                        parent = this;
                    break;
                }
            }
            return result;
        }
    }
}
