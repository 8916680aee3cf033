/*
 * Represents a wait step whose completion is governed by synchronization settings rather than a
 * fixed time. Sync forwards to the settings object, and IsSynchronous is derived from Sync, so
 * changing Sync raises notifications for both. SyncIndex, EndOfSynchronousSequence and
 * SolvedDuration are held here but not computed here, and Duration just reports the solved value.
 * Execute leaves the completion decision to Sync.CanExecute on every call. ResetExecution clears
 * the sync state along with the base state.
 */
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures.Executors;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    [DataContract]
    public class WaitSyncAction : Actions.KnownDurationAction<WaitSyncSettings>, ISynchronizableAction, IWaitAction
    {
        public override string TypeAlias => "Wait";

        [Newtonsoft.Json.JsonConstructor]
        public WaitSyncAction(SyncSettings sync, string alias = null) 
            : base(new WaitSyncSettings(sync), alias)
        {
        }

        private WaitSyncAction(WaitSyncAction clonee, bool keepIdentity = false) 
            : base(clonee, keepIdentity)
        {
            // The base copy constructor receives only the clonee and the identity flag, so these
            // two fields are copied here to carry them into the clone.
            this.syncIndex = clonee.SyncIndex;
            this.endOfSynchronousSequence = clonee.EndOfSynchronousSequence;
        }

        [DataMember]
        public SyncSettings Sync
        {
            get
            {
                return Settings?.Sync;
            }
            set
            {
                // Assigning a value equal to the current one returns early and raises no
                // notifications.
                if (Equals(Sync, value))
                {
                    return;
                }

                // The value is stored only when Settings exists, but the notifications below fire
                // either way.
                if (Settings != null)
                {
                    Settings.Sync = value;
                }

                OnPropertyChanged("IsSynchronous");
                OnPropertyChanged("Sync");
            }
        }

        private int syncIndex;
        public int SyncIndex
        {
            get
            {
                return syncIndex;
            }

            set
            {
                if (this.syncIndex == value)
                {
                    return;
                }

                syncIndex = value;
                OnPropertyChanged("SyncIndex");
            }
        }

        private bool endOfSynchronousSequence;
        public bool EndOfSynchronousSequence
        {
            get
            {
                return endOfSynchronousSequence;
            }

            set
            {
                if (this.endOfSynchronousSequence == value)
                {
                    return;
                }

                this.endOfSynchronousSequence = value;
                OnPropertyChanged("EndOfSynchronousSequence");
            }
        }

        public bool IsSynchronous
        {
            get
            {
                // A missing Sync yields false, so the step counts as synchronous only when its
                // sync settings exist and report themselves valid.
                return Sync?.IsValid ?? false;
            }
        }

        public override Units.Time.s Duration
        {
            get
            {
                return SolvedDuration;
            }
        }

        private Units.Time.s solvedDuration;
        internal Units.Time.s SolvedDuration
        {
            get
            {
                return solvedDuration;
            }
            set
            {
                if (solvedDuration == value)
                {
                    return;
                }

                solvedDuration = value;
                // Duration is raised as well because its getter returns this value.
                OnPropertyChanged("Duration");
                OnPropertyChanged("SolvedDuration");
            }
        }

        public override string GetDescription()
        {
            return $"Wait for {Settings}";
        }


        public override Action Clone()
        {
            return new WaitSyncAction(this);
        }

        public override bool Execute(ProcedureExecutorBase executor)
        {
            // An unreached step interrupts the executor. The completion check below still runs in
            // both branches.
            if (!executor.IsCurrent(this) && !System.Linq.Enumerable.Contains(executor.Procedure.OutVertices(executor.CurrentAction), this))
            {
                executor.Interrupt(this);
            }
            else
            {
                this.IsExecuting = true;
            }

            IsExecutionComplete = Sync.CanExecute(executor);

            return IsExecutionComplete;
        }

        public override void ResetExecution()
        {
            base.ResetExecution();
            // Sync may be null here, so its reset is skipped in that case.
            Sync?.ResetExecution();
        }
    }
}
