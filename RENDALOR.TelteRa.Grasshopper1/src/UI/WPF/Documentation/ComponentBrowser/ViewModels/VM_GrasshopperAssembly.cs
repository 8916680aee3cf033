/*
 * Wraps a Grasshopper assembly's info for binding, exposing its icon, name and description and an
 * Enabled flag that raises a change notification only when its value really changes; equality is
 * by assembly Id, so an entry also equals a bare Guid holding that Id.
 */
namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;

using System;
using System.Drawing;
using Grasshopper.Kernel;
using RENDALOR.UI.ViewModels;

public class VM_GrasshopperAssembly
	: VM_Base,
		IEquatable<VM_GrasshopperAssembly>,
		IEquatable< Guid >
{
	public VM_GrasshopperAssembly(
		GH_AssemblyInfo assemblyInfo,
		Boolean enabled
	)
	{
		AssemblyInfo = assemblyInfo;
		this._Enabled = enabled;
	}

	protected internal GH_AssemblyInfo AssemblyInfo { get; }

	public virtual Bitmap Icon => AssemblyInfo.Icon;
	public virtual String Name => AssemblyInfo.Name;
	public virtual String Description => AssemblyInfo.Description;

	private Boolean _Enabled;

	public Boolean Enabled
	{
		get => this._Enabled;

		set
		{
			if (this._Enabled == value) return;
			this._Enabled = value;
			OnPropertyChanged();
		}
	}

	/// <inheritdoc />
	public override Boolean Equals( Object? other ) => other is Guid assemblyInfoGuid ? Equals( assemblyInfoGuid ) : Equals( other as VM_GrasshopperAssembly );

	/// <summary>
	/// Delegates to the Guid overload, so any two entries whose main assembly has the same Id
	/// compare equal, groups included.
	/// </summary>
	public virtual Boolean Equals( VM_GrasshopperAssembly? other ) => other is not null && Equals( other.AssemblyInfo.Id );

	public virtual Boolean Equals( Guid other ) => Equals( this.AssemblyInfo.Id, other );
}
