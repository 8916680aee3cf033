using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Catalogs.Extensions
{
    /// <summary>
    /// Base for plug-ins that react to catalog install and removal. Every step completes without
    /// doing anything unless overridden.
    /// </summary>
    public abstract class InstallationModifier
    {
        /// <summary>
        /// ToString returns this value, so it should be non-null to read well in logs or lists.
        /// </summary>
        protected internal abstract string Id { get; }

        public ExtensionItem Extension { get; set; }

        public override string ToString()
            => Id;

        /// <summary>
        /// Modifier should be opened as client
        /// </summary>
        protected internal virtual bool InstallAsClient { get; }


        /// <summary>
        /// Do actions after we install addind.
        /// </summary>
        protected internal virtual async Task AfterInstallationAsync(CancellationToken? cancel = null)
        {
            // Async methods with no await complete synchronously, so the base step never yields.
            return;
        }

        /// <summary>
        /// Do actions before we unnstall addind.
        /// </summary>
        protected internal virtual async Task BeforeUninstallationAsync(CancellationToken? cancel = null)
        {
            return;
        }

        /// <summary>
        /// Do actions after we unninstall addind.
        /// </summary>
        protected internal virtual async Task AfterUninstallationAsync(CancellationToken? cancel = null)
        {
            return;
        }

        /// <summary>
        /// Do actions after we install or uninstall addind or made change to catalog.
        /// </summary>
        protected internal virtual async Task OnChangesAppliedAsync(bool isInstalled, CancellationToken? cancel = null)
        {
            // Receives whether the extension ends up installed, so one override can handle both
            // directions.
            return;
        }
    
    }
}
