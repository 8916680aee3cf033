using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Executors;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Tasks;
using RENDALOR.Units;
using RENDALOR.Units.Time;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Text;

namespace RENDALOR.Simulation.Export
{
    /// <summary>
    /// Deterimines how and which procedures' results are included in an exported solution.
    /// </summary>
    public class SolutionExporter
    {
        /// <summary>
        /// Expoerts the given <paramref name="solution"/> using <paramref name="exporter"/>.
        /// </summary>
        /// <param name="solution">The <see cref="Solution"/> that will be exported based on results from active calcultions</param>
        /// <param name="exporter">The <see cref="SolutionExporter"/> that defines how the contained data will be exported.</param>
        /// <param name="export">Defines whether <paramref name="solution"/> will be exported. This is a
        /// useful attribute for easily testing how long calcultions took to execute.</param>
        public static void Export(Solution solution, SolutionExporter exporter, bool export,
            [Hidden] CancellationToken cancel, [Hidden] BackgroundProgress progress,
            out string log, out List<string> file)
        {
            log = null;
            file = default;

            if (export)
            {
                // Exporting is skipped when export is false, so the calculations can be timed
                // alone; file then stays null.
                file = exporter.Export(solution, out log,
                    new CancellationToken?(cancel), progress)?
                    .ToList();
            }
        }

        /// <summary>
        /// The <see cref="SolutionExporter.Step"/>, <see cref="SolutionExporter.StartTime"/>,
        /// and <see cref="SolutionExporter.EndTime"/> are set appropriately.
        /// </summary>
        public static void Create(List<ExecutedProcedureExporter> procedure,
            [Default(null)] Time step, [Default(null)] Time from, [Default(null)] Time to,
            out SolutionExporter exporter)
        {
            exporter = new SolutionExporter()
            { Step = step, StartTime = from, EndTime = to };

            // A later exporter for the same procedure replaces an earlier one.
            foreach (var p in procedure)
                exporter.ProcedureExporters[p.Procedure] = p;
        }

        public static void Create(List<ExecutedProcedureExporter> procedure,
            [Default(null)] Time step, [Default(null)] IAction from, [Default(null)] IAction to,
            out SolutionExporter exporter)
        {
            // The bounds come from the actions' start times; a null action leaves that bound
            // unset.
            exporter = new SolutionExporter() { Step = step, StartTime = from?.StartTime, EndTime = to?.StartTime };

            foreach (var p in procedure)
                exporter.ProcedureExporters[p.Procedure] = p;
        }

        /// <summary>
        /// Keys are <see cref="Procedure"/>s, and their associated value is a
        /// <see cref="ExecutedProcedureExporter"/> that defines how exports will be carried
        /// out for that procedure.
        /// </summary>
        public Dictionary<Procedure, ExecutedProcedureExporter> ProcedureExporters { get; } =
            new Dictionary<Procedure, ExecutedProcedureExporter>();

        /// <summary>
        /// The time at which export commences.
        /// </summary>
        public Time StartTime { get; set; }
        /// <summary>
        /// The time at which export terminates.
        /// </summary>
        public Time EndTime { get; set; }
        /// <summary>
        /// The interval by which the document is exported from start to end time.
        /// </summary>
        public Time Step { get; set; }

        /// <summary>
        /// The token handed to each procedure exporter to cancel the export.
        /// </summary>
        protected CancellationToken? CancellationToken { get; private set; }

        /// <summary>
        /// A class that conveys information about the current state of execution via update
        /// events.
        /// </summary>
        protected BackgroundProgress Progress { get; private set; }

        /// <summary>
        /// This is the time at which export is currently being carried out.
        /// </summary>
        public s? CurrentTime { get; private set; }

