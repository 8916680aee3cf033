/*
 * Marks a method, at most once and not inherited, and names the parameter that receives the
 * frontend, "frontend" by default.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
	public class FrontendAgentAttribute : Attribute
	{
		public FrontendAgentAttribute(string frontendParameterName = "frontend")
		{
			FrontendParameterName = frontendParameterName;
		}

		public string FrontendParameterName { get; }
	}
}
