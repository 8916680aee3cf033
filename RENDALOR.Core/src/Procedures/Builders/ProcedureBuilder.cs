using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items;
using RENDALOR.Procedures.Actions;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;

using Newtonsoft.Json;

using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Procedures.Builders
{
    /// <summary>
    /// A class which encapsulates the construction of a procedure consisting of one or more actions.
    /// </summary>
    /// <seealso cref="Procedure"/>
    /// <seealso cref="Action"/>
    [DataContract]
    public abstract class ProcedureBuilder : Procedure, ICataloguable, IBuildable
    {
        #region Instance Fields

        private SettingsBase _settings = null;

        private bool _rebuildRequired = false;
        private bool _rebuildAutomatically = false;
        private bool _locked = false;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcedureBuilder"/> class.
        /// </summary>
        [JsonConstructor]
        protected ProcedureBuilder()
        {
            Identity.Alias = DefaultAlias;
        }

        #endregion
        #region Instance Properties

        /// <summary>
        /// The default alias of the procedure builder.
        /// This will be assigned to the initial action created when the builder is built and to any actions
        /// that inherit their names from the builder settings which have not been specified.
        /// </summary>
        public virtual string DefaultAlias { get; }


        /// <summary>
        /// The settings which govern the behavior of the procedure and its constituent actions.
        /// </summary>
        [Preset(null)]
        [DataMember(Order = 0)]
        public virtual SettingsBase Settings
        {
            // Assigning settings moves the change subscription from the old instance to the new
            // one and always marks a rebuild as required, even when the same instance is assigned
            // again.
            get => _settings;
            set
            {
                // Unsubscribing the old settings stops its later changes from flagging this
                // builder for a rebuild.
                if (_settings != null)
                    _settings.PropertyChanged -= OnSettingsChanged;

                _settings = value;
                RebuildRequired = true;

                if (_settings != null)
                    _settings.PropertyChanged += OnSettingsChanged;

                OnPropertyChanged(nameof(Settings));
            }
        }
        
        /// <summary>
        /// Specifies whether the underlying procedure graph needs to be rebuilt to reflect the current settings of the episode.
        /// </summary>
        public bool RebuildRequired
        {
            get => _rebuildRequired;
            protected set
            {
                // Notifies only on an actual change, so setting an unchanged value raises no
                // event.
                if (_rebuildRequired == value) return;

                _rebuildRequired = value;
                OnPropertyChanged(nameof(RebuildRequired));
            }
        }
        
        /// <summary>
        /// Specifies whether the procedure will automatically rebuild itself when setting properties that would cause
        /// it to be considered modified.
        /// </summary>
        /// <seealso cref="RebuildRequired"/>
        public bool RebuildAutomatically
        {
            get => _rebuildAutomatically;
            set
            {
                if (_rebuildAutomatically == value) return;

                _rebuildAutomatically = value;
                OnPropertyChanged(nameof(RebuildAutomatically));
            }
        }

        /// <summary>
        /// Specifies whether modifications to the procedure are locked.
        /// </summary>
        [DataMember]
        public virtual bool Locked
        {
            get => _locked;
            protected set
            {
                if (_locked == value) return;

                _locked = value;
                OnPropertyChanged(nameof(Locked));
            }
        }
        #endregion
        #region Instance Methods

        /// <summary>
        /// Builds the actions of the procedure from the current <see cref="Settings"/>.
        /// </summary>
        public abstract Task<bool> TryBuildProcedureAsync(CancellationToken? cancel = null, NormalizedProgress progress = null);


        /// <summary>
        /// A method called upon the <see cref="PropertyChangedEventHandler" /> of the currently-assigned settings instance.
        /// </summary>
        protected virtual void OnSettingsChanged(object sender, PropertyChangedEventArgs e) => RebuildRequired = true;


        /// <summary>
        /// Generates the underlying <see cref="Procedures.SubtaskGraph"/> based on the current <see cref="Settings"/>.
        /// Attempting to build a procedure when the current settings do not contain valid implemented actions should 
        /// return <c>false</c>, but not result in any net changes to the procedure.
        /// </summary>
        /// <returns>A <see cref="bool"/> flag, which is set to <c>true</c> if the procedure is successfully built. This will almost always be set to <c>false</c> whenever validation fails, the procedure is unchanged, or when invalid <see cref="Settings"/> are confirmed.</returns>
        public virtual async Task<bool> TryBuildAsync(CancellationToken? cancel = null, NormalizedProgress progress = null)
        {
            // A failed build resets the procedure, so a failure never leaves a half-built graph
            // behind.
            var result = await TryBuildProcedureAsync(cancel, progress).ConfigureAwait(false);
            if (!result) ResetBuild();
            else RebuildRequired = false;

            return result;
        }


        /// <summary>
        /// Removes all child building blocks from the current procedure instance.
        /// </summary>
        public virtual bool ResetBuild()
        {
            // Containment checks are switched off while the graph is cleared and then restored to
            // their earlier value rather than forced on.
            var result = false;
            var isEnabled = IsContainmentCheckEnabled;
            try
            {
                IsContainmentCheckEnabled = false;

                // Returns true only when something was removed from below the root.
                result |= RemoveFrom(Root, false);
            }
            finally
            {
                IsContainmentCheckEnabled = isEnabled;
            }

            return result;
        }


        public override Procedure Clone()
        {
            // These maps pair original actions and edges with their copies, so the cloned graph
            // points to new objects rather than to the source ones.
            var actionDictionary = new Dictionary<Actions.Action, Actions.Action>();
            var edgeDictionary = new Dictionary<ProcedureEdge, ProcedureEdge>();
            // A new instance of the runtime type is created so the clone keeps the concrete
            // builder type.
            var result = (ProcedureBuilder)Clone(
                (Procedure)RENDALOR.Helpers.New.Instance(GetType()),
                ref actionDictionary,
                ref edgeDictionary);

            result.Locked = Locked;
            // The settings are cloned after the graph copy; assigning them marks the clone as
            // needing a rebuild and subscribes it to its own settings.
            result.Settings = Settings.Clone();

            return result;
        }


        protected override void Dispose(bool disposing)
        {
            // Detaches from and disposes the settings before the base disposal; Settings has to be
            // non-null at this point.
            _settings.PropertyChanged -= OnSettingsChanged;
            if (_settings is System.IDisposable r) r.Dispose();

            base.Dispose(disposing);
        }

        #endregion
    }
}
