namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Mechanisms
{
    /// <inheritdoc />
    public class VM_ConfigurableMechanism
        : VM_ConfigurableCatalogItem
    {
        /// <inheritdoc />
        public VM_ConfigurableMechanism()
            : base("MechanismCatalog")
        {
        }
    }
}
