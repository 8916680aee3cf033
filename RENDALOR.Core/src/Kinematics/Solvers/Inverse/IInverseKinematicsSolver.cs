using RENDALOR.Motion;
using RENDALOR.Numerics;
using RENDALOR.Spatial;

namespace RENDALOR.Kinematics.Solvers.Inverse
{
    /// <summary>
    /// WHAT: Defines a generic MechanismGroup inverse kinematics solver.
    /// </summary>
    public interface IInverseKinematicsSolver
    {
        #region Methods

        /// <summary>
        /// WHAT: Executes the calculation of inverse kinematics.
        /// HOW: External parameters are in <see cref="solverSettings"/>, while the results are in <see cref="solverResults"/>.
        /// </summary>
        /// <param name="solverSettings">Settings of the solver for this run.</param>
        /// <param name="solverResults">Output of the solver engine.</param>
        /// <returns>CartesianPair</returns>
        JointPositions Solve(InverseSolverSettings solverSettings, out InverseSolverResults solverResults);

        #endregion //Methods
    }
}
