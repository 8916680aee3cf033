namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Parts
{
    /// <inheritdoc />
    public class VM_PartCatalog
        : VM_Catalog
    {
        /// <inheritdoc />
        public VM_PartCatalog()
            : base(RENDALOR.Runtime.Client.Instance.Catalogs.Parts)
        {
        }
    }
}
