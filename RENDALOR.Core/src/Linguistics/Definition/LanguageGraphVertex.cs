/*
 * Represents a language-graph vertex as a syntax variable definition that also carries a syntactic
 * function, an arbitrary value and a terminus flag. It can be built from a plain definition, or
 * copied from another vertex through the copy constructor, which Clone uses.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.Graphs;

namespace RENDALOR.Linguistics.Definition
{
    [DataContract]
    public class LanguageGraphVertex : SyntaxVariableDefinition, IGraphItem<LanguageGraphVertex>, ICloneable<LanguageGraphVertex>
    {
        private SyntacticFunction _function;
        private bool _terminus;
        private object _value;

        internal LanguageGraphVertex()
        {
        }

        /// <summary>
        /// Copies only the four variable fields, so Function, Value and Terminus keep their
        /// defaults.
        /// </summary>
        internal LanguageGraphVertex(SyntaxVariableDefinition startDefinition) :
            this()
        {
            VariableName = startDefinition.VariableName;
            SubVariables = startDefinition.SubVariables;
            VariableState = startDefinition.VariableState;
            PropertyKey = startDefinition.PropertyKey;
        }

        /// <summary>
        /// The base constructor copies the definition part first; Map then overwrites the vertex
        /// fields, and Terminus is set separately because Map leaves it alone.
        /// </summary>
        internal LanguageGraphVertex(LanguageGraphVertex clonee) : base(clonee)
        {
            Map(clonee);
            Terminus = clonee.Terminus;
        }

        /// <summary>
        /// Overwrites this vertex's fields from the guide. A null Value on the guide leaves the
        /// current Value in place, so Map cannot clear it. Terminus is not touched.
        /// </summary>
        internal void Map(LanguageGraphVertex guide)
        {
            Function = guide.Function;
            if (guide.Value != null)
            {
                Value = guide.Value;
            }
            VariableName = guide.VariableName;
            VariableState = guide.VariableState;
            PropertyKey = guide.PropertyKey;
            SubVariables = guide.SubVariables;
        }

        [DataMember]
        internal SyntacticFunction Function
        {
            get => _function;
            set
            {
                if (!Equals(_function, value))
                {
                    _function = value;
                    OnPropertyChanged(nameof(Function));
                }
            }
        }

        [DataMember]
        internal bool Terminus
        {
            get => _terminus;
            set
            {
                if (_terminus != value)
                {
                    _terminus = value;
                    OnPropertyChanged(nameof(Terminus));
                }
            }
        }

        [DataMember]
        internal object Value
        {
            get => _value;
            set
            {
                if (!Equals(_value, value))
                {
                    _value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        public LanguageGraphVertex Clone()
        {
            return new LanguageGraphVertex(this);
        }
    }
}
