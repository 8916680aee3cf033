using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using RENDALOR.Units;

namespace RENDALOR.Linguistics.Definition
{
    /// <summary>
    /// A programming language of a machine: its settings, data types, functions and flow controls,
    /// from which procedures are exported as code.
    /// </summary>
    [DataContract]
    public class MachineLanguage
    {
        private LanguageGraph _functionGraph;
        private LanguageGraph _flowControlGraph;

        public MachineLanguage()
        {
        }

        public MachineLanguage(LanguageIdentifier identity, LanguageSettings settings = null)
        {
            Identity = identity;
            Settings = settings ?? new LanguageSettings();
        }

        [DataMember]
        public LanguageIdentifier Identity { get; set; } = new LanguageIdentifier("Unknown");

        [DataMember]
        public LanguageSettings Settings { get; set; } = new LanguageSettings();

        /// <summary>
        /// The data types, in declaration order.
        /// </summary>
        [DataMember]
        public List<LanguageDataType> DataTypes { get; set; } = new List<LanguageDataType>();

        /// <summary>
        /// The functions that actions are rendered with.
        /// </summary>
        [DataMember]
        public List<SyntacticFunction> Functions { get; set; } = new List<SyntacticFunction>();

        /// <summary>
        /// The flow controls that procedure edges are rendered with.
        /// </summary>
        [DataMember]
        public List<SyntacticFunction> FlowControls { get; set; } = new List<SyntacticFunction>();

        /// <summary>
        /// Built from the complete functions on first use.
        /// </summary>
        public LanguageGraph FunctionGraph => _functionGraph ?? (_functionGraph = LanguageGraph.Generator.Build(Functions));

        /// <summary>
        /// Built from the complete flow controls on first use.
        /// </summary>
        public LanguageGraph FlowControlGraph => _flowControlGraph ?? (_flowControlGraph = LanguageGraph.Generator.Build(FlowControls));

        private RENDALOR_LanguageCommentCapability CommentCapability => Helpers.CommentCapability(Settings);

        public bool SupportsComments => (CommentCapability & (RENDALOR_LanguageCommentCapability.SingleLine | RENDALOR_LanguageCommentCapability.MultiLine)) != 0;

        public bool SupportsMultiLineComments => CommentCapability.HasFlag(RENDALOR_LanguageCommentCapability.MultiLine);

        public bool RequiresSingleLineCommentClose => CommentCapability.HasFlag(RENDALOR_LanguageCommentCapability.SingleLineClose);

        public bool RequiresMultiLineCommentClose => CommentCapability.HasFlag(RENDALOR_LanguageCommentCapability.MultiLineClose);

        /// <summary>
        /// Drops the built graphs, so that they are built again from the current functions.
        /// </summary>
        public void ResetGraphs()
        {
            _functionGraph = null;
            _flowControlGraph = null;
        }

        /// <summary>
        /// Finds the data type by its native name.
        /// </summary>
        public LanguageDataType GetDataType(string nativeType)
        {
            if (string.IsNullOrEmpty(nativeType))
                return null;

            StringComparison comparison = Settings?.IsCaseSensitive ?? false ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            return DataTypes.FirstOrDefault(d => d != null && string.Equals(d.NativeType, nativeType, comparison));
        }

