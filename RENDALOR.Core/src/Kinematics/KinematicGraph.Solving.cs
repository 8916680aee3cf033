using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Kinematics.SolverManagers;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Forward.MultipleForwardKinematicsSolver;
using RENDALOR.Kinematics.Solvers.Forward.SingleForwardKinematicsSolver;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Kinematics.Solvers.Inverse.MultipleInverseKinematicsSolver;
using RENDALOR.Kinematics.Solvers.Inverse.SingleInverseKinematicsSolver;
using RENDALOR.Motion;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Spatial;
using QuikGraph;

namespace RENDALOR.Kinematics
{
    /// <summary>
    /// Represents a kinematic mechanism with computable forward and inverse kinematics.
    /// </summary>
    public partial class KinematicGraph : Mechanism
    {
        /// <summary>
        /// Invokes forward kinematics on the mechanism.
        /// </summary>
        /// <param name="jointPositions">The joint positions upon which to invoke kinematics.</param>
        /// <param name="solverResults">Holds the solver results for the returned object.</param>
        /// <returns>An object representing the results of the kinematic computation.</returns>
        /// <exception cref="Alerts.ArgumentInvalidAlert">Thrown when this instance does not have an active end point</exception>
        public TReturned SolveForwardKinematics<TReturned>(JointPositions jointPositions, out ForwardSolverResults solverResults)
            where TReturned : class, IEligibleForFkReturn, new()
        {
            // ForwardSolver can be null when the morphology is Unknown. This check only covers the
            // missing end point, not a missing solver.
            if (ActiveEndPoint is null)
            {
                throw new Alerts.ArgumentInvalidAlert("Forward kinematics solving failed.", "active endpoint");
            }

            // Create the settings.
            ForwardSolverSettings solverSettings = new ForwardSolverSettings(this, jointPositions);
            // The results come from whichever solver CreateSolvers last assigned for the current
            // morphology.
            return ForwardSolver.Solve<TReturned>(solverSettings, out solverResults);
        }
        
        /// <summary>
        /// Invokes inverse kinematics on the mechanism.
        /// </summary>
        /// <param name="initialJointPositions">The joint positions to seed the solver.</param>
        /// <param name="target">The target toward which to solve for the inverse.</param>
        /// <param name="solverResults">Holds the solver results for the returned object.</param>
        /// <param name="kinematicSettings">The kinematic settings used to solve the inverse.</param>
        /// <returns>A series of joint positions that attempt to achieve the target.</returns>
        /// <exception cref="Alerts.ArgumentInvalidAlert">Thrown when this instance does not have an active end point</exception>
        public JointPositions SolveInverseKinematics(JointPositions initialJointPositions, IEligibleForFkReturn target,
            Motion.Settings.Kinematics.KinematicSettings kinematicSettings, out InverseSolverResults solverResults)
        {
            // The check is repeated here so the error message names this overload before any
            // settings are built.
            if (ActiveEndPoint is null)
            {
                throw new Alerts.ArgumentInvalidAlert("Inverse kinematics solving failed.", "active endpoint");
            }

            // Create the settings.
            InverseSolverSettings solverSettings = new InverseSolverSettings(
                this,
                initialJointPositions,
                target,
                null,
                mechanismConstraints: kinematicSettings?.MechanismConstraints,
                targetConstraints: kinematicSettings?.TargetConstraints);

            // Null kinematicSettings is passed through as null mechanism and target constraints.
            return SolveInverseKinematics(solverSettings, out solverResults);
        }

        /// <summary>
        /// Invokes inverse kinematics on the mechanism.
        /// </summary>
        /// <param name="initialJointPositions">The joint positions to seed the solver.</param>
        /// <param name="target">The target toward which to solve for the inverse.</param>
        /// <param name="solverResults">Holds the solver results for the returned object.</param>
        /// <returns>A series of joint positions that attempt to achieve the target.</returns>
        public JointPositions SolveInverseKinematics(JointPositions initialJointPositions, IEligibleForFkReturn target, out InverseSolverResults solverResults)
        {
            // Null settings are forwarded, which yields settings with no mechanism or target
            // constraints.
            return SolveInverseKinematics(initialJointPositions, target, null, out solverResults);
        }

