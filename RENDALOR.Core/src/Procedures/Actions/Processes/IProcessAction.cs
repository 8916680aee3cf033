using RENDALOR;
using RENDALOR.Graphs;
using RENDALOR.Procedures;

namespace RENDALOR.Procedures.Actions.Processes
{
    /// <summary>
    /// Interface extension for events that are performed alongside
    /// robotic motion.
    /// </summary>
    public interface IProcessAction : IAction
    {
        /// <summary>
        /// Settings for the process that runs alongside the motion.
        /// </summary>
        SettingsBase ProcessSettings { get; }
    }
}
