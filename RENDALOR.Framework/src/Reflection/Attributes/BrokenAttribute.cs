/*
 * Attaches a text describing breaking changes to a class, method, property or parameter; derived
 * types do not inherit it.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Parameter, Inherited = false)]
	public class BrokenAttribute : Attribute
	{
		public BrokenAttribute(string breakingChanges)
		{
			BreakingChanges = breakingChanges;
		}

		public string BreakingChanges { get; }
	}
}
