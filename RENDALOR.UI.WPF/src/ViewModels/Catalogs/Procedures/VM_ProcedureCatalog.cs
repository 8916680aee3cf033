namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Procedures
{
    /// <inheritdoc />
    public class VM_ProcedureCatalog
        : VM_Catalog
    {
        /// <inheritdoc />
        public VM_ProcedureCatalog()
            : base(RENDALOR.Runtime.Client.Instance.Catalogs.Procedures)
        {
        }
    }
}
