/*
 * Wraps a syntax string in a Syntax object whose MetaTemplate is filled from the extension
 * properties of IExtensible objects and then rendered to text. Setting SyntaxString updates the
 * Syntax and rechecks VariableMap, which maps external property names to template variable names;
 * AddVariableEquivalence adds entries to that map. Render outputs the template as it is when it
 * has no variables, and otherwise fills a clone through AssignToVariables, so the stored template
 * is never filled in place.
 */
namespace RENDALOR.Linguistics.Export
{
    using RENDALOR.Helpers;
    using RENDALOR.Extensibility;
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using Linguistics.Grammar;
    using Linguistics.Definition;
    public class ProcedureTemplate : ICloneable<ProcedureTemplate>
    {
        internal Syntax Syntax { get; set; } = new Syntax();
        internal List<string> OverridableProcedures { get; private set; } = new List<string>();

        /// <summary>
        /// Keys are property names on extensible objects and values are template variable names; an
        /// empty-string value marks a mapping whose target variable no longer exists.
        /// </summary>
        internal Dictionary<string, string> VariableMap { get; private set; } = new Dictionary<string, string>();

        public ProcedureTemplate(string syntax)
        {
            SyntaxString = syntax;
        }

        private ProcedureTemplate(ProcedureTemplate clonee): this(clonee.SyntaxString)
        {
            OverridableProcedures.AddRange(clonee.OverridableProcedures);
        }

        internal MetaTemplate Template => Syntax?.Template;

        public string SyntaxString
        {
            get => Syntax?.OriginalString ?? string.Empty;
            set
            {
                if (Syntax == null)
                {
                    Syntax = new Syntax(value);
                }
                else
                {
                    Syntax.OriginalString = value;
                }

                // Setting new syntax can drop variables, so existing mappings must be rechecked
                // against the new template.
                RegenerateVariableMap();
            }
        }

        public bool IsValid => !string.IsNullOrEmpty(SyntaxString) && (Template != null);

        public bool IsStaticText
        {
            get
            {
                // A null template or null variable collection compares as not equal to zero, so
                // only a template that is present and has no variables of either kind counts as
                // static.
                if ((Template?.ValidationVariables?.Count == 0) &&
                    (Template?.Variables?.Count == 0))
                {
                    return true;
                }

                return false;
            }
        }

        internal void RegenerateVariableMap()
        {
            var dict = new Dictionary<string, string>();
            var existingVars = Template?.Variables?.Keys.ToList() ?? new List<string>();

            foreach(var item in VariableMap)
            {
                dict[item.Key] = existingVars.Contains(item.Value) ? item.Value : "";
            }

            VariableMap = dict;
        }
        
        public bool AddVariableEquivalence(string syntaxName, string equivalentName)
        {
            // Comparing with false means a null template or variable set lets the mapping through;
            // only a known variable set that lacks syntaxName rejects it.
            if ((Template?.Variables?.Keys.Contains(syntaxName)) == false)
            {
                return false;
            }

            // Adding the same equivalentName again replaces its earlier target.
            VariableMap[equivalentName] = syntaxName;

            return true;
        }

        public void AddProcedureOverride(string procedureName) => OverridableProcedures.AddIfUnique(procedureName);

        public void RemoveProcedureOverride(string procedureName) => OverridableProcedures.Remove(procedureName);
        
        internal MetaTemplate AssignToVariables(params IExtensible[] objects)
        {
            MetaTemplate renderedTemplate = null;

            if (objects == null) return null;

            if (Template == null) return null;

            // Working on a clone leaves Template unfilled for later renders with other objects.
            renderedTemplate = Template.Clone();

            for (int i = 0; i < objects.Length; i++)
            {
                var definingObject = objects[i];

                if (!definingObject.IsExtended) continue;

                foreach (var prop in definingObject.ExtensionProperties)
                {
                    var varName = prop.Key.Name;

                    // Example: with VariableMap {"Count" -> "n"}, a property named Count fills
                    // template variable n, while unmapped names are used as they are.
                    if (VariableMap.TryGetValue(varName, out var templateVar))
                    {
                        varName = templateVar;
                    }

                    if (!renderedTemplate.Variables.ContainsKey(varName))
                    {
                        continue;
                    }

                    // The value is looked up by the property's own name, because varName may now
                    // hold the mapped template name.
                    renderedTemplate.AssignToVariables(varName, definingObject.ExtensionProperties[prop.Key.Name]);
                }
            }

            return renderedTemplate;
        }

        public string Render(params IExtensible[] objects) => Render(DeclarationMode.Inline, objects);

        public string Render(DeclarationMode declarationMode, params IExtensible[] objects)
        {
            if (IsStaticText)
            {
                return Template.RenderToString(declarationMode);
            }

            var template = AssignToVariables(objects);

            return template.RenderToString(declarationMode);
        }

        public ProcedureTemplate Clone() => new ProcedureTemplate(this);

        public static implicit operator ProcedureTemplate(string syntax) => new ProcedureTemplate(syntax);
    }
}
