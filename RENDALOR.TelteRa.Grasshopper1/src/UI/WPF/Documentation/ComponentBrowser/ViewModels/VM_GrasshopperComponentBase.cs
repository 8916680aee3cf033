/*
 * Base view model for one entry in a component browser, built from a Grasshopper object proxy. The
 * constructor copies the proxy's name, description, nickname, icon and obsolete flag into
 * notifying properties, and the name and description setters each keep a lower-cased twin that
 * Filter searches. IsVisible combines proxy exposure with the obsolete flag, and setters that
 * affect it announce it as well. Two commands act on the open Grasshopper session: one selects and
 * frames every placed instance of this object on the active canvas, the other closes and disposes
 * any info forms the entry has recorded.
 */
namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using RENDALOR.UI.ViewModels;
using Prism.Commands;

public abstract partial class VM_GrasshopperComponentBase
	: VM_Base,
		IFilterable< String >
{
	/// <summary>
	/// Used to tell parameter objects apart from components through the proxy's type.
	/// </summary>
	private static readonly Type _parameterType = typeof(IGH_Param);


	protected VM_GrasshopperComponentBase( IGH_ObjectProxy proxy )
	{
		this._proxy = proxy;
		// Zero-width spaces are removed from the display name; going through the Name setter also
		// fills ComparableName.
		Name = Proxy?.Desc.Name.Replace( "\u200B", "" ).Trim();
		Description = Proxy?.Desc.Description.Trim();
		// IsParameter and IsCompiled are get-only and set here once, so a later change of Proxy
		// does not update them.
		this.IsParameter = _parameterType.IsAssignableFrom( Proxy.Type );
		this.IsCompiled = Proxy.Kind == GH_ObjectType.CompiledObject;
		this._nickname = Proxy?.Desc.NickName;
		this._icon = Proxy?.Icon ?? GH_StandardIcons.UnknownObjectIcon_24x24;
		this._comparableDescription = Description.ToLowerInvariant();
		this._isObsolete = Proxy?.Obsolete ?? false;

		ShowInGrasshopperCommand = new DelegateCommand( ShowInGrasshopper );
		HideInGrasshopperCommand = new DelegateCommand( HideInGrasshopper );
	}


	private IGH_ObjectProxy _proxy;

	protected internal IGH_ObjectProxy Proxy
	{
		get => this._proxy;

		set
		{
			if( Equals( this._proxy, value ) ) return;
			this._proxy = value;
			// IsVisible reads Proxy, so bindings to it are told to refresh too.
			OnPropertyChanged( nameof(IsVisible) );
			OnPropertyChanged();
		}
	}

	public Boolean IsParameter { get; }


	public Boolean IsCompiled { get; }

	private Bitmap _icon;

	public Bitmap Icon
	{
		get => this._icon;

		protected set
		{
			if( Equals( this._icon, value ) ) return;
			this._icon = value;
			OnPropertyChanged();
		}
	}

	private String _name;

	public String Name
	{
		get => this._name;

		protected set
		{
			if( String.Equals( this._name, value, StringComparison.Ordinal ) ) return;
			this._name = value;
			OnPropertyChanged();
			// Keeps the search key in step with the display name.
			ComparableName = _name?.ToLowerInvariant();
		}
	}

	private String _comparableName;

	public String ComparableName
	{
		get => this._comparableName;

		protected set
		{
			if( string.Equals( this._comparableName, value, StringComparison.Ordinal ) ) return;
			// The stored key is normalised further, with zero-width spaces removed, trimmed and
			// lower-cased, so " Move " becomes "move"; the early return compares the raw incoming
			// value with this normalised one.
			this._comparableName = value?.Replace( "\u200B", "" ).Trim().ToLowerInvariant();
			OnPropertyChanged();
		}
	}


	private String _description;

	public String Description
	{
		get => this._description;

		protected set
		{
			if( String.Equals( this._description, value, StringComparison.Ordinal ) ) return;
			this._description = value;
			OnPropertyChanged();
			ComparableDescription = _description?.ToLowerInvariant();
		}
	}

	private String? _comparableDescription;

	public String? ComparableDescription
	{
		get => this._comparableDescription;

		protected set
		{
			if( string.Equals( this._comparableDescription, value, StringComparison.Ordinal ) ) return;
			this._comparableDescription = value;
			OnPropertyChanged();
		}
	}

	private String? _nickname;

	public String? Nickname
	{
		get => this._nickname;

		protected set
		{
			if( String.Equals( this._nickname, value, StringComparison.Ordinal ) ) return;
			this._nickname = value;
			OnPropertyChanged();
		}
	}

	private Boolean _isObsolete;

	public Boolean IsObsolete
	{
		get => this._isObsolete;

		protected set
		{
			if( this._isObsolete == value ) return;
			this._isObsolete = value;
			// IsVisible depends on the obsolete flag, so its bindings are notified as well.
			OnPropertyChanged( nameof(IsVisible) );
			OnPropertyChanged();
		}
	}

	/// <summary>
	/// Derived classes can add rules on top of these three checks.
	/// </summary>
	public virtual Boolean IsVisible =>
		Proxy != null &&
		Proxy.Exposure != GH_Exposure.hidden &&
		!IsObsolete;

	public ICommand ShowInGrasshopperCommand { get; }

	public ICommand HideInGrasshopperCommand { get; }


	private Double _sortingWeight;

	public Double SortingWeight
	{
		get => this._sortingWeight;

		set
		{
			if( this._sortingWeight == value ) return;
			this._sortingWeight = value;
			OnPropertyChanged();
		}
	}

	private List< Form >? _displayedInfoForms;

	public Boolean Filter( String input )
	{
		// Both keys are stored lower-cased, so lowering the input gives a case-insensitive
		// substring match: "MOV" matches the key "move". The description is searched only when the
		// name does not match.
		var inputLower = input.ToLowerInvariant();
		if( ComparableName.Contains( inputLower ) ) return true;
		return ComparableDescription.Contains( inputLower );
	}

	/// <summary>
	/// Selects the instances of this component on the active canvas and brings the first into view.
	/// </summary>
	private void ShowInGrasshopper()
	{
		var document = Grasshopper.Instances.ActiveCanvas?.Document;
		if( document == null || Proxy == null ) return;

		// Matches by component Guid, so every placed instance of this object type is selected, not
		// just one.
		var instances = document.Objects.Where( o => o.ComponentGuid == Proxy.Guid ).ToList();
		foreach( var instance in instances )
			instance.Attributes.Selected = true;

		var first = instances.FirstOrDefault();
		if( first != null )
			RENDALOR.TelteRa.Grasshopper1.UI.DisplayHelpers.Focus( first.Attributes.Pivot, first.Attributes.Bounds );
	}

	private void HideInGrasshopper()
	{
		// Nothing is recorded, so there is nothing to close.
		if( this._displayedInfoForms == null ) return;

		foreach(var form in this._displayedInfoForms)
		{
			form.Hide();
			form.Close();
			form.Dispose();
		}
		// Cleared so that a second call returns early instead of touching forms that are already
		// disposed.
		this._displayedInfoForms = null;
		// Lets the Windows Forms message loop handle the pending close messages at once.
		System.Windows.Forms.Application.DoEvents();
	}
}
