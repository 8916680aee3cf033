/*
 * Marks a property as a preset, with an optional default given as text.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class PresetAttribute : Attribute
	{
		public PresetAttribute(string @default = null)
		{
			Default = @default;
		}

		public string Default { get; }
	}
}
