using RENDALOR.Catalogs;
using RENDALOR.Helpers;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.WPF.Runtime;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace RENDALOR.UI.WPF.ViewModels.Applications.Presets
{
	/// <summary>Defines the most basic structure for a library of things.</summary>
	[DataContract]
	public abstract class VM_Library<T> : VM_ScreenBase
		where T : ICloneable<T>
	{
		/// <summary>Stores a value for the <see cref="SerializedItems"/> property.</summary>
		private ObservableCollection<T> serializedItems;

		/// <summary>Registers additional items that might have been loaded from existing files or other means.</summary>
		/// <returns>The registered items.</returns>
		protected abstract ObservableCollection<T> RegisterSerializedItems();

		#region Initialization

		/// <summary>Initializes a new instance of the <see cref="VM_Library{T}"/> class.</summary>
		public VM_Library()
		{
			// Order matters: MergeAllItems reads CompiledItems and SerializedItems, so both must
			// be assigned first. These virtual calls run before a derived constructor's body, so
			// overrides must not rely on state that body sets.
			CompiledItems = RegisterCompiledItems();
			SerializedItems = RegisterSerializedItems();
			// Items is a separate collection built once here, so later replacing SerializedItems
			// does not change it.
			Items = MergeAllItems();
		}

		#endregion Initialization

		/// <summary>Gets the items generated automatically from the current build of RENDALOR.</summary>
		public ObservableCollection<T> CompiledItems { get; }

		/// <summary>Gets or sets the items that were serialized to the disk.</summary>
		[DataMember]
		public ObservableCollection<T> SerializedItems
		{
			get => serializedItems;
			private set
			{
				if (Equals(serializedItems, value)) return;

				serializedItems = value;
				OnPropertyChanged();
			}
		}

		/// <summary>Gets all the items of this library, merging the ones that were serialized and those that were built automatically.</summary>
		public ObservableCollection<T> Items { get; }

		/// <summary>Gives you the opportunity to create additional items generated automatically from the current build of RENDALOR.</summary>
		/// <returns>The additional compiled items.</returns>
		protected virtual ObservableCollection<T> RegisterCompiledItems()
		{
			T newItem;
			var Result = new ObservableCollection<T>();
			// Searches only the assembly that declares T, and keeps only concrete classes with a
			// public parameterless constructor, since New.Instance gets no arguments.
			foreach (var Type in UIClient.Instance.Content.FindImplementations(typeof(T), Assembly.GetAssembly(typeof(T))).Where(rt => !rt.IsAbstract && rt.IsClass && rt.GetConstructor(Type.EmptyTypes) != null))
				if (FilterNewItem(newItem = (T)New.Instance(Type))) Result.Add(newItem);

			return Result;
		}

		/// <summary>Merges <see cref="CompiledItems"/> and <see cref="SerializedItems"/>.</summary>
		/// <returns>The full collection of items.</returns>
		protected virtual ObservableCollection<T> MergeAllItems()
		{
			var Result = new ObservableCollection<T>();

			// Compiled items come first, then serialized ones; duplicates are kept and a null
			// collection is skipped.
			if (CompiledItems != null) foreach (var Item2 in CompiledItems) Result.Add(Item2);

			if (SerializedItems != null) foreach (var Item2 in SerializedItems) Result.Add(Item2);

			return Result;
		}

		/// <summary>Filters a new instance of <typeparamref name="T"/> that would be eventually added to <see cref="Items"/>.</summary>
		/// <param name="toAdd">A new instance of <typeparamref name="T"/> intended to be added to <see cref="Items"/>.</param>
		/// <returns><see langword="true"/> to allow the addition, <see langword="false"/> to filter it.</returns>
		protected virtual bool FilterNewItem(T toAdd) => toAdd != null;

		#region Methods

		/// <summary>
		/// Creates a new instance of <see cref="RENDALOR.UI.Interactivity.Choice{TKey,TValue}"><![CDATA[Choice<T, string>]]></see>
		/// containing all the available keys in your library,
		/// plus their resulting string values that should be used in a <see cref="WPF.Controls.TextSelector"/> control.
		/// </summary>
		/// <returns>A new instance of <see cref="RENDALOR.UI.Interactivity.Choice{TKey,TValue}"><![CDATA[Choice<T, string>]]></see>.</returns>
		public virtual Choice<T, string> CreateSelector()
		{
			var Result = new Choice<T, string>();
			// The display text is each item's ToString(); a null item gives an empty string.
			foreach (var Item2 in Items) Result[Item2] = $"{Item2}";
			return Result;
		}

		#endregion Methods
	}
}
