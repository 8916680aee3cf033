namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Procedures
{
    /// <inheritdoc />
    public class VM_ConfigurableProcedure
        : VM_ConfigurableCatalogItem
    {
        /// <inheritdoc />
        public VM_ConfigurableProcedure()
            : base("ProcedureCatalog")
        {
        }
    }
}
