/*
 * Marks a class, property or parameter as rendered; it carries no data and is not inherited.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Parameter, Inherited = false)]
	public sealed class RenderedAttribute : Attribute
	{
		public RenderedAttribute() { }
	}
}
