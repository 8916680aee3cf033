/*
 * Builds a tree of variable definitions that ties an object's properties, or a declared type, to
 * named template variables. Each node holds a comma-separated variable spec, a state, an optional
 * property descriptor and child nodes for nested properties. AssignToTemplate walks this tree
 * alongside an object graph: it reads each child's property from the parent's object and pushes
 * converted values into a MetaTemplate. Compare walks the same tree to test two objects for
 * equality on the active members. The cleanup methods prune unused branches and reset states.
 * Setting VariableName drops the cached parses of the spec and re-derives the state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using RENDALOR.Extensibility;
using RENDALOR.Linguistics.Grammar;

namespace RENDALOR.Linguistics.Definition
{
    [DataContract]
    public class SyntaxVariableDefinition : Extensible, ICloneable<SyntaxVariableDefinition>
    {
        string _variableName = string.Empty;
        /// <summary>
        /// Lazy caches parsed from VariableName by the properties below; null means not yet
        /// computed, and the VariableName setter nulls them again so the next read reparses.
        /// </summary>
        string[] _variableInputs;
        string[] _variableNames;
        bool? _requiresMethodInvoke;
        RENDALOR_VariableState _variableState = RENDALOR_VariableState.Unset;
        PropertyDescriptor _propertyKey;
        TypeInfo _typeOverride;
        List<SyntaxVariableDefinition> _subVariables = new List<SyntaxVariableDefinition>();

        public SyntaxVariableDefinition(){}
        /// <summary>
        /// Copies the defining fields and clones every sub-variable, so the copy's tree can be
        /// edited without touching the original; the caches are left null and rebuild from the
        /// copied name.
        /// </summary>
        protected internal SyntaxVariableDefinition(SyntaxVariableDefinition clonee)
        {
            _variableName = clonee.VariableName;
            _variableState = clonee.VariableState;
            _propertyKey = clonee.PropertyKey;
            _typeOverride = clonee.TypeOverride;
            _subVariables = clonee.SubVariables.Select(sV => sV.Clone()).ToList();
        }

        [DataMember]
        public string VariableName
        {
            get { return _variableName; }
            set
            {
                // Ordinal comparison, so a change of case alone still counts as a new name and
                // triggers the notifications and state switch.
                if(!string.Equals(_variableName, value, StringComparison.Ordinal))
                {
                    _variableName = value;
                    OnPropertyChanged(nameof(VariableInputs));
                    OnPropertyChanged(nameof(VariableNames));
                    OnPropertyChanged(nameof(RequiresMethodInvoke));
                    OnPropertyChanged(nameof(VariableName));

                    // A non-empty name forces the state to Variable even if it was Constraint; an
                    // empty name falls back to Ignore unless a sub-variable is still in use.
                    VariableConstraintSwitch();
                    _variableInputs = null;
                    _variableNames = null;
                    _requiresMethodInvoke = null;
                }
            }
        }

        /// <summary>
        /// Strips all spaces, splits on commas and drops empty entries, e.g. "a@1, b,," gives
        /// ["a@1", "b"].
        /// </summary>
        internal string[] VariableInputs => _variableInputs ?? (_variableInputs = VariableName.Replace(" ", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(str => str.Trim()).ToArray());
        /// <summary>
        /// Keeps only the text before the first '@' of each input, so ["a@1", "b@Fmt"] gives ["a",
        /// "b"].
        /// </summary>
        internal string[] VariableNames => _variableNames ?? (_variableNames = VariableInputs.Select(s => s.Split('@')[0]).ToArray());
        /// <summary>
        /// True when some input has an '@' segment that is not an integer: "a@2" gives false
        /// because the suffix is only an index, while "a@ToUpper" gives true.
        /// </summary>
        internal bool RequiresMethodInvoke => _requiresMethodInvoke ?? (_requiresMethodInvoke = VariableInputs.Any(i => i.Contains("@") && i.Split('@').Skip(1).Any(p => !int.TryParse(p, out int n)))).Value;

        [DataMember]
        public RENDALOR_VariableState VariableState
        {
            get { return _variableState; }
            set
            {
                if(_variableState != value)
                {
                    _variableState = value;
                    // Active is derived from the state, so its listeners are told as well.
                    OnPropertyChanged(nameof(Active));
                    OnPropertyChanged(nameof(VariableState));
                }
            }
        }

        [DataMember]
        public PropertyDescriptor PropertyKey
        {
            get { return _propertyKey; }
            set
            {
                if(!Equals(_propertyKey, value))
                {
                    _propertyKey = value;
                    // Type prefers the property's type over TypeOverride, so changing either key
                    // can change Type.
                    OnPropertyChanged(nameof(Type));
                    OnPropertyChanged(nameof(PropertyKey));
                }
            }
        }

        [DataMember]
        public TypeInfo TypeOverride
        {
            get { return _typeOverride; }
            set
            {
                if(!Equals(_typeOverride, value))
                {
                    _typeOverride = value;
                    OnPropertyChanged(nameof(Type));
                    OnPropertyChanged(nameof(TypeOverride));
                }
            }
        }

        /// <summary>
        /// The current active type, will defult back to the TypeOverride if no Property is available
        /// </summary>
        public TypeInfo Type => PropertyKey?.PropertyType?.GetTypeInfo() ?? TypeOverride;

        [DataMember]
        public List<SyntaxVariableDefinition> SubVariables
        {
            get { return _subVariables; }
            set
            {
                // Reference equality, so assigning a different list with the same items still
                // raises the notification.
                if(!Equals(_subVariables, value))
                {
                    _subVariables = value;
                    OnPropertyChanged(nameof(SubVariables));
                }
            }
        }

        /// <summary>
        /// returns true if the variable is marked as constant or as a variable
        /// </summary>
        public bool Active => (VariableState == RENDALOR_VariableState.Constraint || VariableState == RENDALOR_VariableState.Variable);

        public override string ToString()
        {
            // Falls back to the property name when no variable name is set, giving output such as
            // Variable ("price":Decimal).
            var name = string.IsNullOrEmpty(VariableName) ? PropertyKey?.Name : VariableName;
            return $"{VariableState} (\"{name}\":{Type?.Name})";
        }

        public SyntaxVariableDefinition Clone() => new SyntaxVariableDefinition(this);

        /// <summary>
        /// Determines if the variables source instance should be stored or is constant
        /// </summary>
        internal void AssignToTemplate(object obj, MetaTemplate template)
        {
            // Only a Variable with a name writes values; Constraint and other states only pass
            // through to their sub-variables.
            var isVariable = VariableState == RENDALOR_VariableState.Variable && !string.IsNullOrEmpty(VariableName);
            if(isVariable)
            {
                var names = VariableInputs;
                for(int i = 0; i < names.Length; i++)
                {
                    //convert the name and applying method invoke
                    var convertedValue = ApplyInlineVariableMethods(names[i], obj, out string name, out int componentIndex);

                    template.AssignToVariables(name, convertedValue, componentIndex);
                }
            }

            // A named variable with a null object stops here; otherwise a null object keeps
            // travelling down so the children can record their nulls.
            if (obj == null && isVariable)
                return;

            //assign the object pertaining to the sub variable's property Key unless
            //  the obj is null, then just pass it on
            var subVars = SubVariables.Where(s => s.Active);
            foreach (var subVar in subVars)
            {
                // With a non-null parent, a child whose property value is null is skipped, so only
                // a null parent pushes nulls into the subtree.
                var subObj = obj == null ? obj : subVar.PropertyKey.GetValue(obj);

                if (subObj != null || obj == null)
                    subVar.AssignToTemplate(subObj, template);
            }
        }

        internal static object ApplyInlineVariableMethods(string varName, object originalValue, out string name, out int componentIndex)
        {
            // The name is fixed up front, so the caller has a usable name even when the loop
            // returns or breaks early.
            name = varName.Split('@')[0].Trim();
            componentIndex = -1;

            //check if this variable has a registerd method invoke to convert the target type
            var names = varName.Split('@').Select(str => str.Trim()).ToArray();
            if (names.Length < 1)
                return originalValue;

            var convertedValue = originalValue;
            for (var c = 0; c < names.Length; c++)
            {
                //attempt to convert any methods that are marked by @
                var components = names[c].Split('.');
                if (components.Length < 1)
                    break;

                // The first segment is also tried as a conversion, so a plain name that matches a
                // method converts the value.
                // A segment that converts nothing (a plain name or an index) leaves the value as it
                // is.
                var result = Helpers.ConvertObjects(
                        components.Last(),
                        components.Length > 1 ? string.Join(".", components.Take(components.Length - 1)) : null,
                        new List<object>() { convertedValue },
                        out var success);
                // On a successful conversion the index is cleared, so a later integer segment is
                // still needed to select a component of the converted value.
                if(success)
                {
                    convertedValue = result;
                    name = names[0];
                    componentIndex = -1;
                    // Without any '@' there are no further segments, so the converted value is
                    // returned after the single attempt.
                    if (!varName.Contains('@'))
                        return convertedValue;
                }
                else
                    componentIndex = int.TryParse(names[c], out var i) ? i : -1;

                // A null value leaves nothing for later segments to convert.
                if (convertedValue == null)
                    break;
            }

            return convertedValue;
        }

        /// <summary>
        /// Matches by property name, ignoring case with invariant rules; sub-variables without a
        /// PropertyKey never match, and null comes back when nothing matches.
        /// </summary>
        public SyntaxVariableDefinition GetSubVariableDefinition(PropertyDescriptor propertyKey) 
            => SubVariables.FirstOrDefault(subVariable => subVariable.PropertyKey != null 
                && string.Equals(subVariable.PropertyKey.Name, propertyKey?.Name, StringComparison.InvariantCultureIgnoreCase));

        /// <summary>
        /// switches the variable to its default state (varialbe/ignore) based on the condition of the variable name
        ///     it retruns the new variablestate
        /// </summary>
        public RENDALOR_VariableState VariableConstraintSwitch() 
            => VariableState = string.IsNullOrEmpty(VariableName) && !SubVariableInUse() ? RENDALOR_VariableState.Ignore : RENDALOR_VariableState.Variable;

        /// <summary>
        /// Children are switched first, so this node's SubVariableInUse check sees their updated
        /// states; the method can promote a node to Variable but never demotes one.
        /// </summary>
        internal void RecursiveVariableConstraintSwitch()
        {
            foreach (var subVar in SubVariables)
                subVar.RecursiveVariableConstraintSwitch();

            if (SubVariableInUse())
                VariableState = RENDALOR_VariableState.Variable;
        }

        #region Cleanup methods
        /// <summary>
        /// Runs backwards so that removing an item does not shift the indexes still to be visited.
        /// Children are cleaned before they are tested, so a child emptied by its own cleanup is
        /// pruned in the same pass.
        /// </summary>
        internal void CleanSubVars()
        {
            //clean all up.
            for (var i = SubVariables.Count - 1; i >= 0; i--)
            {
                var sv = SubVariables[i];
                sv.CleanSubVars();
                // Drops children with no resolvable property type, and inactive children that have
                // no sub-variables left.
                if (sv.PropertyKey?.PropertyType == null
                    || (!sv.Active && sv.SubVariables.Count == 0))
                    SubVariables.Remove(sv);
            }

            // A node left with no children and no name falls back to Ignore, but an explicit
            // Constraint is kept.
            if (SubVariables.Count == 0
                && string.IsNullOrEmpty(VariableName)
                && VariableState != RENDALOR_VariableState.Constraint)
                VariableState = RENDALOR_VariableState.Ignore;
        }

        /// <summary>
        /// Returns false whenever either object is null, including when both are null.
        /// </summary>
        internal bool Compare(object a, object b)
        {
            if (a != null && b != null)
            {
                var subs = SubVariables.Where(var => var.Active).ToList();
                // Without a PropertyKey the same objects go to each active child, and at least one
                // active child is required, because All on an empty list would report a vacuous
                // match.
                if (PropertyKey == null)
                    return subs.Count > 0 && subs.All(sub => sub.Compare(a, b));
                else
                {
                    var subA = PropertyKey.GetValue(a);
                    var subB = PropertyKey.GetValue(b);
                    // A leaf compares the two property values directly with object.Equals;
                    // otherwise the comparison recurses on those values.
                    if (subs.Count == 0)
                    {
                        return Equals(subA, subB);
                    }

                    return subs.All(sub => sub.Compare(subA, subB));
                }
            }

            return false;
        }
        
        /// <summary>
        /// determins if the template is still relavent for lifts.
        /// If this vaiable varied from the rest of its line up, then is considered "actively used"
        /// </summary>
        internal bool VariableInUse()
        {
            // Recursive through SubVariableInUse, so an inactive node still counts when any
            // descendant is active.
            if (Active)
                return true;
            return SubVariableInUse();
        }

        /// <summary>
        /// A null SubVariables list counts as not in use.
        /// </summary>
        public bool SubVariableInUse() 
            => SubVariables?.Any(sub => sub.VariableInUse()) ?? false;

        internal bool Contains(string name)
        {
            // Compares against the full inputs including their '@' suffixes, so "a" does not match
            // an input "a@1". An empty name fails at every level and so returns false.
            if(!string.IsNullOrEmpty(name) && VariableInputs.Any(v => string.Equals(v, name, StringComparison.InvariantCultureIgnoreCase)))
                return true;
            return SubVariables?.Any(sv => sv.Contains(name)) ?? false;
        }

        #endregion
    }
}