        /// <summary>
        /// Invokes inverse kinematics on the mechanism.
        /// </summary>
        /// <param name="solverSettings">The settings for the inverse solver.</param>
        /// <param name="solverResults">Holds the solver results for the returned object.</param>
        /// <returns>A series of joint positions that attempt to achieve the target.</returns>
        /// <exception cref="Alerts.ArgumentInvalidAlert">Thrown when this instance does not have an active end point</exception>
        public JointPositions SolveInverseKinematics(InverseSolverSettings solverSettings, out InverseSolverResults solverResults)
        {
            // This overload can be called directly with prebuilt settings, so it checks for the
            // end point on its own.
            if (ActiveEndPoint is null)
            {
                throw new Alerts.ArgumentInvalidAlert("Inverse kinematics solving failed.", "active endpoint");
            }

            // InverseSolver is null for Unknown morphologies, and this line does not guard against
            // that.
            return InverseSolver.Solve(solverSettings, out solverResults);
        }

        // This is here to support replacing objects in the graph. When an object is replaced in the graph, what
        // previously pointed to it will not point to its replacement. Therefore, we need a mechanism to connect objects.
        internal override bool ReplaceVertex(IObjectGraphVertex oldVertex, IObjectGraphVertex newVertex, bool replaceEdges = true)
        {
            // Proceed with the replacement at the mechanism level.
            bool replaced = base.ReplaceVertex(oldVertex, newVertex, replaceEdges);

            // Update the vertex mapping.
            // If a vertex maps to the one that is not found in the graph anymore, then replace it with the new one.
            foreach (var element in _vertexMap.Where(x => x.Value == oldVertex).ToList())
            {
                // The matching entries are materialized with ToList first, because assigning into
                // _vertexMap while enumerating it would invalidate the enumerator.
                _vertexMap[element.Key] = newVertex;
            }

            // Vertices without a history have nothing more to update.
            if (!_vertexHistory.ContainsKey(oldVertex))
            {
                // The result of the base replacement is returned as is; the vertex map above has
                // already been repointed even when the base reported no replacement.
                return replaced;
            }

            // Move the history and offset over to the replacement.
            _vertexHistory[newVertex] = _vertexHistory[oldVertex];
            // _vertexOffsets is indexed without a check, which relies on the rule that every key
            // in _vertexHistory also has an offset; a vertex with history but no offset would
            // throw KeyNotFoundException here.
            _vertexOffsets[newVertex] = _vertexOffsets[oldVertex];
            // The old keys are removed only after copying, so the history and offset stay
            // reachable under newVertex. If newVertex is the same object as oldVertex, this
            // removes the entries that were just written.
            _vertexHistory.Remove(oldVertex);
            _vertexOffsets.Remove(oldVertex);
            return replaced;
        }

        // This is here to support replacing objects in the graph. When an object is replaced in the graph, what
        // previously pointed to it will not point to its replacement. Therefore, we need a mechanism to connect objects.
        internal override bool ReplaceEdge(IObjectGraphEdge oldEdge, IObjectGraphEdge newEdge)
        {
            // Proceed with the replacement at the mechanism level.
            bool replaced = base.ReplaceEdge(oldEdge, newEdge);

            // Update the edge mapping.
            // If an edge maps to the one that is not found in the graph anymore, then replace it with the new one.
            foreach (var element in _edgeMap.Where(x => x.Value == oldEdge).ToList())
            {
                // The matching entries are materialized with ToList first, because assigning into
                // _edgeMap while enumerating it would invalidate the enumerator.
                _edgeMap[element.Key] = newEdge;
            }

            return replaced;
        }

