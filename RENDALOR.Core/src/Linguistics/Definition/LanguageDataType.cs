/*
 * Describes a language data type as a syntactic function that also carries declaration,
 * initialization and index-based naming templates. Complete decides whether the type has enough
 * syntax to be used, AvailableVariableNames gathers variable names from the base and both
 * templates, and GetAliasFromIndex fills the indexation template with a number. BuildTemplates
 * builds the inherited templates before the declaration and initialization ones.
 */
using RENDALOR.Alerts;
using RENDALOR.Linguistics.Grammar;
using RENDALOR.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace RENDALOR.Linguistics.Definition
{
    [DataContract]
    public partial class LanguageDataType : SyntacticFunction
    {
        /// <summary>
        /// Reconstruct a <see cref="LanguageDataType"/> with a null <see cref="NativeFunctionDescriptor"/>.
        /// </summary>
        internal LanguageDataType() { }
        public LanguageDataType(string alias) : base(descriptor:new NativeFunctionDescriptor(alias, NativeLanguageComponent.DataType)) { }
        /// <summary>
        /// This is the inherited Syntax under another name, so setting either one changes both.
        /// </summary>
        public Syntax InlineDeclarationTemplate { get => Syntax; set => Syntax = value; }
        [DataMember]
        public Syntax DeclarationTemplate { get; set; } = new Syntax();
        [DataMember]
        public Syntax InitializationTemplate { get; set; } = new Syntax();
        [DataMember]
        public string IndexationTemplate { get; set; }
        [DataMember]
        public bool CombinedDeclarationInitialization { get; set; }
        internal string NativeType => Identity.Alias;
        /// <summary>
        /// At least one syntax map is required, plus one way to declare: the combined flag, a valid
        /// inline template, or a declaration template with a non-null Template that is valid
        /// together with a valid initialization template.
        /// </summary>
        public override bool Complete
        {
            get
            {
                return
                    SyntaxMaps?.Count>0 &&(
                    CombinedDeclarationInitialization ||
                    (InlineDeclarationTemplate?.IsValid??false) ||
                    (DeclarationTemplate.Template != null && DeclarationTemplate.IsValid
                    && InitializationTemplate.IsValid));
            }
        }

        internal override List<string> AvailableVariableNames
        {
            get
            {
                // Null sources add nothing, and Concat keeps duplicate names.
                return
                    (base.AvailableVariableNames ?? Enumerable.Empty<string>())
                    .Concat(InitializationTemplate?.Template?.Variables?.Keys ?? Enumerable.Empty<string>())
                    .Concat(DeclarationTemplate?.Template?.Variables?.Keys ?? Enumerable.Empty<string>())
                    .Concat(InitializationTemplate?.Template?.ValidationVariables?.Keys ?? Enumerable.Empty<string>())
                    .Concat(DeclarationTemplate?.Template?.ValidationVariables?.Keys ?? Enumerable.Empty<string>())
                    .ToList();
            }
        }
        public virtual string GetAliasFromIndex(int index)
        {
            // A null or empty template means this type cannot be named by index.
            if (string.IsNullOrEmpty(IndexationTemplate))
                throw new ArgumentInvalidAlert($"{ NativeType} variables do not support index-based renaming. Please use a full alias, e.g. TOOL[3], if renaming is required.", "index");
            // For a template "TOOL[{n}]", where n is the IndexName resource, index 3 gives
            // "TOOL[3]".
            return IndexationTemplate.Replace($"{{{Resources.Linguistic.IndexName}}}", index.ToString());
        }
        public override SyntacticFunction Clone()
        {
            return new LanguageDataType(this);
        }
        internal override void BuildTemplates()
        {
            base.BuildTemplates();
            // Null templates or template bodies are skipped.
            DeclarationTemplate?.Template?.BuildTemplate();
            InitializationTemplate?.Template?.BuildTemplate();
        }
    }
}
