/*
 * Runs a PLC's logic graphs once per clock tick. StartExecution resets, hooks OnTick to the PLC
 * clock and starts it. Each tick copies electric signals from boards connected to the PLC into one
 * alias-keyed dictionary, then executes every logic graph against it. A flag makes overlapping
 * ticks do nothing. StopExecution unhooks and stops the clock and, unless silent, raises completed
 * and stopped notifications.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using RENDALOR.Alerts;
using RENDALOR.Communications;
using RENDALOR.Communications.Logic;
using RENDALOR.Events;
using RENDALOR.Objects;
using RENDALOR.Runtime;

namespace RENDALOR.Control.Subsystems.Execution
{
    public class PLCExecutor : ExecutionManagerBase, ICloneable<IControllerSubsystem>, IExecutingSubsystem
    {
        private ProgrammableLogicController _plc;
        private readonly List<LogicGraph> _logicGraphs = new List<LogicGraph>();
        private bool _isExecutionComplete;
        private ConcurrentDictionary<string, ElectricSignal> _signalVariables = new ConcurrentDictionary<string, ElectricSignal>();
        private bool _isRunningInternalLoop;

        public PLCExecutor(IEnumerable<LogicGraph> logicGraphs = null)
        {
            if (!(logicGraphs is null))
                foreach (var g in logicGraphs)
                    _logicGraphs.Add(g);
        }

        /// <summary>
        /// The copy gets the same logic graph objects in its own list; this constructor sets no
        /// controller and no signal values.
        /// </summary>
        protected PLCExecutor(PLCExecutor clonee)
            : this(clonee.LogicGraphs)
        {
            
        }

        public override IController Controller
        {
            get => base.Controller;
            set
            {
                
                // Null or a PLC is accepted after stopping execution on the old controller, which
                // unhooks OnTick from the old clock; any other controller throws before anything
                // changes.
                switch (value)
                {
                    case null:
                    case ProgrammableLogicController _:
                        StopExecution();

                        base.Controller = value;

                        _plc = value as ProgrammableLogicController;

                        break;
                    default:
                        throw new ArgumentInvalidAlert("PLC Executor can only be assigned to a PLC.", nameof(Controller));
                }
            }
        }

        public ProgrammableLogicController PLC => _plc;

        public IReadOnlyList<LogicGraph> LogicGraphs => _logicGraphs;

        public override bool IsExecuting => PLC.Clock.IsRunning;

        public override bool IsExecutionComplete => _isExecutionComplete;

        public IControllerSubsystem Clone()
        {
            return new PLCExecutor(this);
        }

        public void AddLogicGraph(LogicGraph logicGraph)
        {
            _logicGraphs.Add(logicGraph);
        }

        public override void ResetExecution()
        {
            _isExecutionComplete = false;

            if (!IsSilent)
            {
                NotifyReset();

                PrepareCompletedTask();

                PrepareStoppedTask();
            }
        }

        public override void StartExecution()
        {
            if (IsExecuting)
                return;

            ResetExecution();

            // Removing before adding keeps a restart after StopExecution from subscribing OnTick
            // twice.
            PLC.Clock.Triggered -= OnTick;
            PLC.Clock.Triggered += OnTick;

            PLC.Clock.Start();
        }

        public override void StopExecution()
        {
            if (Controller is Controller logicController && !(logicController.Clock is null))
            {
                logicController.Clock.Triggered -= OnTick;

                logicController.Clock.Stop();
            }

            if (!IsSilent)
            {
                NotifyCompleted();
                NotifyStopped();
            }
        }

        /// <summary>
        /// Returns false without work while a loop is still running; true means a loop ran.
        /// </summary>
        private bool OnTick(object sender, Arguments args)
        {
            if (_isRunningInternalLoop)
                return false;

            RunSingleRoutineLoop();

            return true;
        }

        private void RunSingleRoutineLoop()
        {
            try
            {
                // The flag is set inside try so the finally clears it even when a graph throws,
                // letting later ticks run.
                _isRunningInternalLoop = true;

                CheckBoardInputs();

                _logicGraphs.ForEach(graph => graph.Execute(_signalVariables));
            }
            finally
            {
                _isRunningInternalLoop = false;
            }
        }

        private void CheckBoardInputs()
        {
            // A fresh BoardState per board reads the current socket states of that board's
            // external connections.
            foreach (var board in Session.Current.CommunicationGraph.GetAllBoards(PLC))
            {
                var boardState = new BoardState(board);

                var socketStates = boardState.ChildStates;

                for (int i = 0; i < socketStates.Length; i++)
                {
                    var state = socketStates[i];

                    if (!(state is ElectricSignalState s))
                        continue;

                    var source = ((IState<ISocket>)state).Source;

                    // Skips the entry whose socket is the board itself.
                    if (source == board)
                        continue;

                    // A later socket with the same alias overwrites an earlier one, and no entry
                    // is ever removed, so values persist across ticks.
                    _signalVariables[((IIdentifiable)source).Identity.Alias] = s.Source;
                }
            }
        }

        /// <summary>
        /// In this class only a non-silent StopExecution calls this, so a silent stop leaves
        /// IsExecutionComplete false.
        /// </summary>
        protected override void NotifyCompleted(EventArgs args = null)
        {
            base.NotifyCompleted(args);

            _isExecutionComplete = true;
        }

        /// <summary>
        /// Leaves the clock alone when no PLC or clock is assigned.
        /// </summary>
        protected override void Dispose(bool disposeManagedResources)
        {
            // Unhooks OnTick from the clock; the clock itself is not stopped here.
            if (!(PLC?.Clock is null))
                PLC.Clock.Triggered -= OnTick;

            base.Dispose(disposeManagedResources);
        }
    }
}
