/*
 * Abstract base for configurator view models. Initialize stores the object being configured and
 * marks the view model initialized when that object is non-null, and by default it also clears
 * WasValidated. ValidateConfiguration, reached directly or through ValidateConfigurationCommand,
 * sets WasValidated and then raises ConfigurationValidated. Every setter returns early on an equal
 * value, so PropertyChanged fires only on a real change.
 */
using System;
using Prism.Commands;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
    using RENDALOR.UI.ViewModels;

    [DataContract]
    public abstract class VM_ConfiguratorBase : VM_Base
    {
        #region Public events
        /// <summary>
        /// Raised only by ValidateConfiguration, after WasValidated is already true, with this as
        /// sender and null event args.
        /// </summary>
        public event EventHandler ConfigurationValidated;
        #endregion

        #region Private fields
        private bool canBeInitialized = true;
        private bool isInitialized;
        private object configured;
        private bool wasValidated;
        private bool showFooter = true;
        private DelegateCommand validateConfiguration;
        #endregion

        #region Constructor
        
        #region Default
        protected VM_ConfiguratorBase()
        {
            // The command wraps only an execute action, so it is always enabled unless a derived
            // class swaps it through the protected setter.
            validateConfiguration = new DelegateCommand(ValidateConfiguration);
        }
        #endregion

        #endregion

        #region Public properties

        [Browsable(false)]
        public abstract bool IsComplete { get; }

        [Browsable(false)]
        public virtual bool CanBeInitialized
        {
            get => canBeInitialized;
            protected set
            {
                if(canBeInitialized == value) return;
                canBeInitialized = value;
                OnPropertyChanged();
            }
        }

        [Browsable(false)]
        public virtual bool IsInitialized
        {
            get => isInitialized;
            protected set
            {
                if(isInitialized == value) return;
                isInitialized = value;
                OnPropertyChanged();
            }
        }

        [Browsable(false)]
        protected internal virtual object Configured
        {
            get => configured;
            protected set
            {
                // object.Equals compares boxed values by value and handles null on either side.
                if (Equals(configured, value)) return;
                configured = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The only member of this class marked DataMember, so of its state only the validated flag
        /// takes part in data-contract serialization.
        /// </summary>
        [Browsable(false), DataMember(Order = 666)]
        public bool WasValidated
        {
            get => wasValidated;
            protected set
            {
                if (wasValidated == value) return;
                wasValidated = value;
                OnPropertyChanged();
            }
        }

        [Browsable(false)]
        public virtual bool ShowFooter
        {
            get => showFooter;
            set
            {
                if(showFooter == value) return;
                showFooter = value;
                OnPropertyChanged();
            }
        }

        [Browsable(false)]
        public DelegateCommand ValidateConfigurationCommand
        {
            get => validateConfiguration;
            protected set
            {
                if (Equals(validateConfiguration, value)) return;
                validateConfiguration = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Returns false when configured is null. Passing invalidate as false keeps an earlier
        /// WasValidated of true across re-initialization.
        /// </summary>
        public virtual bool Initialize(object configured, bool invalidate = true)
        {
            Configured = configured;
            // Reads the property rather than the argument, so an override of Configured decides
            // the result.
            IsInitialized = Configured != null;
            if (invalidate)
                WasValidated = false;

            return IsInitialized;
        }

        public virtual void ValidateConfiguration()
        {
            WasValidated = true;
            ConfigurationValidated?.Invoke(this, null);
        }
        #endregion
    }
}
