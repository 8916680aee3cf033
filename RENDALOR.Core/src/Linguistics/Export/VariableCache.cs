/*
 * Tracks the linguistic variables produced for each language data type, a per-type count of
 * unnamed variables, and which identifiers share each name, so that repeated names get numeric
 * suffixes. Each of the three views reads from the top of its own stack while a nested cache is
 * entered, and otherwise from root dictionaries created on first use. EnterNestedCache pushes
 * another cache's dictionaries by reference, so work done while nested lands in that cache, and
 * ExitNestedCache must pop once per entry. Initialize must run before ReferenceObject, which uses
 * the language to convert objects.
 */
using RENDALOR.Helpers;
using RENDALOR.Linguistics.Definition;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Linguistics.Export
{
    internal class VariableCache
    {
        private Dictionary<LanguageDataType, List<RENDALOR_LinguisticVariable>> _variables;
        private Dictionary<LanguageDataType, int> _unnamedVariableCounts;
        private Dictionary<string, List<IdentifierCodeBlock>> _variableNameCounts;

        private Stack<Dictionary<LanguageDataType, List<RENDALOR_LinguisticVariable>>> _variableSubsets = new Stack<Dictionary<LanguageDataType, List<RENDALOR_LinguisticVariable>>>();
        private Stack<Dictionary<LanguageDataType, int>> _unnamedVariableCountsSubsets = new Stack<Dictionary<LanguageDataType, int>>();
        private Stack<Dictionary<string, List<IdentifierCodeBlock>>> _variableNameCountsSubsets = new Stack<Dictionary<string, List<IdentifierCodeBlock>>>();

        internal MachineLanguage Language { get; private set; }
        /// <summary>
        /// Choosing the stack top here lets every method below work on the active scope without
        /// knowing whether it is nested.
        /// </summary>
        internal Dictionary<LanguageDataType, List<RENDALOR_LinguisticVariable>> Variables => 
            _variableSubsets.Any() ? _variableSubsets.Peek() : _variables ?? (_variables = new Dictionary<LanguageDataType, List<RENDALOR_LinguisticVariable>>());
        internal Dictionary<LanguageDataType, int> UnnamedVariableCounts => _unnamedVariableCountsSubsets.Any() ? _unnamedVariableCountsSubsets.Peek() : _unnamedVariableCounts ?? (_unnamedVariableCounts = new Dictionary<LanguageDataType, int>());
        internal Dictionary<string, List<IdentifierCodeBlock>> VariableNameCounts =>
            _variableNameCountsSubsets.Any() ? _variableNameCountsSubsets.Peek() : _variableNameCounts ?? (_variableNameCounts = new Dictionary<string, List<IdentifierCodeBlock>>());

        public void Initialize(MachineLanguage language)
        {
            Language = language;

            foreach (var dataType in language.DataTypes)
            {
                // Types without syntax maps get no list here; ReferenceObject creates one on
                // demand.
                if (dataType?.SyntaxMaps == null) continue;

                // Assigning replaces any list already present for the type, so a repeated call
                // discards variables referenced before it.
                Variables[dataType] = new List<RENDALOR_LinguisticVariable>();

                var presets = dataType.SyntaxMaps.SelectMany(map => map.Presets);

                foreach (var preset in presets)
                {
                    Variables[dataType].Add(new RENDALOR_LinguisticVariable(dataType, preset.Value, preset.Key));
                }
            }
        }

        public void EnterNestedCache(VariableCache nestedCache)
        {
            // All three stacks are pushed and popped together so that the three views always come
            // from the same cache.
            _variableSubsets.Push(nestedCache.Variables);
            _unnamedVariableCountsSubsets.Push(nestedCache.UnnamedVariableCounts);
            _variableNameCountsSubsets.Push(nestedCache.VariableNameCounts);
        }

        public void ExitNestedCache()
        {
            _variableSubsets.Pop();
            _unnamedVariableCountsSubsets.Pop();
            _variableNameCountsSubsets.Pop();
        }

        internal RENDALOR_LinguisticVariable ReferenceObject(object obj, LanguageDataType dataType, out bool existing)
        {
            List<RENDALOR_LinguisticVariable> variableCache = null;

            if (!Variables.TryGetValue(dataType, out variableCache))
            {
                Variables[dataType] = variableCache = new List<RENDALOR_LinguisticVariable>();
            }

            // Conversion happens before matching, so CanMerge compares against the language's form
            // of the object.
            obj = Language.CastToLinguisticFormalism(obj);

            // The first mergeable variable wins; existing tells the caller whether it got a reused
            // variable or a new one that was just added to the list.
            var existingVariable = variableCache.FirstOrDefault(v => v.CanMerge(obj));
            existing = existingVariable != null;

            if (!existing)
            {
                var newVar = new RENDALOR_LinguisticVariable(dataType, obj);
                variableCache.Add(newVar);
                return newVar;
            }

            return existingVariable;
        }

        internal void IncrementName(string name, IdentifierCodeBlock identifier, bool forceNumbering = false)
        {
            List<IdentifierCodeBlock> matchingIdentifiers;

            if (!VariableNameCounts.TryGetValue(name, out matchingIdentifiers))
            {
                VariableNameCounts[name] = matchingIdentifiers = new List<IdentifierCodeBlock>();

                if (forceNumbering)
                {
                    // Trimming zeros first keeps the suffix to a single zero, e.g. "item00"
                    // becomes "item0".
                    name = name.TrimEnd('0') + "0";
                }
                else if (!string.IsNullOrEmpty(identifier.Value))
                {
                    // Without forced numbering, an identifier seen for the first time keeps any
                    // value it already has.
                    name = identifier.Value;
                }
            }
            else
            {
                // An identifier already registered under this name keeps its current value.
                if (matchingIdentifiers.Contains(identifier)) return;

                // Example: a second "item" renames the first identifier to "item0" and itself
                // becomes "item1"; a third becomes "item2" and leaves the others alone.
                if (matchingIdentifiers.Count == 1)
                {
                    var matchingIdentifier = matchingIdentifiers[0];
                    matchingIdentifier.Value = matchingIdentifier.Value.TrimEnd('0') + "0";
                }

                name = string.Format("{0}{1}", name, matchingIdentifiers.Count);
            }

            matchingIdentifiers.Add(identifier);

            identifier.Value = name.ApplyStringConvention(RENDALOR.Helpers.StringConvention.Camel);
        }

        internal void Remove(RENDALOR_LinguisticVariable variable)
        {
            Variables[variable.DataType].Remove(variable);

            if (string.IsNullOrEmpty(variable.OriginalName)) return;
            
            if (VariableNameCounts.TryGetValue(variable.OriginalName, out var matchingIdentifiers))
            {
                matchingIdentifiers.Remove(variable.Identifier);

                if (matchingIdentifiers.Count == 0)
                {
                    // Dropping the empty entry makes the next IncrementName with this name treat
                    // it as a first occurrence again.
                    VariableNameCounts.Remove(variable.OriginalName);
                }
            }
        }

    }
}