        /// <summary>
        /// Exports files defining results of all <see cref="Procedure"/>s included by solution.
        /// </summary>
        public virtual string[] Export(Solution solution, out string log, CancellationToken? cancel = null,
            BackgroundProgress progress = null)
        {
            CancellationToken = cancel;
            Progress = progress;

            // Only a solved session has results to export.
            if (!solution.IsComplete)
                throw new Exception("The solution is incomplete. Please solve the session before attempting to export results.");

            var logger = new StringBuilder();
            var execInitial =
                Session.Current.ControlGroup.Executor;
            // The session's executor is detached from the control group while the export executor
            // drives it, then reattached in the finally block.
            execInitial.UpdateControlGroup(null);
            // A null Step steps by event; otherwise the constant-step executor advances by Step,
            // converted to seconds.
            var executor
                = Step == null
                ? new ControlGroupExecutor(Session.Current.ControlGroup)
                : (ControlGroupExecutor)
                new ConstantTimeStepControlGroupExecutor(Session.Current.ControlGroup, (s)Step);

            executor.StartTime = StartTime;
            executor.EndTime = EndTime;

            try
            {
                // The export executor is installed for the duration of the run; the finally block
                // always restores the session's own executor, even when a procedure exporter
                // throws or the token cancels.
                Session.Current.ControlGroup.Executor = executor;
                // Clears any state left over from an earlier export before the exporters are
                // initialized again.
                TerminateExport();
                InitializeExport(executor);
                StartExport(executor);
                FinalizeExport(executor);
            }
            finally
            {
                // Runs on both success and failure, so every exporter is terminated once more
                // after FinalizeExport or after an exception.
                TerminateExport();
                Session.Current.ControlGroup.Executor = execInitial;
                execInitial.UpdateControlGroup(Session.Current.ControlGroup);

                // The export executor is detached before disposal so it no longer refers to the
                // session's control group.
                executor.UpdateControlGroup(null);
                executor.Dispose();
                execInitial.ResetExecution();
            }

            logger.AppendLine("\n>>>COMPLETE");
            // Because COMPLETE is always appended, the log is never null here.
            log = logger.Length > 0 ? logger.ToString() : null;
            return null;
        }
        
        private void InitializeExport(ControlGroupExecutor executor)
        {
            double tStart;

            executor.ResetExecution();
            foreach (var procExp in ProcedureExporters.Values)
            {
                procExp.CancellationToken = CancellationToken;
                procExp.InitializeExport();
            }

            // Removing before adding keeps OnProgress subscribed only once when the same executor
            // is initialized more than once.
            executor.ExecutionProgressed -= OnProgress;

            // A missing start time counts as zero, so with durations of 10 s and 25 s and no
            // bounds the range is 0 to 25 s.
            tStart = executor.StartTime?.ToDouble() ?? 0;
            var endTime = executor.EndTime?.ToDouble();
            // Without an end time, the range ends at the longest procedure duration; with no
            // procedure exporters, Max throws on the empty sequence.
            s tEnd = endTime.HasValue ? (s)endTime.Value : ProcedureExporters.Keys.Max(p => p.Duration);
            _timeRange = new UnitizedInterval<s>((s)tStart, tEnd);

            executor.ExecutionProgressed += OnProgress;
        }

        private UnitizedInterval<s> _timeRange;

        private void OnProgress(object sender, EventArgs e)
        {
            var executor = (ControlGroupExecutor)sender;

            if (Progress != null)
                Progress.ReportProgress(
                    _timeRange.GetParameterAt(executor.ExecutionTime) - ((NormalizedProgress)Progress).Progress);
        }

        private void StartExport(ControlGroupExecutor executor)
        {
            foreach (var procExp in ProcedureExporters.Values)
                procExp.StartExport();

            // Each StepNext advances the executor and raises ExecutionProgressed; the loop ends
            // when it returns false at the end of the range.
            while (executor.StepNext())
                continue;
        }

        private void FinalizeExport(ControlGroupExecutor executor)
        {
            foreach (var procExp in ProcedureExporters.Values)
            {
                procExp.FinalizeExport();
                procExp.CancellationToken = CancellationToken;
            }

            executor.ExecutionProgressed -= OnProgress;
        }

        private void TerminateExport()
        {
            foreach (var procExp in ProcedureExporters.Values)
                procExp.TerminateExport();
        }
    }
}
