/*
 * Describes a component being migrated away from, with lowercase copies of its name and
 * description and a preview view model. The preview's parameters are set to show names as
 * nicknames without descriptions, and they carry the breaking-change flags of the matching base
 * inputs and outputs.
 */
using Grasshopper.Kernel;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;
using RENDALOR.UI.ViewModels;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration.ViewModels
{
	public class VM_ObsoleteComponent : VM_MigratedComponentBase
	{
		internal string ComparableName { get; }
		internal string ComparableDescription { get; }

		public VM_GrasshopperComponent Preview { get; }

		public VM_ObsoleteComponent(GH_Component component)
			: base(component)
		{
			// Invariant lowercasing keeps these copies culture-independent; the description copy
			// stays null when Description is null.
			ComparableName = Name.ToLowerInvariant();
			ComparableDescription = Description?.ToLowerInvariant();

			Preview = new VM_GrasshopperComponent(component);

			// Flags are copied by position, so this relies on Preview.Inputs and the base Inputs
			// listing parameters in the same order and count.
			int inputIndex = 0;
			foreach (VM_GrasshopperComponentParameter preview in Preview.Inputs)
			{
				preview.ShowDescription = false;
				preview.ShowNickname = true;
				preview.UseNameAsNickname = true;
				preview.BreakingChanges = Inputs[inputIndex].BreakingChanges;
				inputIndex++;
			}

			// Outputs are paired by position in the same way as the inputs above.
			int outputIndex = 0;
			foreach (VM_GrasshopperComponentParameter preview in Preview.Outputs)
			{
				preview.ShowDescription = false;
				preview.ShowNickname = true;
				preview.UseNameAsNickname = true;
				preview.BreakingChanges = Outputs[outputIndex].BreakingChanges;
				outputIndex++;
			}
		}
	}
}
