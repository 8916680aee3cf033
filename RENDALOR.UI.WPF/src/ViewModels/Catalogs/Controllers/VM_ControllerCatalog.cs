/*
 * Controller catalog view model that hands the runtime client's controllers catalog to the base
 * catalog.
 */
using Prism.Commands;
using RENDALOR;
using RENDALOR.Control.Subsystems;
using RENDALOR.Helpers;
using RENDALOR.Runtime;
using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers
{
    public class VM_ControllerCatalog : VM_Catalog
    {
        public VM_ControllerCatalog()
            : base(RENDALOR.Runtime.Client.Instance.Catalogs.Controllers)
        {
        }
    }
}
