using RENDALOR.Catalogs;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.UI.WPF.ViewModels.Applications.Presets
{
	/// <summary>Defines the most basic structure of information about a preset.</summary>
	[DataContract]
	public class Preset : InfoItem
	{
		/// <summary>Gets the common file extension used by RENDALOR preset files.</summary>
		public const string Extension = "preset";

		/// <summary>Gets a set of metadata associated with this preset.</summary>
		[DataMember]
		public Dictionary<string, object> Metadata { get; } = new Dictionary<string, object>();

		/// <summary>Initializes a new instance of the <see cref="Preset"/> class.</summary>
		protected Preset() { }

		/// <summary>Initializes a new instance of the <see cref="Preset"/> class.</summary>
		/// <param name="title">The preset title.</param>
		/// <param name="description">The preset description.</param>
		/// <param name="illustrationPath">The path to an illustration.</param>
		public Preset(string title, string description, string illustrationPath) : base(title, description, illustrationPath) { }

		/// <summary>Initializes a new instance of the <see cref="Preset"/> class.</summary>
		/// <param name="clonee">An existing <see cref="Preset"/> to clone.</param>
		public Preset(Preset clonee) : base(clonee)
		{
			// Assigns the backing fields directly, so building the clone raises no change
			// notifications.
			notes = clonee.Notes;
			isFavorite = clonee.IsFavorite;
			// Copies the dictionary, so adding or removing keys on the clone leaves the source
			// untouched; the stored values themselves are shared.
			Metadata = new Dictionary<string, object>(clonee.Metadata);
		}

		/// <summary>Stores a value for the <see cref="Notes"/> property.</summary>
		private string notes;

		/// <summary>Stores a value for the <see cref="IsFavorite"/> property.</summary>
		private bool isFavorite;

		/// <summary>Gets or sets user notes.</summary>
		[DataMember]
		public string Notes
		{
			get => notes;
			set
			{
				// Ordinal comparison treats two nulls as equal, so setting null twice raises only
				// one notification.
				if (string.Equals(notes, value, System.StringComparison.Ordinal)) return;

				notes = value;
				OnPropertyChanged();
			}
		}

		/// <summary>Gets or sets a value indicating whether you consider that preset to be a personal favorite.</summary>
		[DataMember]
		public bool IsFavorite
		{
			get => isFavorite;
			set
			{
				if (isFavorite == value) return;

				isFavorite = value;
				OnPropertyChanged();
			}
		}

		/// <summary>Creates a new instance of <see cref="Preset"/>, that is an exact clone of the current object.</summary>
		/// <returns>An instance of <see cref="Preset"/>.</returns>
		public override InfoItem Clone() => new Preset(this);
	}
}
