/*
 * Holds a synchronization point for a set of procedures, and lets each procedure's executor ask
 * whether it may go past that point. SetAffectedProcedures fixes the set and clears the waiting
 * state. CanExecute then adds each asking procedure to a waiting set, records the visit time once
 * every affected procedure is waiting, and latches a shared run flag. ResetExecution clears that
 * state so the point can be passed again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Helpers;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Executors;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units.Time;

namespace RENDALOR.Motion.Settings
{
    [DataContract]
    public class SyncSettings : SettingsBase, IEquatable<SyncSettings>
    {
        #region instance fields

        private bool _isValid;
        private HashSet<Procedure> _affectedProcedures;
        private HashSet<Procedure> _waitingProcedures;
        private bool _canRun;
        /// <summary>
        /// double.MaxValue means "not yet synchronized", so the time test in CanExecute fails until
        /// every affected procedure is waiting.
        /// </summary>
        private Seconds _timeSynchronized = (Seconds)double.MaxValue;

        #endregion

        #region static members

        // Function attributes.
        [Function("{A796A8AD-072C-40B5-80E0-3B2E4CA0741A}", "Sync Settings", "Sync", "", 0, "", false, null)]
        [FunctionSuite("{AFE21B2B-DBEF-44B9-B3D8-273161C165DA}", "Sync Settings", "Sync", "Creates a set of synchronization settings.", 1, "Sync Settings")]
        [FunctionSubcategory("3ae71d0f-8745-41c5-b77e-2b7753cce124")]
        [FunctionCategory("2c1ace9f-a7b3-4e68-8345-72af3bb9df29")]
        public static void Create([Default(null)] string alias, out SyncSettings settings)
        {
            settings = new SyncSettings(alias);
        }

        #endregion

        #region constructors

        public SyncSettings(string alias) : base(new Identifier(alias))
        {
            _isValid = true;
        }

        /// <summary>
        /// The clone copies none of the procedure or waiting state, so CanExecute on it returns
        /// true until SetAffectedProcedures is called.
        /// </summary>
        protected SyncSettings(SyncSettings clonee) : base(clonee, false)
        {
            _isValid = true;
        }

        #endregion



        #region public members

        /// <inheritdoc />
        public override bool IsValid { get { return _isValid; } }

        /// <inheritdoc />
        public override SettingsBase Clone()
        {
            return new SyncSettings(this);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return StringHelpers.ToStringFromAlias(this, "Synchronization Settings", true);
        }

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            return this.Equals(other as SyncSettings);
        }

        /// <inheritdoc />
        public bool Equals(SyncSettings other)
        {
            return base.Equals(other);
        }

        /// <summary>
        /// Null before SetAffectedProcedures is called, or after it is called with null.
        /// </summary>
        public IReadOnlyCollection<Procedure> SynchronizedProcedures { get { return _affectedProcedures; } }

        public void SetAffectedProcedures(IEnumerable<Procedure> procedures)
        {
            // Passing null turns synchronization off, and duplicate procedures collapse into one
            // entry. ResetExecution must follow because CanExecute adds to the waiting set it
            // creates.
            _affectedProcedures = procedures != null ? CollectionHelpers.ToHashSet(procedures) : null;
            ResetExecution();
        }

        public bool CanExecute(ProcedureExecutorBase executor)
        {
            // One flag serves every procedure: once any call sets it, all later calls return true
            // until ResetExecution.
            if (!_canRun)
            {
                if (_affectedProcedures == null)
                    return true;

                var waitForHappened = false;
                if (executor.Procedure.HasExplicitExecution)
                {
                    // The procedure's wait ends when its current action does. For example, an
                    // action starting at 2 s with a known 3 s duration ends at 5 s; an action
                    // without a known duration ends at its start.
                    var waitUntilTime =
                        executor.CurrentAction.StartTime +
                        (executor.CurrentAction is IKnownDurationAction ? (executor.CurrentAction as IKnownDurationAction).Duration : (Seconds)0.0);

                    waitForHappened = executor.CurrentVisitTime.GreaterThan(waitUntilTime) ||
                        (executor.SteppingToAction != null &&
                         executor.SteppingToAction.StartTime.GreaterThanOrEqual(waitUntilTime) &&
                         waitUntilTime.LessThanOrEqual(executor.SteppingToAction.StartTime));
                }

                if (waitForHappened)
                {
                    // A procedure whose action is over is released straight away, and counts
                    // toward the full set.
                    _waitingProcedures.Add(executor.Procedure);
                    if (_affectedProcedures.Count == _waitingProcedures.Count)
                        _timeSynchronized = executor.CurrentVisitTime;
                    _canRun = true;
                    return _canRun;
                }

                if (_affectedProcedures.Count == _waitingProcedures.Count)
                {
                    // Every procedure is waiting, so this releases once the visit time has reached
                    // the synchronized time, with 1 ms of tolerance. For example, a sync at 5.0 s
                    // passes a visit at 4.9995 s, because 5.0 < 5.0005.
                    _canRun = _timeSynchronized < executor.CurrentVisitTime + (Seconds)1e-3;
                    return _canRun;
                }

                if (executor.Procedure == null)
                    throw new NullReferenceException("Procedure in a visitor is null. That should never be the case.");

                // The last procedure to arrive sets the synchronized time but is still held back;
                // a later call releases it.
                _waitingProcedures.Add(executor.Procedure);
                if (_affectedProcedures.Count == _waitingProcedures.Count)
                    _timeSynchronized = executor.CurrentVisitTime;

                return false;
            }

            return true;
        }
       #endregion

        #region internal

        internal void ResetExecution()
        {
            _waitingProcedures = new HashSet<Procedure>();
            _timeSynchronized = (Seconds)double.MaxValue;
            _canRun = false;
        }

        #endregion


    }
}
