using RENDALOR.Motion;
using RENDALOR.Numerics;

namespace RENDALOR.Kinematics.Solvers.Forward
{
    /// <summary>
    /// WHAT: Defines a generic MechanismGroup forward kinematics solver.
    /// </summary>
    public interface IForwardKinematicsSolver
    {
        #region Methods

        /// <summary>
        /// WHAT: Executes the calculation of forward kinematics.
        /// HOW: External parameters are in <see cref="solverSettings"/>, while the results are in <see cref="solverResults"/>.
        /// </summary>
        /// <param name="solverSettings">Settings of the solver for this run.</param>
        /// <param name="solverResults">Output of the solver engine.</param>
        /// <returns>CartesianPair</returns>
        TReturned Solve<TReturned>(ForwardSolverSettings solverSettings, out ForwardSolverResults solverResults)
            where TReturned : class, IEligibleForFkReturn, new();
        /// <summary>
        /// Returns the dual quaternion form directly. The generic Solve needs a result type that is
        /// a class with a public parameterless constructor, so it can create one and fill it from a
        /// matrix or a dual quaternion.
        /// </summary>
        DualQuaternion SolveDual(ForwardSolverSettings solverSettings, out ForwardSolverResults solverResults);

        #endregion //Methods
    }
}
