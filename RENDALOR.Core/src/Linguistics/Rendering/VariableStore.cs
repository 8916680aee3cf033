/*
 * Collects variables per declared type, merging equal ones so each distinct value is kept once.
 * After collection, it appends numbers to clashing identifiers so that rendered names differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Linguistics.Rendering
{
    public class VariableStore
    {
        /// <summary>
        /// The key is the generic type argument used at declaration, not necessarily the runtime
        /// type.
        /// </summary>
        public Dictionary<Type, List<Variable>> Variables = new Dictionary<Type, List<Variable>>();
        internal Dictionary<string, List<Variable>> VariableNameCounts = new Dictionary<string, List<Variable>>();
        internal Dictionary<Type, int> UnnamedVariableCounts = new Dictionary<Type, int>();
        public TDataType DeclareVariable<TDataType>(TDataType variable, out bool existing) where TDataType : Variable
        {
            // Sub-variables are declared first, so they are added ahead of the variable that uses
            // them.
            variable.DeclareSubVariables(this);
            var type = typeof(TDataType);
            List<Variable> list;
            if (!Variables.TryGetValue(type, out list))
            {
                Variables[type] = list = new List<Variable>();
            }

            // Equality is decided by the variable's Equals. On a duplicate, callers get the stored
            // instance and should use it in place of their own.
            TDataType val = list.OfType<TDataType>().FirstOrDefault(v => v.Equals(variable));
            existing = val != null;
            if (!existing)
            {
                list.Add(variable);
                return variable;
            }
            else return val;
        }

        public void EnsureUniqueNames(bool perType = false)
        {
            // A single map is shared across all types unless perType is set. In that case a fresh
            // map starts for each type, and equal names in different types may coexist.
            var variableNameCounts = new Dictionary<string, List<Variable>>();
            foreach (var variableTypes in Variables)
            {
                if (perType)
                {
                    variableNameCounts = new Dictionary<string, List<Variable>>();
                }
                
                foreach (var variable in variableTypes.Value)
                {
                    // Variables with an alias override keep their name
                    if (variable.HasIdentifierOverride) continue;

                    if (!variableNameCounts.TryGetValue(variable.Identifier, out var list))
                    {
                        variableNameCounts[variable.Identifier] = new List<Variable>() { variable };
                    }
                    else
                    {
                        // If there is only one named variable in the list already, we need to update it to have a number on the end
                        if (list.Count == 1 && !variable.Identifier.Equals(variable.TypeName))
                        {
                            list[0].Identifier += "0";
                        }

                        // Then, update this variable to have a number on the end
                        variable.Identifier += list.Count;
                        list.Add(variable);
                    }
                }
            }
        }
    }
}
