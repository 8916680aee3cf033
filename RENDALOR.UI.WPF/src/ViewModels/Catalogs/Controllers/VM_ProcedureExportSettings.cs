/*
 * Holds the export options of one procedure (enabled, as library, as solved) for a tree view, and
 * links items through Parent and Children. A live item wraps a Procedure and its index and copies
 * its flags from a ProcedureExportSettingsBase. On deserialization only DataMember members come
 * back, so the Procedure reference is absent and the index alone identifies the item. Equality
 * follows that split: by Procedure when one is set, otherwise by index. Alias and ActorAlias are
 * read from the wrapped procedure and are null without one.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;

using RENDALOR.UI.ViewModels;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.UI.WPF.Views;
using RENDALOR.Control.Subsystems.Procedures;

using Newtonsoft.Json;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

#endregion

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers
{
    [DataContract]
    public class VM_ProcedureExportSettings
        : VM_Base,
          INested,
          IEquatable<Procedure>,
          IEquatable<VM_ProcedureExportSettings>
    {
        #region Fields

        private Procedure _procedure;
        private int _procedureIndex;
        private VM_ProcedureExportSettings _parent;

        private bool _enabled = true;
        private bool _asLibrary, _asSolved;

        private ObservableCollection<VM_ProcedureExportSettings> _children = new ObservableCollection<VM_ProcedureExportSettings>();

        #endregion

        #region Constructors

        [JsonConstructor]
        protected VM_ProcedureExportSettings() { }

        public VM_ProcedureExportSettings(Procedure procedure, Int32 procedureIndex,
            ProcedureExportSettingsBase settings)
            : this()
        {
            _procedure = procedure;
            _procedureIndex = procedureIndex;
            // A null settings object keeps the field defaults: enabled true, library and solved
            // false.
            if (settings is null)
                return;
            _enabled = settings.Enabled;
            _asLibrary = settings.AsLibrary;
            _asSolved = settings.AsSolved;
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public Procedure Procedure
        {
            get => _procedure;
            protected internal set
            {
                if (!Equals(_procedure, value))
                {
                    _procedure = value;
                    OnPropertyChanged("Procedure");

                    // Alias and ActorAlias are derived from the procedure, so bindings on them are
                    // told to refresh as well.
                    OnPropertyChanged("Alias");
                    OnPropertyChanged("ActorAlias");
                }
            }
        }

        /// <summary>
        /// Serialized in place of the Procedure itself, which has no DataMember, so restored items
        /// can be matched back by index.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        protected internal Int32 ProcedureIndex
        {
            get => _procedureIndex;
            set
            {
                if (_procedureIndex != value)
                {
                    _procedureIndex = value;
                    OnPropertyChanged("ProcedureIndex");
                }
            }
        }

        [DataMember]
        [Browsable(false)]
        public VM_ProcedureExportSettings Parent
        {
            get => _parent;
            protected internal set
            {
                if (!Equals(_parent, value))
                {
                    _parent = value;
                    OnPropertyChanged("Parent");

                    // AcceptsChildren depends on Parent, so its bindings are refreshed together
                    // with it.
                    OnPropertyChanged("AcceptsChildren");
                }
            }
        }
        
        [DataMember]
        [Browsable(false)]
        public Boolean IsEnabled
        {
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        [DataMember]
        [Browsable(false)]
        public Boolean AsLibrary
        {
            get => _asLibrary;
            set
            {
                if (_asLibrary != value)
                {
                    _asLibrary = value;
                    OnPropertyChanged("AsLibrary");
                }
            }
        }

        [DataMember]
        [Browsable(false)]
        public Boolean AsSolved
        {
            get => _asSolved;
            set
            {
                if (_asSolved != value)
                {
                    _asSolved = value;
                    OnPropertyChanged("AsSolved");
                }
            }
        }

        [Browsable(false)]
        public String Alias => Procedure?.Identity.Alias;

        /// <summary>
        /// Takes the actor of the first MotionAction among the procedure's vertices; any missing
        /// link in that chain yields null instead of throwing.
        /// </summary>
        [Browsable(false)]
        public String ActorAlias => Procedure?.Vertices?.OfType<MotionAction>()?.FirstOrDefault()?.Actor?.Identity
            ?.Alias;

        [DataMember]
        [Browsable(false)]
        public ObservableCollection<VM_ProcedureExportSettings> Children
        {
            get => _children;
            protected set
            {
                if (!Equals(_children, value))
                {
                    _children = value;
                    OnPropertyChanged("Children");
                }
            }
        }

        public IEnumerable GetNestedItems() => Children;

        /// <summary>
        /// Only root items accept children, which keeps the tree at two levels wherever this check
        /// is consulted.
        /// </summary>
        [Browsable(false)]
        public Boolean AcceptsChildren => Parent is null;

        #endregion

        #region Methods

        /// <summary>
        /// A settings object is compared through the typed overload. Anything else is cast to
        /// Procedure, so an object of another type becomes null before the comparison.
        /// </summary>
        public override bool Equals(Object other)
        {
            if (other is VM_ProcedureExportSettings exportSettings)
                return Equals(exportSettings);
            return Equals(other as Procedure);
        }

        public bool Equals(Procedure other)
        {
            // With two arguments this resolves to the static object.Equals, which treats two nulls
            // as equal and otherwise calls the procedure's own Equals.
            return Equals(Procedure, other);
        }

        /// <summary>
        /// With a procedure set, this compares procedures. Otherwise it compares indexes as boxed
        /// values, so a null other gives false, and two restored items both at index 3 are equal.
        /// </summary>
        public bool Equals(VM_ProcedureExportSettings other)
        {
            if (!(Procedure is null))
                return Equals(other?.Procedure);
            return Equals(ProcedureIndex, other?.ProcedureIndex);
        }
        #endregion
    }
}
