/*
 * Configures a controller subsystem from a chosen implementation type and a list of capability
 * types. Initialize stores the capability list. Once the derived class reports the configuration
 * complete, ValidateConfiguration gets a subsystem from CreateSubsystemInstance and registers it
 * with the controller's subsystem manager under those capabilities. Controller, ImplementationType
 * and the capability list must be set before validation runs.
 */
using RENDALOR.Control;
using RENDALOR.Control.Subsystems;
using RENDALOR.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers
{
    [DataContract]
    public abstract class VM_ControllerSubsystemConfigurator : VM_ConfiguratorBase
    {
        protected internal IController Controller
        {
            get => _Controller;
            set
            {
                if (!Equals(_Controller, value))
                {
                    _Controller = value;
                    OnPropertyChanged();
                }
            }
        } private IController _Controller;

        [DataMember]
        protected internal List<Type> CapabilityTypes
        {
            get => _CapabilityTypes;
            set
            {
                if (_CapabilityTypes != value)
                {
                    _CapabilityTypes = value;
                    OnPropertyChanged();
                }
            }
        } private List<Type> _CapabilityTypes;

        [Browsable(false)]
        public IControllerSubsystem Subsystem
        {
            get => _Subsystem;
            private set
            {
                if (!Equals(_Subsystem, value))
                {
                    _Subsystem = value;
                    OnPropertyChanged();
                }
            }
        } private IControllerSubsystem _Subsystem;

        [Browsable(false)]
        public Type ImplementationType
        {
            get => _ImplementationType; 
            set
            {
                if (_ImplementationType != value)
                {
                    _ImplementationType = value;
                    OnPropertyChanged();
                }
            }
        }
        private Type _ImplementationType;

        /// <summary>
        /// Accepts only a List&lt;Type&gt;; any other object, including null, leaves state
        /// untouched and returns false.
        /// </summary>
        public override bool Initialize(object configured, bool invalidate = true)
        {
            var config = configured as List<Type>;
            if (config is null)
                return false;
            CapabilityTypes = config;
            IsInitialized = true;
            // With invalidate false, the earlier WasValidated value is kept; otherwise the new
            // capability list forces validation to run again.
            if (invalidate)
                WasValidated = false;
            return IsInitialized;
        }

        public override void ValidateConfiguration()
        {
            if (!IsComplete)
                return;
            Subsystem = CreateSubsystemInstance();
            if (Subsystem is null)
                return;
            // Base validation runs only after a subsystem was obtained, so a null result leaves
            // the configuration unvalidated.
            Controller.SubsystemManager.Add(Subsystem, true, CapabilityTypes.ToArray());
            base.ValidateConfiguration();
        }

        public virtual IControllerSubsystem CreateSubsystemInstance()
        {
            try
            {
                // An existing subsystem whose type is ImplementationType or derives from it is
                // reused. A new instance is built only when none matches, or when the controller
                // or its manager is absent.
                return
                    Controller?.SubsystemManager?.Subsystems?.FirstOrDefault(s => ImplementationType.IsAssignableFrom(s.GetType()))
                    ?? (IControllerSubsystem)New.Instance(ImplementationType);
            }
            catch (Exception)
            {
            }
            // Any exception while searching or constructing, such as a type that cannot be
            // instantiated or cast, yields null.
            return null;
        }
    }
}
