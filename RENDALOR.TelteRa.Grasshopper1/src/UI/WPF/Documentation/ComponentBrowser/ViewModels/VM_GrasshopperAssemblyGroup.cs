/*
 * Presents several Grasshopper assemblies as one entry whose identity and equality come from the
 * main assembly passed to the base; icon, name and description are fixed at construction, each
 * taken from the optional argument when given or else from the main assembly.
 */
namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;

using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;

public class VM_GrasshopperAssemblyGroup : VM_GrasshopperAssembly
{
	public VM_GrasshopperAssemblyGroup(
		IReadOnlyList<GH_AssemblyInfo> assemblyInfos,
		GH_AssemblyInfo mainAssembly,
		Boolean enabled,
		Bitmap? icon = null,
		String? name = null,
		String? description = null
	)
		: base( mainAssembly, enabled )
	{
		AssemblyInfos = assemblyInfos;
		Icon = icon ?? AssemblyInfo.Icon;
		Name = name ?? AssemblyInfo.Name;
		Description = description ?? AssemblyInfo.Description;
	}


	protected internal IReadOnlyList<GH_AssemblyInfo> AssemblyInfos { get; }

	/// <inheritdoc />
	public override Bitmap Icon { get; }

	/// <inheritdoc />
	public override String Name { get; }

	/// <inheritdoc />
	public override String Description { get; }
}