        /// <summary>
        /// Initializes the mapping objects. This enables observing vertices and edges
        /// and maintaining maps between endpoints.
        /// </summary>
        private void RecursiveBuildMaps()
        {
            // Check to ensure we only build the maps if they are null (meaning this is the first time).
            if (_vertexMap is null)
            {
                // A null _vertexMap marks the maps as not yet built, so all four maps are created
                // together. Later calls return early, and maps built once are never refreshed from
                // the groups.
                _vertexMap = new Dictionary<IObjectGraphVertex, IObjectGraphVertex>();
                _vertexHistory = new Dictionary<IObjectGraphVertex, IObjectGraphVertex>();
                _vertexOffsets = new Dictionary<IObjectGraphVertex, MatrixFrame>();
                _edgeMap = new Dictionary<IObjectGraphEdge, IObjectGraphEdge>();
            }
            else
            {
                // Returning here also stops repeated recursion into groups that have already been
                // built.
                return; // If they exist, then we have already been initialized.
            }

            foreach (var group in MechanicalGroups)
            {
                // Iterate over the vertices (endpoints).
                group.RecursiveBuildMaps();

                // Each group builds its own maps first, so nested groups are flattened upward
                // before their entries are copied here.
                foreach (var element in group._vertexMap)
                {
                    // Entries are copied by indexer, so when two groups share a key the later
                    // group in MechanicalGroups overwrites the earlier one instead of throwing.
                    _vertexMap[element.Key] = element.Value;
                }

                foreach (var element in group._vertexHistory)
                {
                    _vertexHistory[element.Key] = element.Value;
                }
                
                foreach (var element in group._vertexOffsets)
                {
                    _vertexOffsets[element.Key] = element.Value;
                }

                // Iterate over the edges (joints).
                foreach (var element in group._edgeMap)
                {
                    _edgeMap[element.Key] = element.Value;
                }
            }
        }

        /// <summary>
        /// This method simplifies the histories of each endpoint and joint.
        /// </summary>
        protected void SimplifyHistories()
        {
            // If the maps have never been built there is nothing to simplify. This also avoids
            // dereferencing the null dictionaries below.
            if (_vertexMap is null)
            {
                return;
            }

            // First, create a new instance of each history, so that when we modify them, we do not alter the original.
            var tempVertexMap = new Dictionary<IObjectGraphVertex, IObjectGraphVertex>(_vertexMap.Count);
            var tempVertexHistory = new Dictionary<IObjectGraphVertex, IObjectGraphVertex>(_vertexHistory.Count);
            var tempVertexOffsets = new Dictionary<IObjectGraphVertex, MatrixFrame>(_vertexOffsets.Count);
            var tempEdgeMap = new Dictionary<IObjectGraphEdge, IObjectGraphEdge>(_edgeMap.Count);

            // Keep only the mappings whose target has a history or is still part of the graph.
            foreach (var element in _vertexMap)
            {
                IObjectGraphVertex vertex = element.Value;
                IObjectGraphVertex historyVertex;
                if (_vertexHistory.TryGetValue(vertex, out historyVertex))
                {
                    // The offsets map exists for all vertices that exist in the history map.
                    tempVertexMap[element.Key] = vertex;
                    // Only history and offsets for vertices that are still mapped carry over, so
                    // entries for unmapped vertices are dropped here.
                    tempVertexHistory[vertex] = historyVertex;
                    // This indexer relies on the same rule that offsets exist for every vertex in
                    // the history map, so it throws if that rule was broken.
                    tempVertexOffsets[vertex] = _vertexOffsets[vertex];
                }
                else if (base.ContainsVertex(vertex))
                {
                    // A mapping to a vertex with no history survives only while that vertex is
                    // still in the graph; otherwise it is discarded.
                    tempVertexMap[element.Key] = vertex;
                }
            }

            // Keep only the edges whose source is still part of the graph.
            foreach (var element in _edgeMap)
            {
                IObjectGraphEdge edge = element.Value;
                // ContainsVertex is called on base so this check goes past any override in this
                // class. An edge is judged only by its source vertex, and its target is not
                // checked.
                if (base.ContainsVertex(((IEdge<IObjectGraphVertex>)edge).Source))
                {
                    tempEdgeMap[element.Key] = edge;
                }
            }

            // The four maps are swapped only after all of them are rebuilt, so nothing reads a mix
            // of old and new maps during the pass.
            _vertexMap = tempVertexMap;
            _vertexHistory = tempVertexHistory;
            _vertexOffsets = tempVertexOffsets;
            _edgeMap = tempEdgeMap;
        }

