/*
 * Describes a function set by GUID id; one target may carry several of them, and each may point to
 * a parent set.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method, Inherited = false, AllowMultiple = true)]
	public sealed class FunctionSetAttribute : IdentifiableSignatureAttribute
	{
		public FunctionSetAttribute(string id)
			: this(id, null, null, null, -1, "", null) { }

		public FunctionSetAttribute(string id, string name, string condensedName, string description, int order, string icon = "", string parentId = null)
			: base(id, name, condensedName, description, order, icon)
		{
			// A null or empty parentId leaves Parent null; any other text must parse as a GUID or
			// the constructor throws.
			if (!string.IsNullOrEmpty(parentId))
				Parent = Guid.Parse(parentId);
		}

		public Guid? Parent { get; }
	}
}
