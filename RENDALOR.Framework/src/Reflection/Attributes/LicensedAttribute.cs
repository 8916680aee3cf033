using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false)]
	public class LicensedAttribute : Attribute
	{
		public LicensedAttribute(params string[] products)
		{
			// With no products given, the requirement falls back to "RENDALOR.Core".
			if (products == null || products.Length < 1)
				products = new string[] { "RENDALOR.Core" };
			Products = products;
		}


		public string[] Products { get; }
	}
}
