/*
 * Describes a function suite by GUID id, alone or with display texts passed to the base, where
 * order defaults to -1.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method, Inherited = false)]
	public sealed class FunctionSuiteAttribute : IdentifiableSignatureAttribute
	{
		public FunctionSuiteAttribute(string id)
			: base(id) { }

		public FunctionSuiteAttribute(string id, string name, string condensedName, string description, int order = -1, string icon = "")
			: base(id, name, condensedName, description, order, icon) { }
	}
}