        /// <summary>
        /// Makes a word usable as an identifier of this language: characters the language does
        /// not allow are replaced by <paramref name="replacement"/>, a word starting with a digit
        /// is prefixed with it, the word is cut to the maximum alias length, and a reserved word
        /// gets <paramref name="reservedSuffix"/> appended.
        /// </summary>
        public string EnsureWordLegality(string word, string replacement = "_", string reservedSuffix = "_")
        {
            if (string.IsNullOrEmpty(word))
                return word;

            replacement = replacement ?? string.Empty;
            string allowed = Settings?.AliasCharacters;

            var result = new StringBuilder(word.Length);
            foreach (char c in word)
            {
                bool legal = string.IsNullOrEmpty(allowed)
                    ? char.IsLetterOrDigit(c) || c == '_'
                    : char.IsLetterOrDigit(c) || allowed.IndexOf(c) >= 0;
                result.Append(legal ? c.ToString() : replacement);
            }

            if (result.Length > 0 && char.IsDigit(result[0]))
                result.Insert(0, replacement);

            string legalWord = result.ToString();
            int maxLength = Settings?.MaxAliasLength ?? -1;
            string suffix = reservedSuffix ?? string.Empty;

            if (maxLength > 0 && legalWord.Length > maxLength)
                legalWord = legalWord.Substring(0, maxLength);

            if (IsReservedWord(legalWord))
            {
                if (maxLength > 0 && legalWord.Length + suffix.Length > maxLength)
                    legalWord = legalWord.Substring(0, Math.Max(0, maxLength - suffix.Length));
                legalWord += suffix;
            }

            return legalWord;
        }

        /// <summary>
        /// Whether the word is a reserved word of this language, with case counting only in case
        /// sensitive languages (reserved words of the others are stored in lower case).
        /// </summary>
        public bool IsReservedWord(string word)
        {
            if (string.IsNullOrEmpty(word) || Settings?.ReservedWords == null)
                return false;

            return Settings.ReservedWords.Contains(Settings.IsCaseSensitive ? word : word.ToLowerInvariant());
        }

        /// <summary>
        /// Brings a value into the formalism this language uses for its kind (see
        /// <see cref="LanguageSettings.Formalisms"/>): a unitized value is expressed in the unit of
        /// its category, any other value is converted by the conversion operator to the first
        /// formalism type that has one. Other values are returned as they are.
        /// </summary>
        public object CastToLinguisticFormalism(object obj)
        {
            if (obj == null || Settings?.Formalisms == null)
                return obj;

            Type sourceType = obj.GetType();
            ICollection<Type> formalisms = Settings.Formalisms.Values;

            if (formalisms.Contains(sourceType))
                return obj;

            foreach (Type formalism in formalisms.Where(f => f != null))
            {
                if (obj is IUnitizedValue unitized)
                {
                    if (!typeof(IUnitizedValue).IsAssignableFrom(formalism))
                        continue;

                    var unit = (IUnitizedValue)Activator.CreateInstance(formalism);
                    if (unit.CategoryType != unitized.CategoryType)
                        continue;

                    return unit.ReassignClone(unit.ConvertFromSystemUnitFromInstance(unitized.InSystemUnits()));
                }

                MethodInfo conversion = FindConversion(sourceType, formalism);
                if (conversion != null)
                    return conversion.Invoke(null, new[] { obj });
            }

            return obj;
        }

        private static MethodInfo FindConversion(Type source, Type target)
        {
            return source.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Concat(target.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit")
                                     && m.ReturnType == target
                                     && m.GetParameters().Length == 1
                                     && m.GetParameters()[0].ParameterType.IsAssignableFrom(source));
        }

        /// <summary>
        /// Points every template of this language (settings, data types, functions and flow
        /// controls) at this language; run after loading a language.
        /// </summary>
        public void SetTemplateLanguages()
        {
            Settings?.ProcedureCallSyntax?.Template?.SetLanguage(this);
            Settings?.LongProcedureCallSyntax?.Template?.SetLanguage(this);

            foreach (LanguageDataType dataType in DataTypes.Where(d => d != null))
            {
                dataType.DeclarationTemplate?.Template?.SetLanguage(this);
                dataType.InitializationTemplate?.Template?.SetLanguage(this);
            }

            foreach (SyntacticFunction function in DataTypes.Concat(Functions).Concat(FlowControls).Where(f => f != null))
            {
                function.Language = Identity;
                function.Syntax?.Template?.SetLanguage(this);
            }

            ResetGraphs();
        }

        public override string ToString() => Identity?.ToString();
    }
}
