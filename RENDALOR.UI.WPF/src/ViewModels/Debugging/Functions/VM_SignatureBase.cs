using RENDALOR.Reflection;
using RENDALOR.UI.ViewModels;
using Prism.Commands;

namespace RENDALOR.UI.WPF.ViewModels.Debugging.Functions
{
    /// <summary>
    /// A wrapped view model for a signature.
    /// </summary>
    public class VM_SignatureBase<T> : VM_Base where T : ISignature
    {
        /// <summary>
        /// Gets the signature.
        /// </summary>
        public T Signature { get; }

        /// <summary>
        /// Gets the name of the signature.
        /// </summary>
        public string Name => Signature.Name;

        /// <summary>
        /// Gets the condensed name of the signature.
        /// </summary>
        public string CondensedName => !string.IsNullOrEmpty(Signature.CondensedName) ? $"({Signature.CondensedName})" : "";

        /// <summary>
        /// Gets the description of the signature.
        /// </summary>
        public string Description => Signature.Description;

        /// <summary>
        /// Gets the order of the signature.
        /// </summary>
        public int Order => Signature.Order;

        /// <summary>
        /// Gets the icon of the signature.
        /// </summary>
        public string Icon => Signature.Icon;

        /// <inheritdoc/>
        protected VM_SignatureBase(T signature)
        {
            // Every view model property reads through Signature, so a null signature makes them
            // throw on first access.
            Signature = signature;
        }

        /// <summary>
        /// Gets the markdown representation of the signature.
        /// </summary>
        public virtual string ToMarkdown(string prefix = null)
        {
            // The prefix is ignored here; only VM_Parameter prepends it, to nest its lines as
            // quotes.
            string result = $"**{Name}** {CondensedName}";

            // The description goes on its own line and is left out when empty, so no trailing
            // newline is added.
            if (!string.IsNullOrEmpty(Description))
                result += $"\n{Description}";

            return result;
        }
    }
}
