/*
 * Before the base disposal runs, marks any mechanism instance as disposing of its content;
 * instances of other types go straight to the base disposal.
 */
namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Mechanisms
{
    using RENDALOR.Catalogs;
    using RENDALOR.Objects.Mechanisms;

    /// <inheritdoc />
    public class VM_MechanismCatalog
        : VM_Catalog
    {
        /// <inheritdoc />
        public VM_MechanismCatalog()
            : base(RENDALOR.Runtime.Client.Instance.Catalogs.Mechanisms)
        {
        }

        /// <inheritdoc />
        public override void DisposeInstance(ICataloguable instance)
        {
            if (instance is Mechanism mechanism)
            {
                // This is set before the base call so the flag is already in place when the
                // instance is disposed.
                mechanism.DisposesOfContent = true;
            }

            base.DisposeInstance(instance);
        }
    }
}
