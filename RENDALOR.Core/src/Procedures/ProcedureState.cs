using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Objects;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Procedures.Executors;

namespace RENDALOR.Procedures
{
    /// <summary>
    /// Represents a <see cref="Procedure"/>'s state.
    /// </summary>
    [DataContract]
    public class ProcedureState : StateBase<Procedure>, IProcedureState
    {
        /// <summary>
        /// Gets the solver and executor states of the specified procedure state.
        /// </summary>
        /// <param name="state">The state object.</param>
        /// <param name="solverState">The solver state.</param>
        /// <param name="executorState">The executor state.</param>
        public static void GetProperties(IProcedureState state, out IProcedureSolverState solverState, out IProcedureExecutorState executorState)
        {
            // A null state yields null for both outputs.
            solverState = state?.SolverState;
            executorState = state?.ExecutorState;
        }

        public ProcedureState(Procedure procedure, IEnumerable<Alert> notifications = null, DateTime? timestamp = null) 
            : base(procedure, null, notifications, timestamp)
        {
            // Both states are captured once at construction; a procedure without a solver or
            // executor gives null.
            SolverState = procedure.Solver?.GetCurrentState();
            ExecutorState = procedure.Executor?.GetCurrentState();
        }

        public IProcedureSolverState SolverState { get; }
        public IProcedureExecutorState ExecutorState { get; }

        /// <summary>
        /// Always throws because the snapshot cannot be reassigned to another procedure.
        /// </summary>
        public override bool TryAssign(Procedure item)
        {
            throw new NotSupportedException("Procedure states are read-only.");
        }
    }
}
