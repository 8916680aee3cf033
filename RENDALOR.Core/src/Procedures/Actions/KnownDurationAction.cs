/*
 * Serves as a base for blocking actions whose running time is known in advance. Subclasses supply
 * Duration, and each constructor builds an ActionExecutionProgress from Identity, Duration's value
 * and 0. ExecutionProgress notifies listeners only when a different object is assigned.
 * InitializeExecution resets that object after the base setup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Units.Time;
using Newtonsoft.Json;


namespace RENDALOR.Procedures.Actions
{
    [DataContract]
    public abstract class KnownDurationAction<TSettings> : BlockingAction<TSettings>, IKnownDurationAction
        where TSettings : SettingsBase
    {
        /// <summary>
        /// Backing field that is written only through the ExecutionProgress setter.
        /// </summary>
        private ActionExecutionProgress executionProgress;

        public abstract s Duration { get; }
        public Dictionary<TriggerAction, double> Events { get; } = new Dictionary<TriggerAction, double>();

        [JsonConstructor]
        protected KnownDurationAction(TSettings settings, string alias = null)
            : base(settings, alias)
        {
            InitializeProgress();
        }

        protected KnownDurationAction(KnownDurationAction<TSettings> clonee, bool keepIdentity = false) :
            base(clonee, keepIdentity)
        {
            InitializeProgress();
        }

        protected KnownDurationAction(Procedure procedure, Action parent, TSettings settings, string alias = null)
            : base(procedure, parent, settings, alias)
        {
            InitializeProgress();
        }

        /// <summary>
        /// All three constructors call this, and subclasses can override it to build progress
        /// differently.
        /// </summary>
        protected virtual void InitializeProgress()
        {
            // store progress information
            ExecutionProgress = new ActionExecutionProgress(Identity, Duration.Value, 0);
        }

        public ActionExecutionProgress ExecutionProgress
        { 
            get { return executionProgress; }
            private set
            {
                // object.Equals skips the notification when the same or an equal object is
                // assigned, and also when null replaces null.
                if (!object.Equals(executionProgress, value))
                {
                    executionProgress = value;
                    OnPropertyChanged(nameof(ExecutionProgress));
                }
            }
        }

        public override void InitializeExecution()
        {
            base.InitializeExecution();
            // Reset works on the existing progress object instead of assigning a new one, so no
            // change notification is raised here.
            ExecutionProgress.Reset();
        }
    }
}
