namespace RENDALOR.Kinematics
{
    /// <summary>
    /// WHAT: Defines the calibration state of a joint reference system.
    /// </summary>
    public enum CalibrationState
    {
        /// <summary>
        /// WHAT: The joint has not been initialised yet - the calibration status is unknown.
        /// </summary>
        Unset = -1,

        /// <summary>
        /// WHAT: The joint is initialised but not calibrated.
        /// HOW: The solver won't be allowed to find a solution for any mechanism containing an uncalibrated joint. However, calibration is both performed manually or by automatic solvers. Follow up tasks on the solver are required to produce a final calibration which allows full "well-calibrated" operation.
        /// </summary>
        Uncalibrated,

        /// <summary>
        /// WHAT: The joint is receiving recognised inputs from external sources but not providing a usable estimate yet.
        /// HOW: The solver will perform a calibration attempt while finding a solution for any mechanism containing a joint in this state. Follow-up tasks on the country are required to produce a final calibration which allow full "well-calibrated" operation.
        /// </summary>
        Calibrating,

        /// <summary>
        /// WHAT: The joint is calibrated and ready to be used.
        /// HOW: The solver will use the calibration of the joint when finding a solution for any mechanism containing this joint. If all and only calibrated joint defines the mechanism, the mechanism is "well-calibrated" as well.
        /// </summary>
        Calibrated
    }
}
