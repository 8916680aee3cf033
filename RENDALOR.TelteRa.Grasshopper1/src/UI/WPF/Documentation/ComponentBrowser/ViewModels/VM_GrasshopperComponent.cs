/*
 * Adds input and output parameter lists to a component entry, built lazily by Analyze on the first
 * read of Component, Inputs or Outputs. Analyze emits a component instance from the proxy's Guid
 * unless one was passed in, then wraps each of its input and output parameters. Any exception
 * inside Analyze is swallowed, so a failing object just leaves its lists unbuilt. The entry is
 * shown only for compiled objects that are not parameters.
 */
namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;

using System;
using System.Collections.Generic;
using static Grasshopper.Instances;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Components.Utilities;

public class VM_GrasshopperComponent : VM_GrasshopperComponentBase
{
	protected GH_Component? _component;
	protected List< VM_GrasshopperComponentParameter >? _inputs;
	protected List< VM_GrasshopperComponentParameter >? _outputs;

	public VM_GrasshopperComponent( IGH_ObjectProxy proxy ) : base( proxy ) { }

	/// <summary>
	/// An existing instance is reused, so Analyze skips emitting one and fills both lists at once.
	/// </summary>
	internal VM_GrasshopperComponent( GH_Component component )
		: base( ComponentServer.EmitObjectProxy( component.ComponentGuid ) )
	{
		this._component = component;
		Analyze();
	}

	internal GH_Component Component
	{
		get
		{
			if( this._component == null ) Analyze();
			return this._component!;
		}
	}

	/// <inheritdoc />
	public override Boolean IsVisible
	{
		get
		{
			// Narrows the base rules of proxy, exposure and obsolete status to compiled,
			// non-parameter objects.
			if( !base.IsVisible ) return false;
			if( !IsCompiled ) return false;
			return !IsParameter;
		}
	}


	public List< VM_GrasshopperComponentParameter > Inputs
	{
		get
		{
			if( this._inputs == null ) Analyze();
			return this._inputs!;
		}
	}

	public List< VM_GrasshopperComponentParameter > Outputs
	{
		get
		{
			if( this._outputs == null ) Analyze();
			return this._outputs!;
		}
	}

	protected virtual void Analyze()
	{
		try
		{
			// The documentation proxy is skipped, which leaves the lists null, so each later read
			// of Inputs or Outputs calls Analyze again.
			if( Equals( Proxy.Guid, RENDALOR_DocumentationProxy.Id ) ) return;

			if( _component == null )
			{
				_component = ComponentServer.EmitObject( Proxy.Guid ) as GH_Component;
			}
			if( _component == null ) return;

			_inputs = new List<VM_GrasshopperComponentParameter>();
			_outputs = new List<VM_GrasshopperComponentParameter>();

			foreach( var input in _component.Params.Input ) _inputs.Add( new VM_GrasshopperComponentParameter( input, true, true ) );
			foreach( var output in _component.Params.Output ) _outputs.Add( new VM_GrasshopperComponentParameter( output, true, true ) );
		}
		catch
		{
			// ignored
		}
	}
}
