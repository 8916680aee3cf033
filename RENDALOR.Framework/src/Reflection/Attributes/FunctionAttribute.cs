/*
 * Describes a constructor or method as a function with a GUID id and display texts passed to the
 * base, plus an optional undo method name that is null when absent.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, Inherited = false)]
	public sealed class FunctionAttribute : IdentifiableSignatureAttribute
	{
		public FunctionAttribute(string id, string name = "", string condensedName = "", string description = "", int order = -1, string icon = "", bool isObsolete = false, string undoMethodName = null)
			: base(id, name, condensedName, description, order, icon, isObsolete)
		{
			UndoMethodName = undoMethodName;
		}

		public string UndoMethodName { get; }
	}
}
