using RENDALOR.Helpers;

namespace RENDALOR.Linguistics.Export
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Definition;
    using Grammar;
    using RENDALOR;
    using Procedures;
    using Resources;
    using QuikGraph;
    using Action = Procedures.Actions.Action;


    /// <summary>
    /// Class RENDALOR_LinguisticVariable.
    /// </summary>
    [DataContract]
    internal partial class RENDALOR_LinguisticVariable : ICloneable<RENDALOR_LinguisticVariable>
    {
        /// <summary>
        /// The has identifier
        /// </summary>
        private readonly bool _hasIdentifier;
        /// <summary>
        /// The values
        /// </summary>
        private List<object> _values;
        /// <summary>
        /// The has values
        /// </summary>
        private bool _hasValues;

        /// <summary>
        /// Gets or sets the variables.
        /// </summary>
        /// <value>The variables.</value>
        [DataMember]
        internal Dictionary<string, List<object>> Variables { get; set; } =
            new Dictionary<string, List<object>>();

        /// <summary>
        /// Gets or sets a <see cref="bool"/> indicating whether this instance of 
        /// <see cref="RENDALOR_LinguisticVariable"/> requires language declaration.
        /// </summary>
        /// <value><c>true</c> if requires declaration; otherwise, <c>false</c>.</value>
        [DataMember]
        internal bool RequiresDeclaration { get; set; } = true;

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [DataMember]
        internal IdentifierCodeBlock Identifier { get; set; } = new IdentifierCodeBlock();

        /// <summary>
        /// Initializes a new instance of the <see cref="RENDALOR_LinguisticVariable"/> class.
        /// </summary>
        protected RENDALOR_LinguisticVariable() { }

        /// <summary>
        /// Gets or sets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        [DataMember]
        internal LanguageDataType DataType { get; set; }

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        /// <value>The values.</value>
        [DataMember]
        private List<object> Values
        {
            get => _values ?? ( _values = new List<object>() );
            set => _values = value;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        internal string Name
        {
            get => Identifier.Value;
            private set => Identifier.Value = EnsureNoSpaceInName( value );
        }

        /// <summary>
        /// Gets the name of the original.
        /// </summary>
        /// <value>The name of the original.</value>
        internal string OriginalName { get; private set; }

        /// <summary>
        /// Gets or sets if the declare name has been validated.
        /// </summary>
        /// <value><c>true</c> if name validated; otherwise, <c>false</c>.</value>
        private bool WasNameValidated { get; set; }
        /// <summary>
        /// Value that forces declaration as a variable if a declaration
        /// mode is available and no explicit alias is provided.
        /// </summary>
        [DataMember]
        private bool ForceDeclarationAsVariable { get; set; }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>RENDALOR_LinguisticVariable.</returns>
        public RENDALOR_LinguisticVariable Clone()
        {
            return new RENDALOR_LinguisticVariable( this );
        }

        /// <summary>
        /// Clones the specified graph.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <returns>RENDALOR_LinguisticVariable.</returns>
        internal RENDALOR_LinguisticVariable Clone( LanguageExportGraph graph )
        {
            return new RENDALOR_LinguisticVariable( this );
        }

        /// <summary>
        /// Ensures the no space in name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>System.String.</returns>
        private string EnsureNoSpaceInName( string name )
        {
            // Only the part before the first "@" is converted to snake case; the first suffix
            // after it is kept as written and anything past a second "@" is dropped.
            var parts = name.Split( '@' );
            return ( parts.Length > 1 )
                ? parts[0].ApplyStringConvention( StringConvention.Snake ) + "@" + parts[1]
                : name.ApplyStringConvention( StringConvention.Snake );
        }

        /// <summary>
        /// Populates the variables.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="varDef">The variable definition.</param>
        private void PopulateVariables( object value, SyntaxVariableDefinition varDef )
        {
            // A null value stops recursion, so sub-variables under a missing property record
            // nothing.
            if ( value == null )
            {
                return;
            }

            if ( !string.IsNullOrEmpty( varDef.VariableName ) )
            {
                var variableStrings = varDef.VariableInputs;

                for ( var i = 0; i < variableStrings.Length; i++ )
                {
                    var str = variableStrings[i];

                    // Each input string is reduced to its unmodified key, and the value after the
                    // inline methods are applied is collected under it, so repeated calls append
                    // instead of replacing.
                    var key = SyntaxVariableDefinition.ApplyInlineVariableMethods(
                        str,
                        value,
                        out var unmodifiedStr,
                        out var _
                    );

                    if ( !Variables.TryGetValue( unmodifiedStr, out var list ) )
                    {
                        Variables[unmodifiedStr] = list = new List<object>();
                    }

                    list.Add( key );
                }
            }

            var subVariables = varDef.SubVariables.Where( sub => sub?.Active == true ).ToList();

            object v = null;

            var all = value as System.Collections.IList;

            foreach ( var subVariable in subVariables )
            {
                // For list values this single read is skipped and replaced below; it only stands
                // for non-list values.
                v = all != null ? null : subVariable.PropertyKey?.GetValue( value );

                // When the value is a list, the sub-property is read from each element into an
                // array typed after the sub-variable's Type. For a list of 3 items that gives a
                // 3-slot array, and null elements leave their slot at its default.
                if ( all != null )
                {
                    var varList =
                        System.Activator.CreateInstance( subVariable.Type.MakeArrayType(), all.Count );

                    var list = (System.Collections.IList) varList;
                    for ( var i = 0; i < list.Count; i++ )
                    {
                        var varObj = all[i];
                        if ( varObj != null )
                        {
                            list[i] = subVariable.PropertyKey?.GetValue( varObj );
                        }
                    }

                    v = varList;
                }

                PopulateVariables( v, subVariable );
            }

            // Runs after every recursive level, so the identifier list never keeps null or empty
            // entries once population returns.
            CleanIdentifier();
        }

        /// <summary>
        /// Cleans the identifier.
        /// </summary>
        private void CleanIdentifier()
        {
            if ( Variables != null )
            {
                if ( Variables.TryGetValue( Linguistic.Identifier, out var list ) )
                {
                    var removeList = new List<int>( list.Count );

                    for ( var i = 0; i < list.Count; i++ )
                    {
                        var obj = list[i];
                        var str = obj as string;

                        // Null entries and empty strings are dropped from the identifier list;
                        // non-string values are kept even if their text form is empty.
                        if ( obj == null )
                        {
                            removeList.Add( i );
                        }
                        else if ( ( str != null ) && string.IsNullOrEmpty( str ) )
                        {
                            removeList.Add( i );
                        }
                    }

                    if ( removeList.Any() )
                    {
                        // Indices are removed from highest to lowest so that each RemoveAt leaves
                        // the positions still queued for removal unchanged.
                        removeList = removeList.OrderByDescending( v => v ).ToList();

                        foreach ( var index in removeList )
                        {
                            list.RemoveAt( index );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether this instance can merge the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if this instance can merge the specified object; otherwise, <c>false</c>.</returns>
        internal bool CanMerge( object obj )
        {
            if ( !_hasValues || ( obj == null ) )
            {
                return false;
            }

            // Actions merge only when they are the same reference; every other value goes through
            // the equivalence check.
            if ( obj is Action actionObj )
            {
                return Values.Any( v => actionObj == v );
            }

            return Values.Any( v => AreEquivalent( obj, v ) );
        }

        /// <summary>
        /// Ares the equivalent.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns><c>true</c> if the objects are equivalent, <c>false</c> otherwise.</returns>
        private bool AreEquivalent( object a, object b )
        {
            // Settings objects count as equivalent when their identities match or, failing that,
            // when their aliases match.
            if ( a is SettingsBase identifiableA && b is SettingsBase identifiableB )
            {
                if ( identifiableA.Identity.Equals( identifiableB.Identity ) )
                {
                    return true;
                }

                return identifiableA.Identity.Alias.Equals(
                    identifiableB.Identity.Alias );
            }

            return a.Equals( b );
        }

        /// <summary>
        /// Compares the object with variable definition.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="varDef">The variable definition.</param>
        /// <returns><c>true</c> if the object matches the variable definition, <c>false</c> otherwise.</returns>
        private bool CompareObjectWithVariableDefinition(
            object obj,
            SyntaxVariableDefinition varDef
        )
        {
            if ( obj is null )
            {
                return false;
            }

            if ( varDef is null )
            {
                return false;
            }


            if ( !string.IsNullOrEmpty( varDef.VariableName ) &&
                 ( varDef.VariableInputs.Select( v => v.Split( '@' )[0] ).All(
                     name => Variables.TryGetValue( name, out var list )
                             && list.Any( v => v == obj || v.Equals( obj ) )
                 ) ) )
            {
                return true;
            }


            var subVariables = varDef.SubVariables.Where( sub => sub?.Active == true ).ToList();

            // With no active sub-variables there is nothing left to prove, so the result starts
            // false instead of vacuously true.
            var result = subVariables.Count > 0;

            foreach ( var sub in subVariables )
            {
                // A sub-variable whose property read throws is skipped and leaves the running
                // result as it was, so it neither confirms nor rejects the match.
                try
                {
                    result = result
                             && CompareObjectWithVariableDefinition(
                                 sub.PropertyKey?.GetValue( obj ),
                                 sub
                             );

                    if ( !result )
                    {
                        break;
                    }
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Validates the declaration mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <returns>DeclarationMode.</returns>
        internal DeclarationMode ValidateDeclarationMode( DeclarationMode mode )
        {
            // An alias override set while parsing the name always wins and forces a predeclared
            // variable.
            if ( ForceDeclarationAsVariable )
            {
                return DeclarationMode.Predeclaration;
            }


            // With no declaration template the requested mode passes through; with one but no
            // inline template, inline use is not possible and predeclaration is chosen.
            if ( DataType?.DeclarationTemplate?.Template == null )
            {
                return mode;
            }

            if ( DataType?.InlineDeclarationTemplate?.Template == null )
            {
                return DeclarationMode.Predeclaration;
            }

            return mode;
        }


        /// <summary>
        /// Declares the specified graph.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="ensureName">if set to <c>true</c> [ensure name].</param>
        /// <returns>CodeBlock.</returns>
        internal CodeBlock Declare( LanguageExportGraph graph, bool ensureName = true )
        {
            if ( ensureName )
            {
                EnsureName( graph.VariableCache );
            }


            // Once a name exists, the collected identifier values are replaced by the single
            // Identifier block so the template renders the resolved name.
            if ( Variables.TryGetValue(
                     Linguistic.Identifier,
                     out var list
                 ) && !string.IsNullOrEmpty( Name ) )
            {
                list.Clear();
                list.Add( Identifier );
            }
            

            // Templates are cloned before rendering because variable assignment changes them, and
            // the data type's shared template must stay unchanged.
            return RenderToTemplate(
                graph,
                DataType.DeclarationTemplate.Template.Clone(),
                DeclarationMode.Predeclaration
            );
        }


        /// <summary>
        /// Initializes the specified graph.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <returns>CodeBlock.</returns>
        internal CodeBlock Initialize( LanguageExportGraph graph )
        {
            return RenderToTemplate(
                graph,
                DataType.InitializationTemplate.Template.Clone(),
                DeclarationMode.Predeclaration
            );
        }

        /// <summary>
        /// Renders as inline.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <returns>CodeBlock.</returns>
        internal CodeBlock RenderInline(
            LanguageExportGraph graph,
            SyntacticFunction hostFunction = null,
            string propertyChain = ""
        )
        {
            return RenderToTemplate(
                graph,
                DataType.InlineDeclarationTemplate.Template.Clone(),
                DeclarationMode.Inline,
                hostFunction,
                propertyChain
            );
        }

        /// <summary>
        /// Renders to template.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="template">The template.</param>
        /// <param name="mode">The mode.</param>
        /// <returns>CodeBlock.</returns>
        private CodeBlock RenderToTemplate(
            LanguageExportGraph graph,
            MetaTemplate template,
            DeclarationMode mode,
            SyntacticFunction hostFunction = null,
            string propertyChain = ""
        )
        {
            foreach ( var kvp in Variables )
            {
                foreach ( var v in kvp.Value )
                {
                    template.AssignToVariables( kvp.Key, v, -1 );
                }
            }


            var args = template.GetArguments( Linguistic.Identifier );

            // The identifier is assigned only if some identifier argument is still invalid after
            // the collected values were applied.
            if ( ( args != null ) && args.Any( arg => !arg.IsValid ) )
            {
                template.AssignToVariables( Linguistic.Identifier, Identifier, -1 );
            }

            return template.RenderToCodeBlock( graph, mode, hostFunction, propertyChain );
        }

        /// <summary>
        /// Ensures the name.
        /// </summary>
        /// <param name="cache">The variable cache.</param>
        internal void EnsureName( VariableCache cache )
        {
            // Naming runs once per instance; the flag is set in finally, so even a failed attempt
            // or an early return is not retried.
            if ( WasNameValidated )
            {
                return;
            }

            try
            {
                // Name sources, in order: the first collected identifier value, the value's alias
                // when the instance has no identifier, and finally the data type's native type,
                // which alone asks the cache for a generated identifier.
                var value         = _hasValues ? Values[0] : null;
                var identifiable  = value as IIdentifiable;
                var getIdentifier = false;

                if ( string.IsNullOrEmpty( Name ) )
                {
                    if ( ( Variables != null )
                         && Variables.TryGetValue( Linguistic.Identifier, out var list )
                         && ( list.FirstOrDefault() != null ) )
                    {
                        Name = Variables[Linguistic.Identifier].FirstOrDefault()?.ToString();
                    }
                    else if ( !_hasIdentifier
                              && !string.IsNullOrEmpty( identifiable?.Identity?.Alias ) )
                    {
                        Name = identifiable.Identity.Alias;
                    }
                    else if ( cache != null )
                    {
                        Name = DataType.NativeType;
                        getIdentifier = true;
                    }
                }

                // Kept before alias parsing and uniqueness changes so the name as first resolved
                // stays available.
                OriginalName = Name;

                ParseName( out _, out var skipDeclaration );

                // Names that skip declaration, or a call without a cache, are not made unique or
                // legal.
                if ( skipDeclaration || ( cache == null ) )
                {
                    return;
                }

                // Uniqueness is checked on the snake-case form, which matches the form the Name
                // setter stores.
                cache.IncrementName( Name?.ApplyStringConvention( StringConvention.Snake ), Identifier, getIdentifier );

                // Legality is applied after the cache has made the name unique.
                Name = cache.Language.EnsureWordLegality( Name, "", "0" );
            }
            finally
            {
                WasNameValidated = true;
            }
        }


        /// <summary>
        /// Clears the values.
        /// </summary>
        internal void ClearValues()
        {
            // Clears the backing field; the Values getter builds a fresh empty list on next
            // access.
            _values   = null;
            _hasValues = false;
        }

        /// <summary>
        /// Parses the name.
        /// </summary>
        public void ParseName( out bool hasAliasOverride, out bool skipDeclaration )
        {
            hasAliasOverride = false;
            skipDeclaration  = false;

            if ( ( Name == null ) || !Helpers.TryParseAlias(
                    Name,
                    out hasAliasOverride,
                    out var name,
                    out var codeAlias,
                    out var index,
                    out skipDeclaration
                ) )
            {
                return;
            }

            if ( codeAlias )
            {
                // A code alias replaces the name with the data type's alias at the parsed index.
                Name = DataType.GetAliasFromIndex( index );
            }
            else if ( hasAliasOverride )
            {
                if ( skipDeclaration )
                {
                    // Set on Identifier directly to bypass the snake-case conversion in the Name
                    // setter, keeping the trimmed name as written.
                    Identifier.Value = name.Trim();
                }
                else
                {
                    Name = name;
                }
            }

            ForceDeclarationAsVariable = hasAliasOverride;

            // Can only clear the flag; once a name skips declaration, later parses never bring
            // declaration back.
            RequiresDeclaration &= !skipDeclaration;
        }
    }
}
