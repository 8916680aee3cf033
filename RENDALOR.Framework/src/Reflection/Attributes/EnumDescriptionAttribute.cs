/*
 * Attaches a description text to a field, such as an enum member.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class EnumDescriptionAttribute : Attribute
	{
		public EnumDescriptionAttribute(string description)
		{
			Description = description;
		}

		public string Description { get; }
	}
}
