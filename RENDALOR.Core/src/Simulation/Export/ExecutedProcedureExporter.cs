/*
 * Turns a procedure's execution into text by handling its executor's Progressed event and
 * appending formatter output to a StringBuilder. The lifecycle runs InitializeExport (clear state,
 * subscribe), StartExport (announce the first leaf action), the executor's own updates,
 * FinalizeExport (write the buffer to Destination) and TerminateExport (unsubscribe). Each update
 * sets the current action, sequence and sample, and each value that actually changes runs the
 * formatters flagged for that kind of change, in list order. ScaleMeasurement converts
 * measurements into the selected units for formatters to print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Text;
using RENDALOR.Units;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Executors;
using RENDALOR.Motion;
using RENDALOR.Motion.Discretization;

namespace RENDALOR.Simulation.Export
{
    public abstract class ExecutedProcedureExporter
    {


        #region Formatters
        public List<DataFormatter> DataFormatters { get; } = new List<DataFormatter>();
        #endregion

        #region Units
        public enum AngularUnit
        {
            rad,
            deg,
        }
        /// <summary>
        /// Defaults to degrees; ScaleMeasurement reads it for angles, angular speeds and angular
        /// accelerations.
        /// </summary>
        public AngularUnit Angle { get; set; } = AngularUnit.deg;
        #endregion

        #region Steering
        // Used for tracking state
        private RENDALOR.Motion.Planning.Sequence _currentSequence;
        private IAction _currentAction;
        private Sample _currentSample;
        #endregion

        #region Constructors
        public ExecutedProcedureExporter(Procedure procedure)
        {
            Procedure = procedure;
        }
        #endregion

        #region Properties
        public Procedure Procedure { get; }
        public string Destination { get; set; }
        /// <summary>
        /// When set, it is checked at the start of each progress update, and cancellation throws
        /// out of the executor's event raise.
        /// </summary>
        protected internal CancellationToken? CancellationToken { get; internal set; }

        public RENDALOR.Motion.Planning.Sequence CurrentSequence
        {
            get { return _currentSequence; }
            private set
            {
                // object.Equals tolerates null on either side, so only a real change, including to
                // or from null, produces formatter output.
                if (!Equals(_currentSequence, value))
                {
                    _currentSequence = value;
                    OnSequenceChanged();
                }
            }
        }
        public IAction CurrentAction
        {
            get { return _currentAction; }
            private set
            {
                if (!Equals(_currentAction, value))
                {
                    _currentAction = value;
                    OnActionChanged();
                }
            }
        }
        public Sample CurrentSample
        {
            get { return _currentSample; }
            private set
            {
                if (!Equals(_currentSample, value))
                {
                    _currentSample = value;
                    OnSampleChanged();
                }
            }
        }

        public StringBuilder RenderedProcedure { get; set; }
        #endregion


        #region Methods
        /// <summary>
        /// Writes the backing fields directly so clearing produces no output, and the first update
        /// afterwards counts as a change for every tracked value.
        /// </summary>
        protected void Reset()
        {
            _currentSequence = null;
            _currentAction = null;
            _currentSample = null;
            RenderedProcedure = new StringBuilder();
        }
        #region Event Processing
        protected void Subscribe()
        {
            // Removing first keeps the handler attached at most once, however often Subscribe
            // runs.
            Procedure.Executor.Progressed -= OnExecutionProgressed;
            Procedure.Executor.Progressed += OnExecutionProgressed;
        }
        #endregion
        #region Export Lifecycle
        protected internal virtual void InitializeExport()
        {
            Reset();
            Subscribe();
        }
        protected internal virtual void StartExport()
        {
            // Descends through nested ActionSets, taking the first out-vertex in the simulation
            // graph each time, to reach a leaf action; an ActionSet with no children leaves null
            // and nothing is announced.
            var tempAct = Procedure.Executor.CurrentAction;

            while (tempAct is ActionSet)
            {
                var children = Procedure.SimulationGraph.OutVertices(tempAct as ActionSet);

                tempAct = children.FirstOrDefault();
            }

            if (tempAct != null)
            {
                // Raising a Start update through the executor routes the leaf through
                // OnExecutionProgressed, so its action, sequence and sample render first.
                Procedure.Executor.NotifyProgressed(new ProcedureExecutionUpdateEventArgs(
                    ExecutionUpdateContext.Start,
                    new List<IAction>() { tempAct }
                    ));
            }
        }
        protected internal virtual void FinalizeExport()
        {
            try
            {
                File.WriteAllText(Destination, RenderedProcedure.ToString());
            }
            catch (Exception ex)
            {
                // Any write failure is rethrown as a plain Exception whose message carries the
                // path and the original exception's text, not an inner exception.
                throw new Exception($"Exported procedure file could not be saved to the desired path: {Destination}\n" + ex);
            }
        }
        protected internal virtual void TerminateExport()
        {
            Procedure.Executor.Progressed -= OnExecutionProgressed;
        }
        #endregion
        #region Sample Processing
        protected virtual void OnExecutionProgressed(object sender, EventArgs e)
        {
            CancellationToken?.ThrowIfCancellationRequested();

            var executor = (ProcedureExecutorBase)sender;
            var args = (ProcedureExecutionUpdateEventArgs)e;

            // With several updated actions the last one remains current, but each intermediate
            // change still renders; the action is set before its sequence, so action-change output
            // precedes sequence-change output.
            foreach (var action in args.UpdatedActions)
            {
                CurrentAction = action;
                CurrentSequence = GetActionSequence(action);
            }

            // Read after the actions, so sample-change formatters already see the updated action
            // and sequence.
            CurrentSample = executor.CurrentMotionSample;
        }

        protected RENDALOR.Motion.Planning.Sequence GetActionSequence(IAction action)
        {
            // First throws InvalidOperationException when no sequence contains the action; with
            // several matches the earliest is used.
            return Procedure.SimulationGraph.Sequences
                .First(s => s.Actions.Contains(action));
        }
        #endregion
        #region Data Output
        public enum Context
        {
            None,
            SequenceChange,
            ActionChange,
            SampleChange
        }
        private void OnSequenceChanged()
        {
            foreach (var df in DataFormatters.Where(df => df.RunOnSequenceChange))
            {
                Append(df, Context.SequenceChange);
            }
        }
        private void OnActionChanged()
        {
            foreach (var df in DataFormatters.Where(df => df.RunOnActionChange))
            {
                Append(df, Context.ActionChange);
            }
        }
        private void OnSampleChanged()
        {
            foreach (var df in DataFormatters.Where(df => df.RunOnSampleChange))
            {
                Append(df, Context.SampleChange);
            }
        }
        public virtual void Append(DataFormatter data, Context context)
        {
            // Render receives this exporter so the formatter can read the current values, units
            // and ScaleMeasurement; the base version ignores context.
            RenderedProcedure.Append(data.Prefix + data.Render(this) + data.Suffix);
        }
        public virtual string Concatenate(List<string> text)
        {
            return string.Concat(text);
        }
        public enum LinearUnit
        {
            mm,
            m,
            inch
        }
        public LinearUnit Length { get; set; }
        public int AngleDecimals { get; set; } = 3;
        public int LengthDecimals { get; set; } = 3;
        public int AbsoluteDecimals { get; set; } = 8;
        public double ScaleMeasurement(IMeasurement value)
        {
            var scaleUnit = Length;
            var scale = 1.0;
            var decimals = 3;

            // Each branch picks a scale and decimal count by measurement kind; an unmatched kind
            // keeps scale 1 and three decimals.
            if (value is RENDALOR.Units.Angle.Angle)
            {
                // With degrees selected, 1.5 rad becomes 1.5 × 57.2958 = 85.9437, rounded to
                // 85.944; with rad the value passes through unscaled.
                if (Angle == AngularUnit.deg) scale = 57.2958;
                decimals = AngleDecimals;
            }
            else if (value is RENDALOR.Units.Speed.AngularSpeed)
            {
                if (Angle == AngularUnit.deg) scale = 57.2958;
                decimals = AngleDecimals;
            }
            else if (value is RENDALOR.Units.Acceleration.AngularAcceleration)
            {
                if (Angle == AngularUnit.deg) scale = 57.2958;
                decimals = AngleDecimals;
            }
            else if (value is RENDALOR.Units.Length.Length)
            {
                // Length has no initializer, so it starts at mm: 0.25 becomes 250; inch multiplies
                // by 39.3701 and m keeps scale 1.
                if (scaleUnit == LinearUnit.mm) scale = 1000;
                else if (scaleUnit == LinearUnit.inch) scale = 39.3701;
                decimals = LengthDecimals;
            }
            else if (value is RENDALOR.Units.Speed.LinearSpeed)
            {
                if (scaleUnit == LinearUnit.mm) scale = 1000;
                else if (scaleUnit == LinearUnit.inch) scale = 39.3701;
                decimals = LengthDecimals;
            }
            else if (value is RENDALOR.Units.Acceleration.LinearAcceleration)
            {
                if (scaleUnit == LinearUnit.mm) scale = 1000;
                else if (scaleUnit == LinearUnit.inch) scale = 39.3701;
                decimals = LengthDecimals;
            }
            else if (value is RENDALOR.Units.Absolute.Absolute)
            {
                // Absolute values are never scaled, only rounded to AbsoluteDecimals, eight by
                // default.
                decimals = AbsoluteDecimals;
            }

            // Math.Round rounds exact midpoints to even, and a decimals setting outside 0 to 15
            // makes it throw ArgumentOutOfRangeException.
            return Math.Round(value.ToDouble() * scale, decimals);
        }
        #endregion
        #endregion
    }
}
