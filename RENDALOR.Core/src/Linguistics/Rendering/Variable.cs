/*
 * Base for values that an exporter writes either inline at each use or as a named declaration. The
 * identifier is fixed when the alias is set in the constructor. Alias syntax can supply an
 * explicit name, an index, or a flag that suppresses the declaration. RenderReference and
 * RequiresDeclaration both read the exporter's DeclarationMode against the variable's Inlinable
 * and Declarable flags, so the two stay consistent about whether a declaration is emitted.
 */
using RENDALOR.Helpers;
using RENDALOR.Linguistics.Export;
using System;

namespace RENDALOR.Linguistics.Rendering
{
    public abstract class Variable
    {
        private bool _skipDeclaration;

        public abstract string TypeName { get; }

        /// <summary>
        /// SetAlias runs from the base constructor and calls the virtual TypeName and
        /// GetAliasFromIndex. Their overrides therefore run before the subclass's own constructor
        /// body and field initialisers.
        /// </summary>
        protected Variable(string alias)
        {
            this.SetAlias(alias);
        }

        protected Variable(IIdentifiable creator) : this(creator.Identity.Alias)
        {

        }

        public string Identifier { get; set; }
        internal string OriginalName { get; private set; }
        internal bool HasIdentifierOverride { get; private set; }
        public virtual bool Inlinable => false;
        public virtual bool Declarable => false;

        public virtual void DeclareSubVariables(VariableStore store) { }
        public virtual string RenderDeclaration(ILanguageExporter exporter) => null;
        public virtual string RenderInitialization(ILanguageExporter exporter) => null;
        public virtual string RenderInline(ILanguageExporter exporter) => null;

        public virtual string RenderReference(ILanguageExporter exporter)
        {
            // The exporter's preferred mode is tried first, then whichever form the variable
            // supports. Example: an inline-only variable under Predeclaration fails both mode
            // checks and then renders inline through the Inlinable fallback.
            if (WillInline(exporter)) return this.RenderInline(exporter);
            else if (this.WillDeclare(exporter)) return this.RenderIdentifier(exporter);
            else if (this.Inlinable) return this.RenderInline(exporter);
            else if (this.Declarable) return this.RenderIdentifier(exporter);
            else throw new NotImplementedException($"{GetType().FullName} cannot be exported in-line or through declaration. This is an implementation error.");
        }

        protected virtual string RenderIdentifier(ILanguageExporter exporter)
        {
            return this.Identifier;
        }

        public bool RequiresDeclaration(ILanguageExporter exporter)
        {
            // A skip flag parsed from the alias suppresses the declaration in every mode. A
            // declarable variable still needs one in any mode other than Inline when it can't be
            // inlined.
            if (!_skipDeclaration)
            {
                if (this.WillDeclare(exporter)) return true;
                else if (this.Declarable) return !this.WillInline(exporter);
                else return false;
            }
            else return false;
        }

        private protected virtual bool WillDeclare(ILanguageExporter exporter)
        {
            return this.Declarable && exporter.DeclarationMode == DeclarationMode.Predeclaration;
        }

        private protected virtual bool WillInline(ILanguageExporter exporter)
        {
            return this.Inlinable && exporter.DeclarationMode == DeclarationMode.Inline;
        }

        /// <summary>
        /// Subclasses that accept index aliases override this to build the identifier. This base
        /// version rejects any index.
        /// </summary>
        protected virtual string GetAliasFromIndex(int index)
        {
            throw new Alerts.ArgumentInvalidAlert($"{GetType().FullName} variables do not support index-based renaming. Please use a full alias, e.g. TOOL[3], if renaming is required.", nameof(index));
        }

        protected void SetAlias(string alias)
        {
            OriginalName = alias;
            // With no alias, the type name serves as both identifier and original name.
            // EnsureUniqueNames relies on this equality to recognise unnamed variables.
            if (string.IsNullOrEmpty(OriginalName))
            {
                this.Identifier = this.TypeName;
                OriginalName = this.TypeName;
            }
            else
            {
                // This Pascal-cased alias is kept unless the alias parses into a name or an index.
                this.Identifier = StringHelpers.ApplyStringConvention(OriginalName, StringConvention.Pascal);
                if (Helpers.TryParseAlias(OriginalName, out var hasName, out var name, out var hasIndex, out var index, out _skipDeclaration))
                {
                    HasIdentifierOverride = hasName | hasIndex;
                    if (hasIndex)
                    {
                        this.Identifier = this.GetAliasFromIndex(index);
                    }
                    else if (hasName)
                    {
                        if (_skipDeclaration)
                        {
                            // A variable that won't be declared keeps its given name verbatim,
                            // apart from trimming, because it must match something that already
                            // exists.
                            this.Identifier = name.Trim();
                        }
                        else
                        {
                            this.Identifier = StringHelpers.ApplyStringConvention(name, StringConvention.Pascal);
                        }
                    }
                }
            }
        }
    }
}
