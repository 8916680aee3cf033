using RENDALOR.Reflection;
using System;

namespace RENDALOR.UI.WPF.ViewModels.Debugging.Functions
{
    /// <summary>
    /// A wrapped view model for a parameter.
    /// </summary>
    public class VM_Parameter : VM_SignatureBase<ParameterSignature>
    {
        /// <summary>
        /// Gets whether the parameter has a default.
        /// </summary>
        public bool HasDefault => Signature.HasDefault;

        /// <summary>
        /// Gets the local default of the parameter.
        /// </summary>
        public object Default => Signature.Default;

        /// <summary>
        /// Gets the type of the parameter.
        /// </summary>
        public object Type => !Signature.IsCollection ? (object)Signature.Type.Name : $"[{Signature.ElementType.Name}]";

        /// <summary>
        /// Gets whether the signature is an output.
        /// </summary>
        public bool IsOutput => Signature.IsOutParameter;

        /// <inheritdoc/>
        public VM_Parameter(ParameterSignature signature) : base(signature)
        {
        }

        /// <inheritdoc/>
        public override string ToString() => Signature.ToString();

        /// <inheritdoc/>
        public override string ToMarkdown(string prefix = null)
        {
            string defaultValue = "";
            string icon = "";
            string typePrefix = "";
            string strike = "";
            string result = "";

            if (Signature.IsHidden)
            {
                // Hidden parameters are struck through on both the header and description lines,
                // so each line opens and closes its own marker.
                strike = "~~";
            }

            if (HasDefault)
            {
                // The default is formatted through its ToString; a null default renders as "  **"
                // before stripping, which leaves "  ".
                defaultValue = $" *{Default}*";
            }
            else
            {
                // The arrow marks a required parameter, one with no default.
                icon = "→ ";
            }

            if (IsOutput)
            {
                typePrefix = "⇒ ";
            }

            // Stars are stripped from the default text so they cannot close the bold or italic
            // early; a required, visible output "x" with no condensed name gives "> **→ ⇒ x** \n".
            result += prefix + "> " + strike + "**" + icon + typePrefix + Name + "** " + CondensedName + defaultValue.Replace("**", "") + strike + "\n";

            if (!string.IsNullOrEmpty(Description))
                result += prefix + "> " + strike + Description + strike + "\n";

            return result;
        }
    }
}
