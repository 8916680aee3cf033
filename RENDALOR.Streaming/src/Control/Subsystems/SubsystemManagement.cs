using System.Collections.Generic;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Control.Subsystems {

    /// <summary>
    /// Utility class to assist in manipulating controller subsystems.
    /// </summary>
    public static class SubsystemManagement {

        /// <summary>
        /// Adds a register of <see cref="IControllerSubsystem"/> to a <see cref="Controller"/> instance.
        /// </summary>
        /// <param name="controller">The <see cref="Controller"/> instance to receive the <paramref name="subsystem"/>.</param>
        /// <param name="subsystem">The <see cref="List{T}" /> of <see cref="IControllerSubsystem"/> instances to register with the <paramref name="controller"/>.</param>
        /// <param name="overwrite">If <see langword="true"/>, then existing <see cref="IControllerSubsystem"/> instances registered to the <paramref name="controller"/> <see cref="Controller.SubsystemManager"/> of the same <see cref="ISubsystemManager.SubsystemNamesType"/> will be overwritten.</param>
        /// <param name="c">The <see cref="IController"/> instance for which the <paramref name="subsystem"/> has been registered.</param>
        public static void AddSubsystem(Controller controller, List<IControllerSubsystem> subsystem, [Default(true)] bool overwrite, out Controller c) {
            // Subsystems are added in list order, each under the same overwrite setting; an empty
            // list leaves the controller unchanged.
            foreach (IControllerSubsystem s in subsystem)
                controller.SubsystemManager.Add(s, overwrite);

            // The same controller is returned as the output, so further steps can be chained after
            // it.
            c = controller;
        }
    }
}
