using Rhino;
using Rhino.Commands;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Commands
{
    /// <summary>
    /// Base for commands that can be started from code. It supplies a parameterless entry point
    /// bound to the active document.
    /// </summary>
    public abstract class RuntimeCommandBase
        : Command
    {
        #region Methods

        #region Public

        /// <summary>
        /// Launches the command execution from the active document.
        /// </summary>
        /// <returns>
        /// The execution result of the specified command.
        /// </returns>
        public Result Run()
        {
            #region Documentation

            /// <summary>
            /// Runs a new instance of this command instance in the active document in the default mode.
            /// </summary>
            /// <returns>
            /// The value of the command's execution result.
            /// </returns>
            /// <seealso cref="Rhino.Commands.Command.RunCommand"/>

            #endregion // Documentation

            return
                RunCommand(RhinoDoc.ActiveDoc, RunMode.Interactive);
        }

        #endregion // Public

        #endregion // Methods
    }
}
