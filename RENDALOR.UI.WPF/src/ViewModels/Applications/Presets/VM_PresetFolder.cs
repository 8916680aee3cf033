using RENDALOR.Helpers;
using RENDALOR.UI.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace RENDALOR.UI.WPF.ViewModels.Applications.Presets
{
	/// <summary>Provides a class that represents the basic structure of a preset folder, containing preset files and sub-folders of its own.</summary>
	public class VM_PresetFolder : VM_Base
	{
		/// <summary>Initializes a new instance of the <see cref="VM_PresetFolder"/> class.</summary>
		/// <param name="path">The folder containing this <see cref="VM_PresetFolder"/>.</param>
		public VM_PresetFolder(string path)
		{
			ObservableCollection<VM_PresetFolder> newSubFolders;

			Path = path;
			newSubFolders = new ObservableCollection<VM_PresetFolder>();
			// Recurses through the whole subtree eagerly. Like file loading below, a sub-directory
			// that cannot be listed is logged and skipped.
			foreach (var item in Directory.EnumerateDirectories(Path)) try
					{
						newSubFolders.Add(new VM_PresetFolder(item));
					}
					catch (UnauthorizedAccessException axe) { DebugHelpers.WriteLine(typeof(VM_PresetManager), $"The preset folder could not be loaded.\n{axe.Message}"); }
			SubFolders = newSubFolders;

			var newPresets = new ObservableCollection<VM_Preset>();
			// Only this folder's own files; sub-folders load theirs through the recursion above.
			var Subset = Directory.EnumerateFiles(path, $"*.{Preset.Extension}", SearchOption.TopDirectoryOnly);
			if (Subset != null) foreach (var subItem in Subset) try
					{
						// A file that fails to deserialize is logged and skipped, so one bad file
						// does not stop the others from loading.
						newPresets.Add(new VM_Preset(SerializationHelpers.DeserializeJson<Preset>(subItem)));
					}
					catch (Exception axe) { DebugHelpers.WriteLine(typeof(VM_PresetManager), $"The preset info could not be loaded.\n{axe.Message}"); }
			Presets = newPresets;
		}

		/// <summary>Gets or sets the folder containing this <see cref="VM_PresetFolder"/>.</summary>
		public string Path { get; }

		/// <summary>Gets or sets some preset files contained into this <see cref="VM_PresetFolder"/>.</summary>
		public ObservableCollection<VM_Preset> Presets { get; }

		/// <summary>Gets or sets another sub-folders, within this <see cref="VM_PresetFolder"/>.</summary>
		public ObservableCollection<VM_PresetFolder> SubFolders { get; }

		/// <summary>Gets a value indicating whether this <see cref="VM_PresetFolder"/> contains no useful information.</summary>
		public bool IsEmpty => Presets.Count <= 0 && SubFolders.All(sf => sf.IsEmpty);
	}
}
