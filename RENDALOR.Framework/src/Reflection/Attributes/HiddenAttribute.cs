/*
 * Marks a property or parameter as hidden; it carries no data.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
	public sealed class HiddenAttribute : Attribute
	{
		public HiddenAttribute()
		{
		}
	}
}
