/*
 * Treats subsystems needing no parameters as always complete, so validation goes straight to
 * creating the subsystem.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers
{
    [DataContract]
    class VM_ParameterlessControllerSubsystemConfigurator : VM_ControllerSubsystemConfigurator
    {
        [Browsable(false)]
        public override bool IsComplete => true;
    }
}
