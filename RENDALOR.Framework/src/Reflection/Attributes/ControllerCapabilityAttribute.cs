/*
 * Describes a capability interface for controllers; interfaces derived from it do not inherit the
 * attribute.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Interface, Inherited = false)]
	public class ControllerCapabilityAttribute : Attribute
	{
		/// <summary>
		/// The arguments are stored under other names: name becomes Alias, group becomes Category
		/// and weight becomes Order.
		/// </summary>
		public ControllerCapabilityAttribute(string name, string description, string group = null, int weight = -1)
		{
			Alias = name;
			Description = description;
			Category = group;
			Order = weight;
		}

		public string Alias { get; }

		public string Description { get; }

		public string Category { get; }

		public int Order { get; }
	}
}
