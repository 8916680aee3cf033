/*
 * Wraps an inverse kinematics solver and exposes its results as flat values tagged with Signature
 * attributes: alert messages, error, iterations, time and position. Assigning the private Solver
 * property moves the per-iteration event handlers from the old solver to the new one. Through
 * those handlers, SvdS gathers one line-joined string of singular values per event and W one of W
 * values. Dispose detaches the handlers again. SolverResults.Create flattens an
 * InverseSolverResults into separate out values.
 */
using System;
using System.Collections.Generic;
using RENDALOR.Alerts;
using RENDALOR.Motion;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;

namespace RENDALOR.Kinematics.Solvers.Inverse
{
    public class IKSolver : IDisposable
    {
        /// <summary>
        /// The solver whose events feed SvdS and W. Change it through Solver so that the handlers
        /// move with it.
        /// </summary>
        private IInverseKinematicsSolver _solver;
        private MatrixFrame _target;
        private InverseSolverSettings Settings { get; set; }

        [Signature(name: "Solution Alerts", condensedName: "Alert")]
        public List<string> Alerts
        {
            // Builds a new list of messages on every read, so edits to the returned list never
            // reach Results.
            get
            {
                var solutionAlerts = new List<string>();
                foreach (var alert in Results.Alerts) solutionAlerts.Add(alert.Message);
                return solutionAlerts;
            }
        }

        private InverseSolverResults Results { get; set; }
        private JointPositions InitialState { get; set; }

        /// <summary>
        /// Null when no results are held, because the null-conditional short-circuits the whole
        /// call chain.
        /// </summary>
        [Signature(name: "Solution Error", condensedName: "Error")]
        public double[] Error => Results?.ResultingError.ToValueArray();

        /// <summary>
        /// -1 marks that no results are held, while Time falls back to 0 in the same case.
        /// </summary>
        [Signature(name: "Solving Iterations", condensedName: "Iterations")]
        public int Iterations => Results?.ResultingIterations ?? -1;

        [Signature(name: "Solving Time", condensedName: "Time")]
        public double Time => Results?.ResultingTime ?? 0;

        [Signature(name: "Resulting Position", condensedName: "Result")]
        public double[] Position { get; }

        private IInverseKinematicsSolver Solver
        {
            get { return _solver; }
            // Unsubscribes from the old solver before replacing it. Without this, a replaced
            // solver would keep adding to SvdS and W, and its events would keep this object
            // reachable.
            set
            {
                if (_solver != null)
                {
                    if (_solver is SingleInverseKinematicsSolver.RENDALOR_HybridInverseKinematicsSolver solver1)
                        solver1.SolverIteration -= OnNewIteration;
                    if (_solver is SingleInverseKinematicsSolver.RENDALOR_SerialInverseKinematicsSolver solver2)
                    {
                        solver2.SolverIteration -= OnNewIteration;
                        solver2.SolverW -= OnNewIteration;
                    }
                }

                _solver = value;

                // A hybrid solver is hooked only to the iteration event. The OnNewIteration
                // overload is picked by each event's argument type.
                if (_solver is SingleInverseKinematicsSolver.RENDALOR_HybridInverseKinematicsSolver solver3)
                    solver3.SolverIteration += OnNewIteration;
                // A serial solver raises both events, so it gets both handlers.
                if (_solver is SingleInverseKinematicsSolver.RENDALOR_SerialInverseKinematicsSolver solver4)
                {
                    solver4.SolverIteration += OnNewIteration;
                    solver4.SolverW += OnNewIteration;
                }
            }
        }

        [Signature(name: "SVD S", condensedName: "S")]
        public List<string> SvdS { get; private set; }

        [Signature(name: "SVD S", condensedName: "S")]
        public List<string> W { get; private set; }

        private void OnNewIteration(object sender,
            SingleInverseKinematicsSolver.RENDALOR_SingleInverseKinematicsSolverBase.SolverIterationEventArgs args)
        {
            // Each event adds one entry with the singular values joined by line breaks; for
            // example, values 3.2 and 0.1 become a two-line string.
            SvdS.Add(string.Join(Environment.NewLine, args.SvdS));
        }

        private void OnNewIteration(object sender,
            SingleInverseKinematicsSolver.RENDALOR_SingleInverseKinematicsSolverBase.SolverWEventArgs args)
        {
            // Counterpart of the handler above for W values, adding one entry per event.
            W.Add(string.Join(Environment.NewLine, args.W));
        }

        private void Solve(MatrixFrame target)
        {
        }

        /// <summary>
        /// Only detaches the handlers subscribed through Solver; the solver itself is left as it
        /// is.
        /// </summary>
        public void Dispose()
        {
            if (_solver != null)
            {
                if (_solver is SingleInverseKinematicsSolver.RENDALOR_HybridInverseKinematicsSolver solver1)
                    solver1.SolverIteration -= OnNewIteration;
                if (_solver is SingleInverseKinematicsSolver.RENDALOR_SerialInverseKinematicsSolver solver2)
                {
                    solver2.SolverIteration -= OnNewIteration;
                    solver2.SolverW -= OnNewIteration;
                }
            }
        }
    }

    public class SolverResults
    {
        /// <summary>
        /// Copies each part of the results into its own out value. A null alert list gives an empty
        /// list, but inverseSolverResults itself is dereferenced and must not be null.
        /// </summary>
        public static void Create(InverseSolverResults inverseSolverResults, out KinematicGraph mechanism,
            out List<string> alerts, out double[] position, out double[] error, out double time, out int iterations,
            out InverseSolverResults primarySolverResults,
            out List<InverseSolverResults> secondariesSolverResults)
        {
            mechanism = inverseSolverResults.KinematicGraph;
            alerts = new List<string>();
            if (inverseSolverResults.Alerts != null)
                foreach (var alert in inverseSolverResults.Alerts)
                    alerts.Add(alert.Message);
            position = inverseSolverResults.JointPositions.Values;
            error = inverseSolverResults.ResultingError.ToValueArray();
            time = inverseSolverResults.ResultingTime;
            iterations = inverseSolverResults.ResultingIterations;
            primarySolverResults = inverseSolverResults.PrimarySolverResults;
            secondariesSolverResults = inverseSolverResults.SecondariesSolverResults;
        }
    }
}
