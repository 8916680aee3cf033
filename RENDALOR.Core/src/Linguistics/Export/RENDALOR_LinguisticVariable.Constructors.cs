namespace RENDALOR.Linguistics.Export
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Definition;

    internal partial class RENDALOR_LinguisticVariable
    {
        /// <summary>
        /// A variable of the given data type holding the value; the template variables are read
        /// from the value through the first syntax map of the data type that takes its type.
        /// </summary>
        internal RENDALOR_LinguisticVariable( LanguageDataType dataType, object value )
        {
            DataType = dataType;

            if ( value != null )
            {
                Values.Add( value );
                _hasValues = true;

                var map = dataType?.SyntaxMaps?.FirstOrDefault(
                    m => m?.Type != null && m.Type.IsAssignableFrom( value.GetType().GetTypeInfo() ) );

                if ( map?.VariableDefinition != null )
                {
                    PopulateVariables( value, map.VariableDefinition );
                }
            }
        }

        /// <summary>
        /// A preset of the data type: a variable the machine already holds under the given name, so
        /// it is referenced by that name and not declared.
        /// </summary>
        internal RENDALOR_LinguisticVariable( LanguageDataType dataType, object value, string name )
            : this( dataType, value )
        {
            if ( !string.IsNullOrEmpty( name ) )
            {
                _hasIdentifier = true;
                Name = name;
            }

            RequiresDeclaration = false;
        }

        protected RENDALOR_LinguisticVariable( RENDALOR_LinguisticVariable clonee )
        {
            _hasIdentifier = clonee._hasIdentifier;
            _hasValues = clonee._hasValues;
            _values = clonee._values == null ? null : new List<object>( clonee._values );
            Variables = clonee.Variables?.ToDictionary( kvp => kvp.Key, kvp => new List<object>( kvp.Value ) );
            RequiresDeclaration = clonee.RequiresDeclaration;
            Identifier = (IdentifierCodeBlock)clonee.Identifier?.Clone();
            DataType = clonee.DataType;
            OriginalName = clonee.OriginalName;
            WasNameValidated = clonee.WasNameValidated;
            ForceDeclarationAsVariable = clonee.ForceDeclarationAsVariable;
        }
    }
}
