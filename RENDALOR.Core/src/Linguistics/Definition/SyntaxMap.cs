/*
 * Pairs a value and its nominal TypeInfo with a SyntaxVariableDefinition, a presets dictionary and
 * an identity. Its setters skip unchanged values and raise change notifications, and a change to
 * ValueType or VariableDefinition also raises "Type". The public constructor fills the
 * definition's TypeOverride and then takes the identity from the value when it has one. Failing
 * that, it makes a new identity from the type name. Clone goes through the copy constructor, which
 * clones the definition and copies the presets into a new dictionary.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace RENDALOR.Linguistics.Definition
{
    [DataContract]
    public class SyntaxMap : Identified, ICloneable<SyntaxMap>
    {
        private object value;
        private TypeInfo valueTypeInfo;
        /// <summary>
        /// Initialized here so the public constructor can read TypeOverride without a null check.
        /// </summary>
        private SyntaxVariableDefinition variableDefinition = new SyntaxVariableDefinition();
        private Dictionary<string, object> presets = new Dictionary<string, object>();

        /// <summary>
        /// The fields keep their initializers, so a deserialized map starts with an empty
        /// definition and empty presets before the data members are filled.
        /// </summary>
        [JsonConstructor]
        protected SyntaxMap()
        {
        }

        protected internal SyntaxMap(SyntaxMap clonee)
        {
            // A null source gives a map with default fields and no Identity assigned.
            if (clonee == null) return;

            Identity = clonee.Identity;

            // Writes the fields directly, so copying raises no change notifications; the public
            // constructor does the same.
            valueTypeInfo = clonee.ValueType;
            value = clonee.Value;
            variableDefinition = clonee.VariableDefinition.Clone();
            // The new dictionary holds the same entries, but later additions or removals on one
            // map's presets don't reach the other.
            presets = new Dictionary<string, object>(clonee.Presets);
        }

        public SyntaxMap([CanBeNull] object value, TypeInfo valueType, TypeInfo typeOverride = null)
        {
            this.value = value;
            valueTypeInfo = valueType;

            // A fresh map has an empty TypeOverride, which is set here before the identity below.
            if (VariableDefinition.TypeOverride == null)
            {
                // For example, with no typeOverride passed, the TypeOverride becomes valueType
                // itself.
                VariableDefinition.TypeOverride = typeOverride ?? ValueType;
            }

            // A null Value also fails the type test and takes this branch.
            if (!(Value is IIdentifiable identifiable) || identifiable.Identity == null)
            {
                // For example, a boxed 5 passed with typeof(int).GetTypeInfo() gets
                // Identifier("Int32").
                Identity = new Identifier(ValueType.Name);
                return;
            }

            // The alias is written onto the value's own identity object before that identity is
            // assigned to the map.
            if (string.IsNullOrEmpty(identifiable.Identity.Alias)) identifiable.Identity.Alias = ValueType.Name;
            Identity = identifiable.Identity;
        }

        /// <summary>
        ///     The type nominally associated with <see cref="Value" />.
        /// </summary>
        [DataMember]
        public TypeInfo ValueType
        {
            get => valueTypeInfo;
            private set
            {
                // The static Equals handles null on either side and suppresses notifications when
                // the type is unchanged.
                if (Equals(valueTypeInfo, value)) return;
                valueTypeInfo = value;
                // "Type" is raised too because Type falls back to ValueType when the definition
                // gives no type.
                OnPropertyChanged("Type");
                OnPropertyChanged("ValueType");
            }
        }

        /// <summary>
        ///     The direct value of the variable.
        /// </summary>
        [DataMember]
        public object Value
        {
            get => value;
            set
            {
                if (Equals(this.value, value)) return;
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        ///     The <see cref="SyntaxVariableDefinition" /> associated with the variable.
        /// </summary>
        [DataMember]
        public SyntaxVariableDefinition VariableDefinition
        {
            get => variableDefinition;
            set
            {
                if (Equals(variableDefinition, value)) return;
                variableDefinition = value;
                OnPropertyChanged("VariableDefinition");
                // Type reads VariableDefinition first, so replacing the definition can change it.
                OnPropertyChanged("Type");
            }
        }

        [DataMember]
        internal Dictionary<string, object> Presets
        {
            get => presets;
            private set
            {
                if (Equals(presets, value)) return;
                presets = value;
                OnPropertyChanged("Presets");
            }
        }

        /// <summary>
        ///     The type of the variable <see cref="Value" />.
        /// </summary>
        public TypeInfo Type => VariableDefinition?.Type ?? ValueType;

        public SyntaxMap Clone()
        {
            return new SyntaxMap(this);
        }
    }
}
