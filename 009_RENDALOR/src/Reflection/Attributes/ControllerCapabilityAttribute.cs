using System;

namespace RENDALOR.Reflection.Attributes
{
	/// <summary>
	/// Applies only to interfaces and is not inherited. An order of -1 means unordered, as in
	/// signatures.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface, Inherited = false)]
	public class ControllerCapabilityAttribute : Attribute
	{
		public ControllerCapabilityAttribute(string alias, string description, string category = null, int order = -1)
		{
			Alias = alias;
			Description = description;
			Category = category;
			Order = order;
		}

		public string Alias { get; }

		public string Description { get; }

		public string Category { get; }

		public int Order { get; }
	}
}
