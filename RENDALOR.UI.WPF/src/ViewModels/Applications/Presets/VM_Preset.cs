using RENDALOR.Catalogs;
using RENDALOR.UI.ViewModels;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.ViewModels.Applications.Presets
{
	/// <summary>Provides a view model containing basic structure and commands for a <see cref="Preset"/>.</summary>
	public class VM_Preset : VM_Base
	{
		/// <summary>Stores a value for the <see cref="SearchWeight"/> property.</summary>
		private double searchWeight;

		/// <summary>Stores a value for the <see cref="SaveAsCommand"/> property.</summary>
		private ICommand saveAsCommand;

		/// <summary>Stores a value for the <see cref="LoadCommand"/> property.</summary>
		private ICommand loadCommand;

		/// <summary>Initializes a new instance of the <see cref="VM_Preset"/> class.</summary>
		/// <param name="preset">The preset to edit.</param>
		public VM_Preset(Preset preset) => Preset = preset;

		/// <summary>Gets the preset to edit.</summary>
		protected Preset Preset { get; }

		/// <summary>Gets or sets the alias of the preset.</summary>
		public string Alias
		{
			// Requires Preset.Identity to be set; the alias is stored only on the preset.
			get => Preset.Identity.Alias;
			set
			{
				// Reads the current value back through the getter, so no notification is raised
				// when nothing changes.
				if (string.Equals(Alias, value, StringComparison.Ordinal)) return;

				Preset.Identity.Alias = value;
				OnPropertyChanged();
			}
		}

		/// <summary>Gets or sets a human-readable description text about the preset.</summary>
		public string Description
		{
			get => Preset.Description;
			set
			{
				if (string.Equals(Description, value, StringComparison.Ordinal)) return;

				Preset.Description = value;
				OnPropertyChanged();
			}
		}

		/// <summary>Gets or sets the file system path to the preset's illustration picture.</summary>
		public string IllustrationPath
		{
			// Returns the text the Uri was built from, not its normalized form, so the equality
			// check below compares what the user typed.
			get => Preset.IllustrationPath.OriginalString;
			set
			{
				if (string.Equals(IllustrationPath, value, StringComparison.Ordinal)) return;

				// The value must be an absolute path or URI; otherwise the Uri constructor throws
				// and the preset keeps its old path.
				Preset.IllustrationPath = new Uri(value);
				OnPropertyChanged();
			}
		}

		/// <summary>Gets or sets user notes.</summary>
		public string Notes
		{
			get => Preset.Notes;
			set
			{
				if (string.Equals(Notes, value, StringComparison.Ordinal)) return;

				// The preset raises its own notification; this property notifies bindings on the
				// view model separately.
				Preset.Notes = value;
				OnPropertyChanged();
			}
		}

		/// <summary>Gets or sets a value indicating whether you consider that preset to be a personal favorite.</summary>
		public bool IsFavorite
		{
			get => Preset.IsFavorite;
			set
			{
				if (IsFavorite == value) return;

				Preset.IsFavorite = value;
				OnPropertyChanged();
			}
		}

		/// <summary>Gets the approximate matching weight of the current viewmodel given a list of search criteria.</summary>
		[Browsable(false)]
		public double SearchWeight
		{
			get => searchWeight;
			internal set
			{
				// Exact comparison, so any change in weight, however small, raises a notification.
				if (searchWeight == value) return;

				searchWeight = value;
				OnPropertyChanged();
			}
		}

		#region Commands

		/// <summary>Gets a command that asks the user to save the preset to a location of their choosing.</summary>
		public ICommand SaveAsCommand
		{
			get => saveAsCommand;
			protected set
			{
				if (Equals(saveAsCommand, value)) return;

				saveAsCommand = value;
				OnPropertyChanged();
			}
		}

		/// <summary>Gets a command that asks the user to select a preset file to load and apply to the form.</summary>
		public ICommand LoadCommand
		{
			get => loadCommand;
			protected set
			{
				if (Equals(loadCommand, value)) return;

				loadCommand = value;
				OnPropertyChanged();
			}
		}

		#endregion Commands
	}
}
