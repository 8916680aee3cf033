/*
 * Holds a serializable syntactic function made of a descriptor identity, a language, a syntax and
 * its syntax maps, and counts it complete once it has at least one map and a valid syntax.
 * Sub-variable cleanup first switches variable constraint states on every map, and equality rests
 * on the identity.
 */
using RENDALOR.Linguistics.Grammar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Linguistics.Definition
{
	[KnownType(typeof(LanguageDataType))]
	[DataContract]
	public partial class SyntacticFunction : IIdentifiable, IEquatable<IIdentifiable>, IEquatable<Identifier>, ICloneable<SyntacticFunction>
	{
		[DataMember] public NativeFunctionDescriptor Identity { get; set; } = new NativeFunctionDescriptor();
		[DataMember] internal LanguageIdentifier Language { get; set; } = new LanguageIdentifier("Unknown");
		[DataMember] public Syntax Syntax { get; set; } = new Syntax();

		[DataMember]
		public List<SyntaxMap> SyntaxMaps { get; set; } = new List<SyntaxMap>();

		internal SyntacticFunction()
		{
		}

		Identifier IIdentifiable.Identity => Identity;

		/// <summary>
		/// A null SyntaxMaps makes the lifted comparison false, so Complete is false instead of
		/// throwing.
		/// </summary>
		public virtual bool Complete => SyntaxMaps?.Count > 0 && Syntax.IsValid;

		/// <summary>
		/// Yields null when the template or its Variables is null; a null ValidationVariables only
		/// drops those extra names.
		/// </summary>
		internal virtual List<string> AvailableVariableNames =>
			Syntax.Template?.Variables?.Keys.Concat(Syntax.Template?.ValidationVariables?.Keys ?? Enumerable.Empty<string>()).ToList();

		public override string ToString() => Identity.Alias;

		public virtual SyntacticFunction Clone() => new SyntacticFunction(this);

		internal void SetVariableStates()
		{
			foreach (SyntaxMap sM in SyntaxMaps)
				sM.VariableDefinition.RecursiveVariableConstraintSwitch();
		}


		internal void CleanSubVariables()
		{
			SetVariableStates();
			foreach (SyntaxMap item in SyntaxMaps)
				item.VariableDefinition.CleanSubVars();
		}

		internal virtual void BuildTemplates() => Syntax?.Template?.BuildTemplate();
		public bool Equals(Identifier other) => Identity.Equals(other);
		/// <summary>
		/// A reference match wins first; otherwise a null Identity gives false.
		/// </summary>
		public bool Equals(IIdentifiable other) => (other == this) || (Identity?.Equals(other?.Identity) ?? false);

		/// <summary>
		/// Objects that are not IIdentifiable reach the overload as null.
		/// </summary>
		public override bool Equals(object obj) => Equals(obj as IIdentifiable);
	}
}
