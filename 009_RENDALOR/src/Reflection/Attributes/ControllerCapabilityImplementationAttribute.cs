using System;
using NuGet.Versioning;
using RENDALOR.Catalogs;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ControllerCapabilityImplementationAttribute : Attribute
	{
		public string Alias { get; }


		public string Description { get; }


		public Type ControllerType { get; }


		public string VersionExpression { get; }


		public VersionRange VersionRange { get; }


		public bool IsRecommended { get; set; }


		public Type[] Supersedes { get; set; }

		/// <summary>
		/// Both checks must pass: the controller type must derive from or be ControllerType, and
		/// the version must fall within VersionRange.
		/// </summary>
		public bool Satisfies(Type controllerType, Catalogs.Version version)
			=> ControllerType.IsAssignableFrom(controllerType)
			   && VersionRange.Satisfies(version);
	}
}
