/*
 * Combines a procedure's solver state and executor state under one identifiable state object that
 * raises notifications and compares equal against either IIdentifiable or Identifier values.
 */
using RENDALOR;
using RENDALOR.Alerts;
using RENDALOR.Objects;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Procedures.Executors;

namespace RENDALOR.Procedures
{
    public interface IProcedureState: IIdentifiable, INotificationSource, 
                                           System.IEquatable<IIdentifiable>, 
                                           System.IEquatable<Identifier>, 
                                           IState<Procedure>, 
                                           IState
    {
        /// <summary>
        /// Both sub-states are get-only here, so they can only be replaced through the implementing
        /// type.
        /// </summary>
        IProcedureSolverState   SolverState { get; }
        IProcedureExecutorState ExecutorState { get; }
    }
}
