/*
 * Adds a GUID identity to the signature texts held by the base attribute.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Parameter, Inherited = false)]
	public abstract class IdentifiableSignatureAttribute : SignatureAttribute, IIdentifiableSignature
	{
		protected IdentifiableSignatureAttribute(string id)
			: this(id, null, "", "", -1, "", false) { }

		protected IdentifiableSignatureAttribute(string id, string name = "", string condensedName = "", string description = "", int order = -1, string icon = "", bool isObsolete = false)
			: base(name, condensedName, description, order, icon, isObsolete)
		{
			// Guid.Parse throws if id is null or not in a GUID format, so every derived attribute
			// needs a valid GUID string.
			Id = Guid.Parse(id);
		}

		public Guid Id { get; }

		/// <summary>
		/// Puts the id before the base text, so an obsolete "Move" with id G gives "G | [OBSOLETE]
		/// Move".
		/// </summary>
		public override string ToString() => Id + " | " + base.ToString();
	}
}
