/*
 * Adds a fixed Guid to the base signature data and formats the whole signature as one readable
 * line.
 */
using System;

namespace RENDALOR.Reflection
{
	public class IdentifiableSignature : SignatureBase, IIdentifiableSignature
	{
		public IdentifiableSignature(Guid id, string name, string condensedName = null,
			string description = null, int order = -1, string icon = null,
			bool isObsolete = false) : base(name, condensedName, description, order, icon, isObsolete)
		{
			Id = id;
		}

		public Guid Id { get; }

		public override string ToString()
		{
			var obsoleteNotice = IsObsolete ? "[OBSOLETE] " : "";
			var condensedNameStr = string.IsNullOrEmpty(CondensedName) ? "" : $" ({CondensedName})";
			var descriptionStr = string.IsNullOrEmpty(Description) ? "" : $": {Description}";
			// Empty parts drop their separators, e.g. obsolete, Name "Arm", CondensedName "A", no
			// description gives "[OBSOLETE] <id> | Arm (A)".
			return $"{obsoleteNotice}{Id} | {Name}{condensedNameStr}{descriptionStr}";
		}
	}
}
