using RENDALOR.Alerts;
using RENDALOR.Objects.Mechanisms;
using System.Collections.Generic;

namespace RENDALOR.Kinematics.Solvers
{
    /// <summary>
    /// This class outlines the generic format for the results of a solver run.
    /// </summary>
    public abstract class SolverResults<TResults> where TResults : SolverResults<TResults>
    {
        /// <summary>
        /// This private variable maintains an internal map from the unique
        /// mechanical group identifier for a particular kinematics solver run
        /// which leads directly to results pertinent to a specific nested
        /// mechanical group object.
        /// </summary>
        private readonly Dictionary<Identifier, TResults> MechanicalGroupResults = new Dictionary<Identifier, TResults>();

        /// <summary>
        /// This protected constructor defines the standard constructor for the
        /// SolverResults class required to initialize the appropriate kinematics
        /// solver results.
        /// </summary>
        /// <param name="kinematicGraph">
        /// The kinematic graph is the formalized description of the solved
        /// kinematic state of the mechanism to which these results belong.
        /// </param>
        /// <param name="alerts">
        /// Any relevant alerts encountered at the nested mechanical group level
        /// are captured so that they can also be evaluated by any client calling
        /// the kinematics solver.
        /// </param>
        protected SolverResults(KinematicGraph kinematicGraph, List<Alert> alerts)
        {
            // Nothing is checked here, so a null graph only fails later, when GetResultsFor reads
            // KinematicGraph.Identity, and that includes the self check that runs before any child
            // lookup.
            KinematicGraph = kinematicGraph;
            // The list is stored as given rather than copied, so alerts the caller adds to it
            // afterwards are still seen through Alerts and GetAlertsFor.
            Alerts = alerts;
        }

        /// <summary>
        /// Every SolverResults object contains a KinematicGraph, which always
        /// refers to the final, fully solved graph.
        /// </summary>
        public KinematicGraph KinematicGraph { get; }

        /// <summary>
        /// Alerts belonging to this kinematic solver _nested_ level are maintained
        /// in a separate list here.
        /// </summary>
        public List<Alert> Alerts { get; }

        /// <summary>
        /// This master overload for getting the results for a particular
        /// mechanical group or sub-group specified by the passed mechanism. If
        /// the mechanical group has also been solved as part of the kinematics
        /// solver run then its results will be found within this object.
        /// </summary>
        /// <param name="mechanism">
        /// The mechanism could be the topmost mechanical group with which the
        /// kinematics solver was initially invoked or any child mechanism
        /// solved by that initial run.
        /// </param>
        /// <returns>
        /// If the mechanical group was solved by the kinematics solver, then an
        /// appropriate SolverResults object will be returned; otherwise, null
        /// will be returned.
        /// </returns>
        public TResults GetResultsFor(Mechanism mechanism) => GetResultsFor(mechanism.Identity);

        /// <summary>
        /// This overload for getting the results for a particular mechanical
        /// group or sub-group specified by the uniquie identifier. If the
        /// mechanical group has also been solved as part of the kinematics
        /// solver run then its results will be found within this object.
        /// </summary>
        /// <param name="identity">
        /// This the unique identifier which is associated with either the
        /// current mechanical group whose kinematic graph this object holds or
        /// with any child mechanical groups solved during the same iteration
        /// for which supplementary results object have also been stored.
        /// </param>
        /// <returns>
        /// If the mechanical group was solved by the kinematics solver, then an
        /// appropriate SolverResults object will be returned; otherwise, null
        /// will be returned.
        /// </returns>
        public TResults GetResultsFor(Identifier identity)
        {
            // If this mechanical group is targeted just give the caller back this object.
            if (KinematicGraph.Identity.Equals(identity)) return this as TResults;

            // Give us back the results for the specified mechanical group.
            if (MechanicalGroupResults.TryGetValue(identity, out TResults result)) return result;

            // Dispatch down to child mechanical groups until we find what we're looking for or exhaust our search.
            foreach (var childResults in MechanicalGroupResults.Values)
            {
                // Dispatch the lookup through the child results.
                var nestedResult = childResults.GetResultsFor(identity);

                // If we got back a result then we've found what we're looking for.
                if (nestedResult != null) return nestedResult;
            }

            // If we reach this point then we did not find those results.
            return default;
        }

        /// <summary>
        /// A useful utility for retrieving the alerts for a specific mechanical
        /// group using the mechanism object on which that group is based.
        /// </summary>
        /// <param name="mechanism">
        /// The mechanism object containing the mechanical group for which we
        /// would like to find the associated alerts.
        /// </param>
        /// <returns>
        /// The match for the found mechanical group if present; otherwise null
        /// if that group is not found.
        /// </returns>
        public List<Alert> GetAlertsFor(Mechanism mechanism) => GetResultsFor(mechanism)?.Alerts;

        /// <summary>
        /// A helper method for description the results for a nested kinematic
        /// solve into this instance.
        /// </summary>
        /// <param name="solverResults">
        /// The results object which we wish to specify as nested within this
        /// object, meaning it has been solved before us and the kinematic graph
        /// within it can be inferred to be at least partially solved.
        /// </param>
        public void AddNestedResults(TResults solverResults)
        {
            // Add this nested set of results to the accessible collection in case we need them in the future.
            MechanicalGroupResults[solverResults.KinematicGraph.Identity] = solverResults;
        }
    }
}
