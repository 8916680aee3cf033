/*
 * Wraps a Grasshopper component as a bindable view model for migration screens. Assigning
 * Component copies its icon, a cleaned name, its nickname and its description, then calls Analyze
 * to rebuild the input and output parameter lists and read any migration override. Inputs and
 * Outputs are raised only after those lists exist. Subclasses can extend Analyze, and the lists
 * are built lazily if they are read before any analysis.
 */
using Grasshopper.Kernel;
using RENDALOR.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Drawing;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;
using RENDALOR.TelteRa.Grasshopper1.Components;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration.ViewModels
{
    public abstract class VM_MigratedComponentBase
        : VM_Base
    {
        private IGH_Component _component = default;
        private Bitmap _icon = default;
        private string _name = default;
        private string _nickname = default;
        private string _description = default;
        protected List<VM_GrasshopperComponentParameter> _inputs = default;
        protected List<VM_GrasshopperComponentParameter> _outputs = default;
        /// <summary>
        /// Stays null until Analyze reads an override from a component that is a GHC_Base.
        /// </summary>
        private Guid? _migrationOverride = default;

        protected VM_MigratedComponentBase(IGH_Component component) : base()
        {
            // Goes through the setter, so Analyze runs during construction; because Analyze is
            // virtual, a subclass override runs before the subclass constructor body.
            this.Component = component;
        }

        protected internal IGH_Component Component
        {
            get => this._component;

            set
            {
                // This compares by reference, so assigning the same component again triggers no
                // re-analysis and no notifications.
                if (!object.Equals(this._component, value))
                {
                    this._component = value;
                    this.OnPropertyChanged(nameof(this.Component));
                    this.Icon = this._component?.Icon_24x24;
                    this.Name = this._component?.Name?.Replace(GHC_Base.ObsoletePrefix, string.Empty)
                                                     .Replace("\u200B", string.Empty);
                    this.Nickname = this._component?.NickName;
                    // Only the obsolete prefix is stripped here, not zero-width spaces.
                    this.Description = this._component?.Description.Replace(GHC_Base.ObsoletePrefix, string.Empty);
                    // Analyze must run before the Inputs and Outputs notifications so that
                    // bindings pick up the new lists.
                    this.Analyze();
                    // Notified once Analyze has rebuilt the lists, so bindings read the new
                    // component's parameters.
                    this.OnPropertyChanged(nameof(this.Inputs));
                    this.OnPropertyChanged(nameof(this.Outputs));
                }
            }
        }

        public Bitmap Icon
        {
            get => this._icon;

            protected set
            {
                if (!object.Equals(this._icon, value))
                {
                    this._icon = value;
                    this.OnPropertyChanged(nameof(this.Icon));
                }
            }
        }

        public string Name
        {
            get => this._name;

            protected set
            {
                if (!string.Equals(this._name, value, System.StringComparison.Ordinal))
                {
                    this._name = value;
                    this.OnPropertyChanged(nameof(this.Name));
                }
            }
        }

        public string Nickname
        {
            get => this._nickname;

            protected set
            {
                if (!string.Equals(this._nickname, value, System.StringComparison.Ordinal))
                {
                    this._nickname = value;
                    this.OnPropertyChanged(nameof(this.Nickname));
                }
            }
        }

        public string Description
        {
            get => this._description;

            protected set
            {
                if (!string.Equals(this._description, value, System.StringComparison.Ordinal))
                {
                    this._description = value;
                    this.OnPropertyChanged(nameof(this.Description));
                }
            }
        }

        public List<VM_GrasshopperComponentParameter> Inputs
        {
            get
            {
                // With a null Component, Analyze returns early, so this getter still returns null.
                if (this._inputs == null)
                {
                    this.Analyze();
                }

                return this._inputs;
            }
        }

        public List<VM_GrasshopperComponentParameter> Outputs
        {
            get
            {
                if (this._outputs == null)
                {
                    this.Analyze();
                }

                return this._outputs;
            }
        }

        public Guid? MigrationOverride
        {
            get => this._migrationOverride;

            protected set
            {
                // The static Guid.Equals is object.Equals on the boxed nullables, so two equal
                // Guid values, or two nulls, count as unchanged.
                if (!Guid.Equals(this._migrationOverride, value))
                {
                    this._migrationOverride = value;
                    this.OnPropertyChanged(nameof(this.MigrationOverride));
                    // HasMigrationOverride is computed from this value and has no setter, so its
                    // change must be raised here; an override of Guid.Empty makes it false.
                    this.OnPropertyChanged("HasMigrationOverride");
                }
            }
        }

        /// <summary>
        /// True when the component names the component that replaces it.
        /// </summary>
        public bool HasMigrationOverride => this.MigrationOverride.HasValue && this.MigrationOverride.Value != Guid.Empty;

        public override string ToString() => this.Name;

        /// <summary>
        /// Returns null when there is no component; otherwise it returns whatever document the
        /// component reports.
        /// </summary>
        protected internal GH_Document GetDocument() => this.Component?.OnPingDocument();

        protected virtual void Analyze()
        {
            // Without a component, the existing lists and override are left as they are.
            if (this.Component == null)
            {
                return;
            }

            // Fresh lists replace the old ones rather than being cleared, so existing bindings
            // only see the change through the property notifications.
            this._inputs = new List<VM_GrasshopperComponentParameter>();
            this._outputs = new List<VM_GrasshopperComponentParameter>();
            foreach (IGH_Param ghParam in this.Component.Params.Input)
            {
                var p = new VM_GrasshopperComponentParameter(ghParam, true, true);
                if (this.Component is GHC_Dynamic dynamicComponent)
                {
                    // Only GHC_Dynamic components whose Signatures contain this exact parameter
                    // get BreakingChanges; a signature without a BrokenAttribute sets it to null.
                    if (dynamicComponent.Parameters.Signatures.TryGetValue(ghParam, out var signature))
                    {
                        p.BreakingChanges = signature.BrokenAttribute?.BreakingChanges;
                    }
                }

                this._inputs.Add(p);
            }

            // Outputs follow the same rules as inputs, in the order given by Params.Output.
            foreach (IGH_Param ghParam in this.Component.Params.Output)
            {
                var p = new VM_GrasshopperComponentParameter(ghParam, true, true);
                if (this.Component is GHC_Dynamic dynamicComponent)
                {
                    if (dynamicComponent.Parameters.Signatures.TryGetValue(ghParam, out var signature))
                    {
                        p.BreakingChanges = signature.BrokenAttribute?.BreakingChanges;
                    }
                }

                this._outputs.Add(p);
            }

            if (this.Component is GHC_Base baseComponent)
            {
                // This goes through the setter, which raises both MigrationOverride and
                // HasMigrationOverride when the value differs.
                this.MigrationOverride = baseComponent.MigrationOverride;
            }
        }
    }
}