        #region Solver creation

        /// <summary>
        /// Creates the appropriate forward and inverse solvers, dependent upon this mechanism's morphology.
        /// </summary>
        private void CreateSolvers()
        {
            // A null group morphology means this is a single mechanism and not a group, so only
            // the per-mechanism solver switch applies.
            MechanismGroupMorphology? groupMorphology = GroupMorphology;

            // Single mechanisms use solvers chosen by their own morphology.
            if (groupMorphology is null)
            {
                switch (Morphology)
                {
                    case MechanismMorphology.Unknown:
                        ForwardSolver = null;
                        InverseSolver = null;
                        break;
                    case MechanismMorphology.Serial:
                        ForwardSolver = new RENDALOR_SerialForwardKinematicsSolver();
                        InverseSolver = new RENDALOR_SerialInverseKinematicsSolver();
                        break;
                    case MechanismMorphology.Parallel:
                        ForwardSolver = new RENDALOR_ParallelForwardKinematicsSolver();
                        InverseSolver = new RENDALOR_ParallelInverseKinematicsSolver();
                        break;
                    case MechanismMorphology.Hybrid:
                        ForwardSolver = new RENDALOR_HybridForwardKinematicsSolver();
                        // Hybrid mechanisms pair a hybrid forward solver with the serial inverse
                        // solver.
                        InverseSolver = new RENDALOR_SerialInverseKinematicsSolver();
                        break;
                    case MechanismMorphology.Tree:
                        ForwardSolver = new RENDALOR_TreeForwardKinematicsSolver();
                        InverseSolver = new RENDALOR_TreeInverseKinematicsSolver();
                        break;
                    default:
                        // Morphology values not listed here leave the existing solvers unchanged
                        // and do not null them.
                        break;
                }

                // Single mechanisms never have CoordinatedCentralizedInverseSolver assigned on
                // this path.
                return;
            }

            switch (groupMorphology.Value)
            {
                case MechanismGroupMorphology.Unknown:
                    ForwardSolver = null;
                    InverseSolver = null;
                    break;
                case MechanismGroupMorphology.Vertical:
                    ForwardSolver = new RENDALOR_VerticalForwardKinematicsSolver();
                    InverseSolver = new RENDALOR_VerticalInverseKinematicsSolver();
                    break;
                case MechanismGroupMorphology.Horizontal:
                    ForwardSolver = new RENDALOR_HorizontalForwardKinematicsSolver();
                    InverseSolver = new RENDALOR_HorizontalInverseKinematicsSolver();
                    break;
                default:
                    // Group morphology values not listed here leave the existing forward and
                    // inverse solvers unchanged.
                    break;
            }

            // Groups also get a coordinated solver chosen by the mechanism's own morphology.
            switch (Morphology)
            {
                case MechanismMorphology.Unknown:
                    CoordinatedCentralizedInverseSolver = null;
                    break;
                case MechanismMorphology.Serial:
                    CoordinatedCentralizedInverseSolver = new RENDALOR_SerialInverseKinematicsSolver();
                    break;
                case MechanismMorphology.Parallel:
                    CoordinatedCentralizedInverseSolver = new RENDALOR_ParallelInverseKinematicsSolver();
                    break;
                case MechanismMorphology.Hybrid:
                    // Hybrid falls back to the serial inverse solver here, matching the
                    // single-mechanism case.
                    CoordinatedCentralizedInverseSolver = new RENDALOR_SerialInverseKinematicsSolver();
                    break;
                case MechanismMorphology.Tree:
                    CoordinatedCentralizedInverseSolver = new RENDALOR_TreeInverseKinematicsSolver();
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
