namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Parts
{
    /// <inheritdoc />
    public class VM_ConfigurablePart
        : VM_ConfigurableCatalogItem
    {
        /// <inheritdoc />
        public VM_ConfigurablePart()
            : base("PartCatalog")
        {
        }
    }
}
