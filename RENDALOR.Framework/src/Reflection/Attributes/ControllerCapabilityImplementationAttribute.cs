/*
 * Marks a class as implementing a controller capability for a controller type and a NuGet version
 * range, and answers whether a given controller type and version match both.
 */
using System;
using NuGet.Versioning;
using RENDALOR.Catalogs;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ControllerCapabilityImplementationAttribute : Attribute
	{
		/// <summary>
		/// version is a NuGet version range ("3.1" is 3.1 or later); strict marks the
		/// implementation recommended among those of its capability.
		/// </summary>
		public ControllerCapabilityImplementationAttribute(string name, string description, Type applicableControllerType, string version, bool strict, params Type[] supersedes)
		{
			Alias = name;
			Description = description;
			ControllerType = applicableControllerType;
			VersionExpression = version;
			// The range is parsed once, here, so a malformed expression throws when the attribute
			// is instantiated rather than later in Satisfies.
			VersionRange = VersionRange.Parse(version);
			IsRecommended = strict;
			Supersedes = supersedes;
		}

		public string Alias { get; }


		public string Description { get; }


		public Type ControllerType { get; }


		public string VersionExpression { get; }


		public VersionRange VersionRange { get; }


		public bool IsRecommended { get; set; }


		public Type[] Supersedes { get; set; }

		/// <summary>
		/// True only if controllerType is ControllerType itself or derives from or implements it,
		/// and the version also lies inside the parsed range.
		/// </summary>
		public bool Satisfies(Type controllerType, Catalogs.Version version)
			=> ControllerType.IsAssignableFrom(controllerType)
			   && VersionRange.Satisfies(version);
	}
}
