using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Catalogs.Extensions
{
    /// <summary>
    /// Adds a step that runs before installation, which the base type does not offer.
    /// </summary>
    public abstract class ExtendedInstallationModifier : InstallationModifier
    {
        /// <summary>
        /// Do actions before we install addind.
        /// </summary>
        protected internal virtual async Task BeforeInstallationAsync(CancellationToken? cancel = null)
        {
            // Completes immediately unless a subclass overrides it.
            return;
        }
    }
}
