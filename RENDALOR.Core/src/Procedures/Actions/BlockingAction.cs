using System.Runtime.Serialization;
using RENDALOR.Procedures.Solvers;

namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Provides a base class for actions that hold the executor while they are executing.
    /// </summary>
    /// <typeparam name="TSettings">The type of the settings.</typeparam>
    [DataContract]
    public abstract class BlockingAction<TSettings> : Action<TSettings>, IBlockingAction where TSettings : SettingsBase
    {
        private bool _isExecuting;

        protected BlockingAction(TSettings settings, string alias = null) : base(settings, alias) { }

        protected BlockingAction(Procedure procedure, Action parent, TSettings settings, string alias = null) : base(procedure, parent, settings, alias) { }

        protected BlockingAction(BlockingAction<TSettings> clonee, bool keepIdentity = false) : base(clonee, keepIdentity) { }

        /// <summary>
        /// A blocking action has nothing of its own to plan; the solver lays out its timing.
        /// </summary>
        public override void InitializePlanning(ProcedureSolverBase solver)
        {
        }

        /// <summary>
        /// Whether the action is currently holding the executor.
        /// </summary>
        public bool IsExecuting
        {
            get => _isExecuting;
            set
            {
                if (_isExecuting == value)
                    return;

                _isExecuting = value;
                OnPropertyChanged(nameof(IsExecuting));
            }
        }
    }
}
