/*
 * Edits a catalog item's provider, model, description and URLs through a property grid. The
 * constructor collects the known provider names from the catalog tag graph and exposes them
 * through a sorted view. When the base sets EditedObject, OnEditedObjectSet casts it to a
 * CatalogItem and splits its title into a provider and a model. It then copies the description and
 * the URL strings into the bound properties. Each setter raises change notification only when the
 * value actually differs.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.UI.Shells;
using RENDALOR.UI.WPF.ViewModels.Catalogs;
using RENDALOR.UI.WPF.ViewModels.Editors.Catalogs;
using Prism.Commands;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
namespace RENDALOR.UI.WPF.ViewModels.Editors.Catalogs
{
	public class VM_CatalogItemEditor : VM_EditorBase
	{
		private CatalogItem _editedCatalogItem;
		private string _provider;
		private string _model;
		private string _description;
		private string _infoUrl;
		private string _iconUrl;

		public VM_CatalogItemEditor()
		{
			ClearFocusCommand = new DelegateCommand(Keyboard.ClearFocus);

			ParseIconPathCommand = new DelegateCommand<string>(ParseIconPath);

			// Only tags whose Parents contain the Provider topic are kept, and a null Parents
			// counts as no match. Underscores become spaces, so "Big_Co" is listed as "Big Co".
			Providers =
				new ObservableCollection<string>(RENDALOR.Runtime.Client.Instance.Catalogs.Tags
					.Vertices.Where(t => t.Parents?.Contains(TopicTag.Provider) ?? false)
					.Select(t => t.Title.Replace("_", " ")));

			ProvidersView = CollectionViewSource.GetDefaultView(Providers);
			// A default SortDescription names no property and ascends, so the view orders the
			// provider strings by their own value.
			ProvidersView.SortDescriptions.Add(new());
		}

		#region Bindings

		#region Commands

		[Browsable(false)]
		public ICommand ClearFocusCommand { get; }

		[Browsable(false)]
		public ICommand ParseIconPathCommand { get; }

		private CatalogItem EditedCatalogItem
		{
			get => _editedCatalogItem;
			set
			{
				// Static Equals compares nulls without throwing, so clearing an already-empty item
				// raises no notification.
				if (Equals(_editedCatalogItem, value))
					return;

				_editedCatalogItem = value;
				OnPropertyChanged();
			}
		}

		[Browsable(false)]
		public string EditableProvider
		{
			// Write-only. It fills Provider only while none is chosen and the input is non-empty;
			// once Provider is set, further input is ignored.
			set
			{
				if (Provider != null)
					return;

				if (!string.IsNullOrEmpty(value))
					Provider = value;
			}
		}

		/// <summary>
		/// Gets or sets the Provider.
		/// </summary>
		/// <value>The Provider.</value>
		[PropertyOrder(0)]
		public string Provider
		{
			get => _provider;
			set
			{
				// Ordinal comparison, so a change in letter case alone still counts as a change
				// and raises notification.
				if (string.Equals(_provider, value, StringComparison.Ordinal))
					return;

				_provider = value;
				OnPropertyChanged();
			}
		}

		[Browsable(false)]
		public ICollectionView ProvidersView { get; }

		private ObservableCollection<string> Providers { get; }

		/// <summary>
		/// Gets or sets the Model.
		/// </summary>
		/// <value>The Model.</value>
		[PropertyOrder(1)]
		public string Model
		{
			get => _model;
			set
			{
				if (string.Equals(_model, value, StringComparison.Ordinal))
					return;
				_model = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the Description.
		/// </summary>
		/// <value>The Description.</value>
		[PropertyOrder(2)]
		public string Description
		{
			get => _description;
			set
			{
				if (string.Equals(_description, value, StringComparison.Ordinal))
					return;
				_description = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the Info URL.
		/// </summary>
		/// <value>The info URL.</value>
		[PropertyOrder(3)]
		public string InfoURL
		{
			get => _infoUrl;
			set
			{
				if (string.Equals(_infoUrl, value, StringComparison.Ordinal))
					return;
				_infoUrl = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the Icon URL.
		/// </summary>
		/// <value>The icon URL.</value>
		[Browsable(false)]
		public string IconURL
		{
			get => _iconUrl;
			set
			{
				if (string.Equals(_iconUrl, value, StringComparison.Ordinal))
					return;

				_iconUrl = value;
				OnPropertyChanged();
			}
		}

		#endregion Bindings	

		#endregion

		protected override void OnEditedObjectSet()
		{
			base.OnEditedObjectSet();

			// Throws InvalidCastException if the edited object is not a CatalogItem.
			EditedCatalogItem = (CatalogItem)EditedObject;

			// Attributes
			var titleAndProvider = EditedCatalogItem.Title.Split(' ');
			// The fallback splits on the first space. "Big Co Scanner 3" gives provider "Big" and
			// model "Co Scanner 3".
			var provider = titleAndProvider[0];
			var model = titleAndProvider.Length > 1 ? string.Join(" ", titleAndProvider.Skip(1)) : string.Empty;
			var title = EditedCatalogItem.Title;
			// A provider matches only as whole words: the title must end right after it or
			// continue with a space. The longest match wins, so a known "Big Co" beats "Big" and
			// yields model "Scanner 3".
			var matchedProvider = Providers
				.Where(p => title.StartsWith(p, StringComparison.InvariantCultureIgnoreCase)
					&& (title.Length == p.Length || title[p.Length] == ' '))
				.OrderByDescending(p => p.Length)
				.FirstOrDefault();
			if (matchedProvider != null)
			{
				provider = matchedProvider;
				// The +1 skips the separating space; a title equal to the provider leaves Model
				// empty.
				model = title.Length > matchedProvider.Length ? title.Substring(matchedProvider.Length + 1) : string.Empty;
			}

			// Matched case-insensitively against the known providers; a title that starts with no
			// known provider leaves Provider null, and its first word is lost from Model.
			Provider = Providers.FirstOrDefault(p => string.Equals(provider, p, StringComparison.InvariantCultureIgnoreCase));
			Model = model;
			Description = EditedCatalogItem.Description;

			// Urls
			InfoURL = EditedCatalogItem.URL.OriginalString;
			// OriginalString keeps the stored text; a null URL or IllustrationPath would throw
			// here.
			IconURL = EditedCatalogItem.IllustrationPath.OriginalString;
		}

		/// <summary>
		/// Stores the input unchanged as IconURL, then drops keyboard focus so the edit box loses
		/// focus.
		/// </summary>
		protected void ParseIconPath(string input)
		{
			IconURL = input;
			Keyboard.ClearFocus();
		}

		public override void Validate()
		{
			base.Validate();
		}
	}
}
