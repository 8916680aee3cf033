using System;
using System.Linq;

namespace RENDALOR.Linguistics.Definition
{
    public partial class NativeFunctionDescriptor
    {
        public NativeFunctionDescriptor(string alias, NativeLanguageComponent componentType) : base(alias)
        {
            ComponentType = componentType;
        }

        protected NativeFunctionDescriptor(NativeFunctionDescriptor clonee, bool retainGuid)
            : base(clonee.Alias, retainGuid ? clonee.GUID : Guid.NewGuid())
        {
            Description = clonee.Description;
            Syntax = clonee.Syntax;
            Returns = clonee.Returns;
            ComponentType = clonee.ComponentType;
            Executor = clonee.Executor;
        }
    }

    public partial class SyntacticFunction
    {
        protected internal SyntacticFunction(NativeFunctionDescriptor descriptor)
        {
            Identity = descriptor ?? new NativeFunctionDescriptor();
        }

        /// <summary>
        /// Copies the function with its identity; the syntax is parsed again and its template keeps
        /// the language of the source template.
        /// </summary>
        protected SyntacticFunction(SyntacticFunction clonee)
        {
            Identity = (NativeFunctionDescriptor)clonee.Identity?.Clone(true) ?? new NativeFunctionDescriptor();
            Language = clonee.Language;
            Syntax = CloneSyntax(clonee.Syntax);
            SyntaxMaps = clonee.SyntaxMaps?.Select(m => m?.Clone()).ToList();
        }

        internal static Syntax CloneSyntax(Syntax syntax)
        {
            var clone = syntax?.Clone();
            if (syntax?.Template?.Language != null)
                clone?.Template?.SetLanguage(syntax.Template.Language);
            return clone;
        }
    }

    public partial class LanguageDataType
    {
        protected LanguageDataType(LanguageDataType clonee) : base(clonee)
        {
            DeclarationTemplate = CloneSyntax(clonee.DeclarationTemplate);
            InitializationTemplate = CloneSyntax(clonee.InitializationTemplate);
            IndexationTemplate = clonee.IndexationTemplate;
            CombinedDeclarationInitialization = clonee.CombinedDeclarationInitialization;
        }
    }
}
