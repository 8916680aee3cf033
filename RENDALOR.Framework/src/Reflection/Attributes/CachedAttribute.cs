/*
 * Flags a parameter as cached, with CreatedByMethod false unless it is set through the constructor
 * or as a named argument.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class CachedAttribute : Attribute
	{
		public bool CreatedByMethod { get; set; }

		public CachedAttribute() { }

		public CachedAttribute(bool createdByMethod)
		{
			CreatedByMethod = createdByMethod;
		}
	}
}
