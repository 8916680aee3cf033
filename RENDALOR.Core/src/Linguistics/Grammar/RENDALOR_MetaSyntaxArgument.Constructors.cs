using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Linguistics.Grammar
{
    // Copy constructors used by the Clone methods of the template arguments. Arguments are copied
    // deeply; the data assigned while rendering is not.

    abstract partial class RENDALOR_MetaSyntaxArgument
    {
        protected RENDALOR_MetaSyntaxArgument(RENDALOR_MetaSyntaxArgument clonee) : this()
        {
            Optional = clonee.Optional;
            Text = clonee.Text;
            Language = clonee.Language;
            ValidationName = clonee.ValidationName;
            ValidationMethodNamespace = clonee.ValidationMethodNamespace;
            ValidationMethodName = clonee.ValidationMethodName;
        }

        internal static List<IHAL_MetaSyntaxArgument> CloneAll(IEnumerable<IHAL_MetaSyntaxArgument> arguments)
            => arguments?.Select(a => a?.Clone()).ToList() ?? new List<IHAL_MetaSyntaxArgument>();
    }

    internal partial class RENDALOR_MetaArrayArgument
    {
        internal RENDALOR_MetaArrayArgument(RENDALOR_MetaArrayArgument clonee) : base(clonee)
        {
            Values = CloneAll(clonee.Values);
            StateChanged = clonee.StateChanged;
            IsStateChange = clonee.IsStateChange;
            ArraySeparator = clonee.ArraySeparator;
        }
    }

    internal partial class RENDALOR_MetaGroupArgument
    {
        internal RENDALOR_MetaGroupArgument(RENDALOR_MetaGroupArgument clonee) : base(clonee)
        {
            Values = CloneAll(clonee.Values);
            IsStateChange = clonee.IsStateChange;
        }
    }

    partial class RENDALOR_MetaSwappableArgument
    {
        internal RENDALOR_MetaSwappableArgument(RENDALOR_MetaSwappableArgument clonee) : base(clonee)
        {
            Values = CloneAll(clonee.Values);
            StateChanged = clonee.StateChanged;
            IsStateChange = clonee.IsStateChange;
        }
    }

    partial class RENDALOR_MetaLinkSyntax
    {
        internal RENDALOR_MetaLinkSyntax(RENDALOR_MetaLinkSyntax clonee) : base(clonee)
        {
            RequiresLinkAtStart = clonee.RequiresLinkAtStart;
            RequiresLinkAtEnd = clonee.RequiresLinkAtEnd;
            _linkedAtStart = clonee._linkedAtStart;
            _linkedAtEnd = clonee._linkedAtEnd;
        }
    }

    internal partial class RENDALOR_MetaCompleteArgument
    {
        internal RENDALOR_MetaCompleteArgument(RENDALOR_MetaCompleteArgument clonee) : base(clonee)
        {
            _validationName = clonee._validationName;
            StateChanged = clonee.StateChanged;
            PreSyntax = (RENDALOR_MetaSyntaxString)clonee.PreSyntax?.Clone();
            PostSyntax = (RENDALOR_MetaSyntaxString)clonee.PostSyntax?.Clone();
            Name = clonee.Name;
            IsStateChange = clonee.IsStateChange;
            VariableType = clonee.VariableType;
            DefaultValue = clonee.DefaultValue;
            MethodNamespace = clonee.MethodNamespace;
            MethodName = clonee.MethodName;
            InlineOverride = clonee.InlineOverride;
            ArraySeparator = clonee.ArraySeparator;
            ArrayCount = clonee.ArrayCount;
        }
    }

    public partial class MetaTemplate
    {
        /// <summary>
        /// Copies the arguments and the language; the variable lookups are built again for the copy.
        /// </summary>
        internal MetaTemplate(MetaTemplate clonee) : this()
        {
            Arguments = RENDALOR_MetaSyntaxArgument.CloneAll(clonee.Arguments);
            Language = clonee.Language;
            if (clonee.Variables != null)
                BuildTemplate();
        }
    }
}
