/*
 * A state view of a procedure solver that exposes an IsSolving flag and its SolvingSettings, along
 * with identity, notification and equality contracts.
 */
using RENDALOR;
using RENDALOR.Alerts;
using RENDALOR.Objects;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Motion.Planning.Settings;

namespace RENDALOR.Procedures.Solvers
{
    public interface IProcedureSolverState : IIdentifiable, INotificationSource, System.IEquatable<IIdentifiable>, IState<ProcedureSolverBase>, IState
    {
        bool IsSolving { get; }
        SolvingSettings Settings { get; }
    }
}
