/*
 * Base for grammar arguments. It holds Text, the Optional flag and the target Language, and
 * decides validity by first invoking a named validation method over ValidationData when one is
 * set, then checking completeness. The default render methods emit Text when valid; otherwise they
 * emit nothing when Optional, or the missing-argument placeholder when not. SetValidationMethod
 * configures the method to call and substitutes Helpers.AsBoolean when a variable name comes
 * without a method. AddValidationData fills the positional values that method receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Linguistics.Export;
using RENDALOR.Resources;
using RENDALOR.Linguistics.Definition;
using System.Runtime.Serialization;

namespace RENDALOR.Linguistics.Grammar
{
    [DataContract]
    abstract partial class RENDALOR_MetaSyntaxArgument : ICloneable<IHAL_MetaSyntaxArgument>, IHAL_MetaSyntaxArgument
    {
        abstract internal RENDALOR_MetaSyntaxArgument Clone();

        /// <summary>
        /// The explicit interface implementation forwards to the internal abstract Clone, so each
        /// subclass supplies a single copy routine that serves both.
        /// </summary>
        IHAL_MetaSyntaxArgument ICloneable<IHAL_MetaSyntaxArgument>.Clone()
        {
            return Clone();
        }

        public List<object> ValidationData { get; } = new List<object>();

        protected RENDALOR_MetaSyntaxArgument() : base() { }

        [DataMember]
        public bool Optional { get; set; } = false;

        [DataMember]
        public string Text { get; set; } = null;

        public virtual bool IsComplete
        {
            get
            {
                return !string.IsNullOrEmpty(Text);
            }
        }

        [DataMember]
        public MachineLanguage Language { get; set; }

        public virtual bool IsValid
        {
            get
            {
                if (RequiresValidationMethodInvoke)
                {
                    // Helpers.ConvertObjects resolves and runs the named method over
                    // ValidationData; a null or non-bool result becomes a null bool? and counts as
                    // false.
                    var test = Helpers.ConvertObjects(ValidationMethodName, ValidationMethodNamespace, ValidationData, out bool _) as bool?;

                    if (!test.GetValueOrDefault())
                    {
                        return false;
                    }
                }

                return IsComplete;
            }
        }

        [DataMember]
        public virtual string ValidationName { get; set; }
        [DataMember]
        public string ValidationMethodNamespace { get; set; }
        [DataMember]
        public string ValidationMethodName { get; set; }

        public bool RequiresValidationMethodInvoke { get { return !string.IsNullOrEmpty(ValidationMethodName); } }
        public bool RequiresStaticValidationMethodInvoke { get { return !string.IsNullOrEmpty(ValidationMethodNamespace); } }

        /// <summary>
        /// Defaults applied by SetValidationMethod when a variable name is given but no method
        /// name.
        /// </summary>
        private static readonly string DefaultValidationMethodName = nameof(Helpers.AsBoolean);
        private static readonly string DefaultValidationMethodNamespace = typeof(Helpers).FullName;

        /// <summary>
        /// Renders the component to the appropriate code block
        /// </summary>
        /// <returns></returns>
        public virtual CodeBlock RenderToCodeBlock(LanguageExportGraph graph, DeclarationMode declarationMode = DeclarationMode.Inline, SyntacticFunction hostFunction = null, string propertyChain="")
        {
            // We bail out if this isn't valid
            if (!IsValid)
            {
                // If we weren't completely filled out, but we're optional, bail out
                // if we aren't optional, return the missing argument placeholder
                return Optional ? (CodeBlock)null : CodeBlock.FromString(Linguistic.MissingArgument);
            }

            return CodeBlock.FromString(this.Text);
        }

        /// <summary>
        /// Renders a string from the metasyntax
        /// </summary>
        /// <returns></returns>
        public virtual string RenderToString(DeclarationMode declarationMode = DeclarationMode.Inline)
        {
            if (!IsValid)
            {
                // An optional invalid argument renders as an empty string here, whereas
                // RenderToCodeBlock returns null for the same case.
                return Optional ? string.Empty : Linguistic.MissingArgument;
            }

            return Text;
        }

        /// <summary>
        /// A non-negative index pads with nulls up to that slot; e.g. with one item, index 3 adds
        /// nulls at 1 and 2, then obj at 3. An existing slot is overwritten, and a negative index
        /// appends.
        /// </summary>
        public void AddValidationData(object obj, int index = -1)
        {
            if (index >= 0)
            {
                if (ValidationData.Count <= index)
                {
                    for (int i = ValidationData.Count; i < index; i++)
                    {
                        ValidationData.Add(null);
                    }

                    ValidationData.Add(obj);
                    return;
                }

                ValidationData[index] = obj;
                return;
            }

            ValidationData.Add(obj);
        }

        public void SetValidationMethod(string variableName, string methodName, string methodNamespace)
        {
            ValidationMethodName = methodName;
            ValidationMethodNamespace = methodNamespace;
            ValidationName = variableName;

            // The method name and namespace are stored before this check, so an empty variable
            // name keeps whatever was passed, even nothing.
            if (string.IsNullOrEmpty(variableName))
            {
                return;
            }

            // With a variable name but no method name, validity then rests on what AsBoolean
            // returns for ValidationData.
            if (!RequiresValidationMethodInvoke)
            {
                ValidationMethodName = DefaultValidationMethodName;
                ValidationMethodNamespace = DefaultValidationMethodNamespace;
            }
        }

        protected void EnsureValidationMethod()
        {
            if (RequiresValidationMethodInvoke)
            {
                return;
            }
        }
    }
}
