/*
 * Wraps a controller capability implementation for the UI, with a selection flag and an optional
 * subsystem configurator view model. The serialized members are the implementation's Type, the
 * selection flag and the configurator. On load, setting ImplementationType looks the
 * implementation up through the client's configuration manager, and that raises change
 * notifications for Alias, Description and Implementation. InitializeSubsystemConfigurator must be
 * called with a controller to create or refresh the configurator, which is found by naming
 * convention. Equality compares only the wrapped implementation.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using Newtonsoft.Json;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers
{
    [DataContract]
    public sealed class VM_ControllerCapabilityImplementation : RENDALOR.UI.ViewModels.VM_Base,
                                                                    IEquatable<VM_ControllerCapabilityImplementation>,
                                                                    IEquatable<ControllerCapabilityImplementation>
    {
        public VM_ControllerCapabilityImplementation(ControllerCapabilityImplementation implementation)
        {
            this.implementationAttribute = implementation;
            // Selection starts out true only for implementations whose attribute is marked as
            // recommended.
            this._isSelected             = this.Implementation.Attribute.IsRecommended;
        }

        /// <summary>
        /// Used by JSON deserialization, which leaves the fields at their defaults until
        /// ImplementationType and IsSelected are assigned from the data.
        /// </summary>
        [JsonConstructor]
        private VM_ControllerCapabilityImplementation()
        {
        }

        [DataMember]
        [System.ComponentModel.Browsable(false)]
        internal Type ImplementationType
        {
            get => this.Implementation?.Type;
            set
            {
                // Assigning the type already held skips the lookup and raises no notifications.
                if(this.ImplementationType != value)
                {
                    // The lookup's return value is ignored, so Implementation takes whatever the
                    // out parameter holds, whether or not the type was found.
                    RENDALOR.Runtime.Client.Instance.ControllerConfigurationManager.TryGetImplementation(value, out ControllerCapabilityImplementation attribute);
                    this.Implementation = attribute; // This will raise a PropertyChanged event.
                    // The Implementation setter already notifies ImplementationType when the value
                    // changes, so this event can be raised twice.
                    this.OnPropertyChanged(nameof(this.ImplementationType));
                }
            }
        }
        
        
        [System.ComponentModel.Browsable(false)]
        internal ControllerCapabilityImplementation Implementation
        {
            get => this.implementationAttribute;
            private set
            {
                // Object.Equals accepts null on either side, so clearing or first assigning the
                // implementation works without a null check.
                if(!Object.Equals(this.implementationAttribute, value))
                {
                    this.implementationAttribute = value;
                    // ImplementationType, Alias and Description all derive from the
                    // implementation, so each is notified together with it.
                    this.OnPropertyChanged(nameof(this.ImplementationType));
                    this.OnPropertyChanged(nameof(this.Alias));
                    this.OnPropertyChanged(nameof(this.Description));
                    this.OnPropertyChanged(nameof(this.Implementation));
                }
            }
        }
        
        [System.ComponentModel.Browsable(false)]
        public String Alias => this.Implementation?.Attribute?.Alias;

        [System.ComponentModel.Browsable(false)]
        public String Description => this.Implementation?.Attribute?.Description;
        
        [System.ComponentModel.Browsable(false)]
        [DataMember]
        public Boolean IsSelected
        {
            get => this._isSelected;
            set
            {
                if(this._isSelected != value)
                {
                    this._isSelected = value;
                    this.OnPropertyChanged(nameof(this.IsSelected));
                }
            }
        }
        
        [DataMember]
        public VM_ControllerSubsystemConfigurator Configurator
        {
            get => this._configurator;
            private set
            {
                if(!Object.Equals(this._configurator, value))
                {
                    this._configurator = value;
                    this.OnPropertyChanged(nameof(this.Configurator));
                }
            }
        }
        

        //
        //
        // Methods
        //
        //

        public override String ToString()
        {
            // Yields null when no implementation or attribute is set.
            return this.Alias;
        }

        internal void InitializeSubsystemConfigurator(IController controller, List<Type> capabilities)
        {
            // The first call resolves and creates the configurator, and later calls only rebind
            // the controller and reinitialize it.
            if(this.Configurator == null)
            {
                var  baseType = this.Implementation.Type;
                Type type     = null;
                // Walks from the implementation type toward Object. For a type Foo deriving from
                // Bar, it tries "VM_FooConfigurator", then "FooConfiguratorViewModel", then the
                // same two names for Bar, and it stops before checking Object.
                while(type == null && !Object.Equals(baseType, _objectType))
                {
                    var name      = baseType.Name;
                    var resources = RENDALOR.Runtime.Client.Instance.Content;
                    type          = resources.Find("VM_" + name + "Configurator", typeof(VM_ControllerSubsystemConfigurator)) ??
                                    resources.Find(name + "ConfiguratorViewModel", typeof(VM_ControllerSubsystemConfigurator));

                    if(type == null)
                    {
                        baseType = baseType.BaseType;
                    }
                }

                // IsAssignableFrom guards the cast. If no type matches, Configurator stays null
                // and the next call searches again.
                if(type != null && typeof(VM_ControllerSubsystemConfigurator).IsAssignableFrom(type))
                {
                    this.Configurator            = (VM_ControllerSubsystemConfigurator)New.Instance(type);
                    this.Configurator.Controller = controller;
                    // Controller is assigned before Initialize, so initialization can rely on it.
                    this.Configurator.Initialize(capabilities, true);
                }
            }
            else
            {
                this.Configurator.Controller = controller;
                this.Configurator.Initialize(capabilities, true);
            }
        }



        public Boolean Equals(ControllerCapabilityImplementation other)
        {
            // Selection and configurator play no part, so two wrappers of equal implementations
            // compare equal.
            return Object.Equals(this.Implementation, other);
        }

        public Boolean Equals(VM_ControllerCapabilityImplementation other)
        {
            // A null argument passes null, so this is true only when this wrapper has no
            // implementation.
            return this.Equals(other?.Implementation);
        }
        
        
        //
        //
        // Variables
        //
        //

        #region Variables

        private static readonly Type _objectType = typeof(Object);

        private ControllerCapabilityImplementation implementationAttribute;
        private Boolean                            _isSelected;
        private VM_ControllerSubsystemConfigurator _configurator;

        #endregion
    }
}
