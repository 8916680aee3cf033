using RENDALOR;
using RENDALOR.Graphs;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Action with setup and teardown hooks around a run of the executor.
    /// </summary>
    public interface IInitializableAction : IAction
    {
        /// <summary>
        /// Called when the action executor starts execution.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Called when the action executor finishes execution.
        /// </summary>
        void Terminate();
    }
}
