/*
 * Manages a controller's procedures on top of a multi-procedure executor base and subscribes to
 * the robot controller's clock so each tick reaches `OnTick`. Assigning `Controller` also sets
 * `RobotController`, which moves the clock subscription, or drops it when the controller is not a
 * `RobotController`. `Add` replaces any procedure with an equal identity, `Remove` disposes the
 * matching procedure's executor, and `Clear` stops execution and then removes everything under the
 * session's control write lock. Disposal unhooks the clock before clearing, and after every step
 * round the robot controller is notified of a state change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Procedures;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Linguistics.Export;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Runtime;
using RENDALOR.Timing;

using static System.Linq.Enumerable;

namespace RENDALOR.Procedures
{
    /// <summary>
    /// The class <see cref="ProcedureManager"/> defines the management of <see cref="Procedure"/> instances.
    /// </summary>
    [DataContract]
    public class ProcedureManager : MultiProcedureExecutorBase, ICloneable<IControllerSubsystem>, IProcedureExecutingSubsystem
    {
        private RobotController _robotController;

        /// <summary>
        /// Newtonsoft.Json uses this constructor when deserializing; no controller is set here, so
        /// there is no clock subscription until `Controller` is assigned.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        private ProcedureManager(IEnumerable<Procedure> procedures) : base (procedures) { }

        public ProcedureManager(Controller controller)
        {
            Controller = controller;
        }

        /// <summary>
        /// Only the clonee's procedures are passed on; the controller is not copied, so the clone
        /// is not subscribed to any clock until one is assigned.
        /// </summary>
        protected ProcedureManager(ProcedureManager clonee) : base (clonee.Procedures)
        {
        }

        #region Properties

        [DataMember]
        public override IController Controller
        {
            get => base.Controller;
            set
            {
                base.Controller = value;
                // `as` yields null for any other controller type, which removes the previous clock
                // subscription.
                RobotController = value as RobotController;
            }
        }
        
        public RobotController RobotController
        {
            get => _robotController;
            private set
            {
                // The handler is removed from the old clock before the swap, so replacing the
                // controller never leaves two subscriptions.
                if(_robotController?.Clock != null) _robotController.Clock.Triggered -= OnTick;
                _robotController = value;
                if(_robotController != null) _robotController.Clock.Triggered += OnTick;
            }
        }

        #endregion

        #region Procedure methods

        /// <summary>
        /// Add a procedure to the procedure manager.
        /// </summary>
        /// <param name="procedure">An Procedure instance.</param>
        /// <param name="assignee">The assignee.</param>
        protected internal void Add(Procedure procedure, IControllableObject assignee)
        {
            if (procedure == null)
                return;

            // Procedures are matched by identity, so adding one with an existing identity replaces
            // it, and the executor of a replaced other instance is disposed.
            Procedure conflictingProcedure = Procedures.FirstOrDefault(p => p.Identity.Equals(procedure.Identity));
            // Re-adding the same instance only takes it out of the list, without disposing its
            // executor; a different instance with the same identity goes through `Remove`, which
            // disposes its executor. With no match, `Remove` returns at once.
            if (procedure == conflictingProcedure)
                Procedures.Remove(conflictingProcedure);
            else
                Remove(conflictingProcedure);
            // Actor assignment and the simulation graph rebuild are skipped only when the same
            // instance comes back with the same actor.
            if (procedure != conflictingProcedure || procedure.Actor != assignee)
            {
                if (assignee != null)
                {
                    procedure.AssignActor(assignee, true, true);
                    procedure.ChangedItems.Clear();
                    procedure.SimulationGraph?.AssignActor(assignee, true, false);
                }
                // The replaced procedure, or null when nothing was replaced, is passed to the
                // simulation graph update.
                procedure.UpdateSimulationGraph(false, conflictingProcedure);
            }

            // Appending after the removal moves a re-added procedure to the end of the list.
            Procedures.Add(procedure);
        }

        /// <summary>
        /// Remove a procedure from the procedure manager.
        /// </summary>
        /// <param name="procedure">An Procedure instance.</param>
        protected internal void Remove(Procedure procedure)
        {
            if (procedure == null)
                return;

            if (!(Procedures?.Count > 0))
                return;

            // The match is by identity rather than by reference, so a different instance with an
            // equal identity removes the stored one.
            var proc = Procedures.FirstOrDefault(p => procedure.Identity.Equals(p.Identity));
            if (proc != null)
            {
                // The executor is disposed before the procedure leaves the collection.
                proc.Executor.Dispose();
                Procedures.Remove(proc);
            }
        }

        protected internal void Clear()
        {
            StopExecution();
            // If the write lock is not obtained within the configured timeout, the method throws
            // and no procedure is removed.
            if (!Session.Current.ControlGroup.ControlLock.Lock.TryEnterWriteLock(Session.Current.ControlGroup.ControlLock.LockRequestTimeOut))
            {
                throw new MemberAccessException("Procedure deletion failed.");
            }

            try
            {
                // `ToList` takes a snapshot because `Remove` modifies `Procedures` during the
                // loop.
                foreach (Procedure procedure in Procedures.ToList())
                {
                    Remove(procedure);
                }
            }
            finally
            {
                // The lock is released even when a removal throws.
                Session.Current.ControlGroup.ControlLock.Lock.ExitWriteLock();
            }
        }
        #endregion

        #region ICloneable<IControllerSubsystem>

        public IControllerSubsystem Clone() => new ProcedureManager(this);

        #endregion

        protected override void Dispose(bool disposeManagedResources)
        {
            if (disposeManagedResources)
            {
                StopExecution();
                // Unsubscribes through the field rather than the property setter, then clears the
                // field so the clock handler cannot be added again.
                if (_robotController?.Clock != null)
                {
                    _robotController.Clock.Triggered -= OnTick;
                }
                _robotController = null;
                Clear();
            }

            base.Dispose(disposeManagedResources);
        }

        /// <summary>
        /// The executor base ticks on the robot controller's clock.
        /// </summary>
        internal override Clock Clock => RobotController.Clock;

        protected override void OnAllProceduresStepped()
        {
            // Non-robot controllers get no notification; the base handling runs in either case.
            RobotController?.NotifyStateChanged();
            base.OnAllProceduresStepped();
        }
    }
}
