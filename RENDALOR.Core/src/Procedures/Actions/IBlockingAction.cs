/*
 * Marks an action with an IsExecuting flag that any holder can both read and write.
 */
using RENDALOR;
using RENDALOR.Graphs;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.Procedures.Actions
{
    public interface IBlockingAction : IAction
    {
        bool IsExecuting { get; set; }
    }
}
