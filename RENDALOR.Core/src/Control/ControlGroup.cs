/*
 * Keeps a set of controllers together with a solver and an executor that are built around the
 * group. Add and Remove ignore null input and ignore controllers that are already present or not
 * present. A real change resets the solver's solution, passes the group to the executor again and
 * raises ControllersChanged with that controller. Dispose tears down the executor and solver
 * first, then disposes every controller still held.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RENDALOR.Control
{
    [DataContract]
    public partial class ControlGroup : IDisposable
    {
        /// <summary>
        /// Raised only after a controller is actually added or removed, with that one controller in
        /// the arguments.
        /// </summary>
        public event NotifyCollectionChangedEventHandler ControllersChanged;
        public readonly ControlGroupLock ControlLock = new ControlGroupLock();

        private          HashSet<Controller>             _controllers;

        /// <summary>
        /// Creates an empty group with its own solver and executor.
        /// </summary>
        public ControlGroup()
        {
            _controllers = new HashSet<Controller>();
            Solver = new ProcedureSolutionManager(this);
            Executor = new ControlGroupExecutor(this);
        }

        /// <summary>
        /// Json.NET uses this constructor. It chains to the parameterless one so the set, solver
        /// and executor exist before each controller goes through Add, which resets the solution as
        /// a live addition would. A null list leaves the group empty.
        /// </summary>
        [JsonConstructor]
        private ControlGroup(IEnumerable<Controller> controllers)
            : this()
        {
            if (controllers == null)
                return;

            foreach (var controller in controllers)
                Add(controller);
        }


        /// <summary>
        /// This should never be modified outside of the addition and removal methods
        /// </summary>
        [DataMember]
        public IReadOnlyCollection<Controller> Controllers
        {
            get => _controllers;
            // Setting null empties the current set in place. Any other value replaces the set with
            // a new one, so duplicate entries in the input collapse into one.
            private set
            {
                if (value == null)
                {
                    _controllers.Clear();
                    return;
                }

                _controllers = new HashSet<Controller>(value);
            }
        }

        public ProcedureSolutionManager Solver   { get; }
        public ControlGroupExecutor     Executor { get;         internal set; }


        public void Add(Controller controller)
        {
            if (controller == null)
                return;

            if(!_controllers.Add(controller))
                return;

            Solver.ResetSolution();
            Executor.UpdateControlGroup(this);

            if (controller.Executor is IProcedureExecutingSubsystem)
                Solver.ResetSolution();


            ControllersChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, controller));
        }

        public void Remove(Controller controller)
        {
            if (controller == null)
                return;
            
            if(!_controllers.Remove(controller))
                return;

            Solver.ResetSolution();
            Executor.UpdateControlGroup(this);

            if (controller.Executor is IProcedureExecutingSubsystem)
                Solver.ResetSolution();
            
            ControllersChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, controller));
        }

        /// <summary>
        /// Only controllers whose executor is a procedure-executing subsystem affect the solution,
        /// so enabled changes on any other controller are ignored.
        /// </summary>
        internal void ReportEnabledChange(Controller controller)
        {
            if (!(controller.Executor is IProcedureExecutingSubsystem))
                return;
            
            Solver.ResetSolution();
        }

        /// <summary>
        /// The null-conditional calls let this run even when the solver or executor is unset.
        /// </summary>
        public void CancelAll()
        {
            Solver?.CancelSolution();
            Executor?.StopExecution();
        }


        protected Boolean IsBeingDisposed;

        /// <summary>
        /// The flag makes repeated calls return at once, so the executor, solver and controllers
        /// are disposed at most once.
        /// </summary>
        public void Dispose()
        {
            if (IsBeingDisposed)
                return;

            IsBeingDisposed = true;
            
            Dispose(true);
        }

        protected virtual void Dispose(Boolean disposeManagedResources)
        {
            if (!disposeManagedResources)
                return;

            Executor.Dispose();
            Solver.Dispose();

            ControllersChanged = null;                                                          // Null this so collections being cleared here aren't posted to this event
            // The loop works on a copy because each controller is removed from the live set inside
            // it.
            foreach (var controller in _controllers.ToList())
            {
                _controllers.Remove(controller);
                controller.Dispose();
            }
        }
    }
}
