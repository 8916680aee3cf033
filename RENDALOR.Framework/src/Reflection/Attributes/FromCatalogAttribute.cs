/*
 * Tags a property or parameter with catalog tags; with none listed, Tags is an empty array.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
	public sealed class FromCatalogAttribute : Attribute
	{
		public FromCatalogAttribute(params string[] tags)
		{
			Tags = tags;
		}

		public string[] Tags { get; }
	}
}
