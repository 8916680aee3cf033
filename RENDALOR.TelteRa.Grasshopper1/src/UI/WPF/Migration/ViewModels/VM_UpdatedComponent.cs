/*
 * Represents the replacement for an obsolete component, holding one VM_UpdateOption per candidate
 * and its weight. The chosen option drives Name, and TryCreateInstance builds a real Grasshopper
 * component from it. The base is constructed with no component until that instance exists.
 */
using Grasshopper.Kernel;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration.ViewModels
{
	public class VM_UpdatedComponent : VM_MigratedComponentBase
	{
		public List<VM_UpdateOption> Options { get; }
		public VM_UpdateOption SelectedOption
		{
			get { return _selectedOption; }
			set
			{
				if (Equals(_selectedOption, value)) return;

				_selectedOption = value;
				this.OnPropertyChanged(nameof(SelectedOption));

				// Name follows the selection and becomes null when the selection is cleared.
				Name = _selectedOption?.Component.Name;
			}
		}
		private VM_UpdateOption _selectedOption;

		public VM_UpdatedComponent(VM_ObsoleteComponent obsoleteComponent, Dictionary<VM_GrasshopperComponent, double> options)
			: base(null)
		{
			List<VM_UpdateOption> opts = new List<VM_UpdateOption>(options.Count);
			// Keys and values are paired by their shared enumeration position; the lambda's
			// element is unused and only the zero-based position is passed on.
			opts.AddRange(options.Select((t, optionIndex) => new VM_UpdateOption(obsoleteComponent, options.Keys.ElementAt(optionIndex), options.Values.ElementAt(optionIndex), optionIndex)));
			Options = opts;

			// The first candidate is preselected; an empty dictionary leaves the selection null.
			SelectedOption = Options.FirstOrDefault();
		}

		/// <summary>
		/// Requires a non-null SelectedOption. The component server emits a fresh instance from the
		/// proxy Guid; for a dynamic component with an overload candidate, that overload is applied
		/// before the instance is stored.
		/// </summary>
		internal bool TryCreateInstance()
		{
			VM_GrasshopperComponentOverload overload = SelectedOption.Component as VM_GrasshopperComponentOverload;
			GH_Component component = (GH_Component)Grasshopper.Instances.ComponentServer.EmitObject(SelectedOption.Component.Proxy.Guid);
			if (component is GHC_Dynamic dynamicComponent && overload != null)
			{
				dynamicComponent.ChangeOverload(overload.Overload, false);
			}

			Component = component;
			return Component != null;
		}
	}
}
