using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Diagnosis;
using RENDALOR.Procedures;
using RENDALOR.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Motion.Planning
{
    /// <summary>
    /// Records the progress of the process of solving a procedure simulation graph.
    /// </summary>
    public class ProcedureSolvingProgress : MultiStageProgress
    {
        #region Solving progress values
        /// <summary>
        /// Progress allocated to the preliminary solving of procedures.
        /// </summary>
        private const double PreliminarySolvingProgress = 0.1;

        /// <summary>
        /// Progress allocated to the generation of primitive motion geometries.
        /// </summary>
        private const double PrimitiveMotionGeometryCreationProgress = 0.1;

        /// <summary>
        /// Progress allocated to the generation of blended motion geometries.
        /// </summary>
        private const double BlendedMotionGeometryCreationProgress = 0.1;

        /// <summary>
        /// Progress allocated to forward kinematics motion sampling.
        /// </summary>
        private const double ForwardKinematicsSamplingProgress = 0.1;

        /// <summary>
        /// Progress allocated to inverse kinematics motion sampling.
        /// </summary>
        private const double InverseKinematicsSamplingProgress = 1.5;
        
        /// <summary>
        /// Progress allocated to simulation graph solving.
        /// </summary>
        private const double TrajectorySolvingProgress = 0.1;

        /// <summary>
        /// Progress allocated to trajectory interpolation.
        /// </summary>
        private const double TrajectoryInterpolationProgress = 0.5;

        /// <summary>
        /// Progress allocated to trajectory diagnosis.
        /// </summary>
        private const double TrajectoryDiagnosisProgress = 0.1;
        #endregion

        /// <summary>
        /// Progress range for a typical motion action.
        /// </summary>
        internal const double MotionActionWindow = 2.5;

        /// <summary>
        /// Takes the procedures, diagnoses and controller identity from the executing subsystem so
        /// the window matches what that executor will solve.
        /// </summary>
        public ProcedureSolvingProgress(IProcedureExecutingSubsystem executor)
            : this(executor.Procedures, executor.Diagnoses, executor.Controller.Identity) { }

        /// <summary>
        /// When no identity is given, a default "Solving Progress" identifier is used. The window
        /// is sized once here; call ResizeWindow if the procedure set changes.
        /// </summary>
        public ProcedureSolvingProgress(IEnumerable<Procedure> procedures, IEnumerable<IDiagnosis> diagnoses, Identifier identity = null)
            : base(identity ?? new Identifier("Solving Progress"))
        {
            ResizeWindow(procedures, diagnoses);
        }

        /// <summary>
        /// Sets the total progress window from the number of motions in all procedures with a
        /// simulation graph, so each Report* call moves progress in proportion to the work done.
        /// </summary>
        public void ResizeWindow(IEnumerable<Procedure> procedures, IEnumerable<IDiagnosis> diagnoses)
        {
            int motionActionCount = 0;

            // Procedures without a simulation graph add nothing to the window, so they should not
            // report stage completions either.
            foreach (Procedure procedure in procedures.Where(p => !(p.SimulationGraph is null)))
            {
                motionActionCount += procedure.SimulationGraph.Motions.Count;
            }

            // Each motion gets MotionActionWindow, plus 0.1 per diagnosis per motion. Example: 4
            // motions and 2 diagnoses give 2.5 * 4 + 2 * 0.1 * 4 = 10.8. A null diagnoses argument
            // adds nothing, but a null procedures argument throws.
            Window = MotionActionWindow * motionActionCount + (diagnoses is null ? 0 : diagnoses.Count() * TrajectoryDiagnosisProgress * motionActionCount);
        }

        /// <summary>
        /// Adds a preliminary solving completion contribution to the progress.
        /// </summary>
        /// <param name="count">Amount of actions completed.</param>
        public void ReportPreliminarySolvingCompletion(int count = 1) => Report(PreliminarySolvingProgress * count);

        /// <summary>
        /// Adds a primitive motion geometry creation completion contribution to the progress.
        /// </summary>
        /// <param name="count">Amount of primitive motions completed.</param>
        public void ReportPrimitiveMotionGeometryCreation(int count = 1) => Report(PrimitiveMotionGeometryCreationProgress * count);

        /// <summary>
        /// Adds a blended motion geometry creation completion contribution to the progress.
        /// </summary>
        /// <param name="count">Amount of blended motions completed.</param>
        public void ReportBlendedMotionGeometryCreation(int count = 1) => Report(BlendedMotionGeometryCreationProgress * count);

        /// <summary>
        /// Adds a forward kinematics sampling completion contribution to the progress.
        /// </summary>
        /// <param name="count">Amount of forward kinematics samples completed.</param>
        public void ReportForwardKinematicsSamplingCompletion(int count = 1) => Report(ForwardKinematicsSamplingProgress * count);

        /// <summary>
        /// Adds an inverse kinematics sampling completion contribution to the progress.
        /// </summary>
        /// <param name="count">Amount of inverse kinematics samples completed.</param>
        public void ReportInverseKinematicsSamplingCompletion(int count = 1) => Report(InverseKinematicsSamplingProgress * count);

        /// <summary>
        /// Adds a solving completion contribution to the progress.
        /// </summary>
        /// <param name="count">Amount of actions completed.</param>
        public void ReportTrajectorySolvingCompletion(int count = 1) => Report(TrajectorySolvingProgress * count);

        /// <summary>
        /// Adds a trajectory interpolation completion contribution to the progress.
        /// </summary>
        /// <param name="count">Amount of actions completed.</param>
        public void ReportTrajectoryInterpolationCompletion(int count = 1) => Report(TrajectoryInterpolationProgress * count);

        /// <summary>
        /// Adds a diagnosis completion contribution to the progress.
        /// </summary>
        /// <param name="count">Amount of actions diagnosed.</param>
        public void ReportTrajectoryDiagnosisCompletion(int count = 1) => Report(TrajectoryDiagnosisProgress * count);
    }
}
