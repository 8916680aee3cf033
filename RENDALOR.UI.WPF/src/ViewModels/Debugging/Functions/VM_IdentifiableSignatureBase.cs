using RENDALOR.Reflection;
using RENDALOR.UI.ViewModels;
using Prism.Commands;
using System.Windows.Forms;

namespace RENDALOR.UI.WPF.ViewModels.Debugging.Functions
{
    /// <summary>
    /// A wrapped view model for an identifiable signature.
    /// </summary>
    public abstract class VM_IdentifiableSignatureBase<T> : VM_SignatureBase<T> where T : IIdentifiableSignature
    {
        /// <summary>
        /// Gets the identifier of the signature.
        /// </summary>
        public string Id => Signature.Id.ToString();

        /// <summary>
        /// Copies the markdown of the signature to the clipboard.
        /// </summary>
        public DelegateCommand CopyMarkdownCommand { get; }

        /// <inheritdoc/>
        protected VM_IdentifiableSignatureBase(T signature) : base(signature)
        {
            // Clipboard here is the Windows Forms one, which needs an STA thread; SetText throws
            // on a null or empty string, and ToMarkdown always yields at least the bold markers.
            CopyMarkdownCommand = new DelegateCommand(() => Clipboard.SetText(ToMarkdown()));
        }

        /// <inheritdoc/>
        public override string ToMarkdown(string prefix = null)
        {
            // A name "Add", condensed name "A" and Id 7 give "**Add** (A) 7"; an empty condensed
            // name leaves a double space.
            string result = $"**{Name}** {CondensedName} {Id}";

            if (!string.IsNullOrEmpty(Description))
                result += $"\n{Description}";

            return result;
        }
    }
}
