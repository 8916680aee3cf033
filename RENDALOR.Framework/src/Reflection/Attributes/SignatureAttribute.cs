/*
 * Holds the display texts of a signature exactly as they are given, and formats them into one
 * line.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Parameter, Inherited = false)]
	public class SignatureAttribute : Attribute, ISignature
	{
		public SignatureAttribute(string name = "", string condensedName = "", string description = "", int order = -1, string icon = "", bool isObsolete = false)
		{
			Name = name;
			CondensedName = condensedName;
			Description = description;
			Order = order;
			Icon = icon;
			IsObsolete = isObsolete;
		}

		public string Name { get; }

		public string CondensedName { get; }

		public string Description { get; }

		public int Order { get; }

		public string Icon { get; }

		public bool IsObsolete { get; }

		/// <summary>
		/// Writes "[OBSOLETE] " only when IsObsolete is set, then Name, then " (CondensedName)" and
		/// ": Description" only when each is non-empty; Icon is not included. For example, Name
		/// "Move", CondensedName "Mv" and Description "Moves items" give "Move (Mv): Moves items".
		/// </summary>
		public override string ToString()
		{
			var icon = IsObsolete ? "[OBSOLETE] " : "";
			var nickname = string.IsNullOrEmpty(CondensedName) ? "" : " (" + CondensedName + ")";
			var description = string.IsNullOrEmpty(Description) ? "" : ": " + Description;
			return icon + Name + nickname + description;
		}
	}
}
