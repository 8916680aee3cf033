namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers
{
    /// <inheritdoc />
    public class VM_ConfigurableController
        : VM_ConfigurableCatalogItem
    {
        /// <inheritdoc />
        public VM_ConfigurableController()
            : base("ControllerCatalog")
        {
        }
    }
}
