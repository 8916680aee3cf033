/*
 * Describes a function category by GUID id, either with the id alone or with a name, condensed
 * name, description, order and icon passed to the base.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method, Inherited = false)]
	public sealed class FunctionCategoryAttribute : IdentifiableSignatureAttribute
	{
		public FunctionCategoryAttribute(string id)
			: base(id) { }

		public FunctionCategoryAttribute(string id, string name, string condensedName, string description, int order, string icon = "")
			: base(id, name, condensedName, description, order, icon) { }
	}
}
