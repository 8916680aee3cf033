/*
 * Supplies editors for an Xceed PropertyGrid. PropertyEditorRegister builds a XAML DataTemplate
 * for each editor control type and maps the editor type and each of its edited types to one
 * definition, with a lookup by property type that falls back to the definition registered for
 * object. Each template creates the editor and binds its Property once to Value; the editor passes
 * its PropertyItem to a view model chosen at construction and makes that view model its
 * DataContext. PropertyGridHelpers finds the object that owns an edited property by walking up its
 * parent elements.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Concurrent;

using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;

using RENDALOR.Helpers;
using RENDALOR.UI.Controls.PropertyGrid;
using RENDALOR.UI.WPF.Reflection;




namespace RENDALOR.UI.WPF.Controls.PropertyGrid
{
	public class PropertyEditor : UserControl, IDisposable, ITypeEditor, IPropertyEditor
	{
		public static readonly DependencyProperty PropertyProperty = DependencyProperty.Register
		(
			  "Property",
			  typeof(PropertyItem),
			  typeof(PropertyEditor),
			  new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
		);
		
		
		/// <summary>
		/// The view model type is resolved from the runtime type, so each derived editor can get
		/// its own view model. Assigning through ViewModel calls the virtual OnPropertyViewModelSet
		/// before any derived constructor body has run.
		/// </summary>
		public PropertyEditor()
		{
			DataContextChanged -= OnDataContextChanged;
			DataContextChanged += OnDataContextChanged;

			var viewModelType = ((UIContentManager)RENDALOR.Runtime.Client.Instance.Content).ResolveViewModel(this.GetType());

			if((viewModelType != null)
				&& typeof(IVM_PropertyEditor).IsAssignableFrom(viewModelType))
			{
				ViewModel = (IVM_PropertyEditor)New.Instance(viewModelType);
			}
			
		}


		protected virtual void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var property = DataContext as PropertyItem;

			if (property != null)
			{
				Property = property;
			}
		}
		public IVM_PropertyEditor ViewModel
		{
			get { return _viewModel; }
			set
			{
				_viewModel = value;
				OnPropertyViewModelSet();
			}
		}
		private IVM_PropertyEditor _viewModel;
		
		/// <summary>
		/// This setter runs only on code assignments, as from ResolveEditor or
		/// OnDataContextChanged; a XAML binding or a direct SetValue on PropertyProperty stores the
		/// item without handing it to the view model or changing DataContext.
		/// </summary>
		public PropertyItem Property
		{
			get { return (PropertyItem)GetValue(PropertyProperty); }
			set
			{
				SetValue(PropertyProperty, value);

				ViewModel.Property = value;
				
				DataContext = ViewModel;				
			}
		}


		protected virtual void OnPropertyViewModelSet()
		{
			// Do nothing
		}


		/// <summary>
		/// Hands the item to the view model through Property and returns this same instance as the
		/// editor, so one control instance serves one property.
		/// </summary>
		public FrameworkElement ResolveEditor(PropertyItem propertyItem)
		{
			Property = propertyItem;
			return this;
		}
		
		public void Dispose()
		{
			DataContextChanged -= OnDataContextChanged;
		}
	}

	// IMPORTANT: Editors are resolved bottom-up, so more specific types have precedence over their ancestors. 
	public class PropertyEditorRegister : EditorDefinitionCollection, IPropertyEditorRegister
	{
		/// <summary>
		/// Templates records the generated template per editor type; Editors maps each editor type
		/// and each edited type to its definition and is the map that lookups consult.
		/// </summary>
		private ConcurrentDictionary<Type, DataTemplate> Templates { get; } = new ConcurrentDictionary<Type, DataTemplate>();
		private ConcurrentDictionary<Type, EditorDefinitionBase> Editors { get; } = new ConcurrentDictionary<Type, EditorDefinitionBase>();
		private static readonly Type ObjectType = typeof(System.Object);

		/// <summary>
		/// A Type key is looked up in Editors and otherwise falls back to the object definition;
		/// any other key uses the base collection. The fallback requires that an editor for object
		/// has been added, or the dictionary indexer throws KeyNotFoundException.
		/// </summary>
		public override EditorDefinitionBase this[object propertyId]
		{
			get
			{
				var propertyType = propertyId as Type;

				return propertyType == null ?
						base[propertyId]
						: (Editors.LookForType(propertyType, true, true) ?? Editors[ObjectType]);
			}
		}

		/// <summary>
		/// Adding the same editor type twice throws CorruptedApiAlert. An edited type that is
		/// already mapped is overwritten, so the editor added last for that type wins in lookups.
		/// </summary>
		public void Add(Type editorType, Type[] editedTypes)
		{
			var targetTypeDefinition = editedTypes.Select(t => new TargetPropertyType { Type = t })
													.ToList();

			var template = default(DataTemplate);
			if (Editors.TryGetValue(editorType, out var fieldValue) == false)
			{
				// Create template for specified editor
				template = CreateTemplate(editorType);
				Templates[editorType] = template;

				// Create editor definition
				var definition = new EditorTemplateDefinition
				{
					EditingTemplate = template,
					TargetProperties = targetTypeDefinition
				};

				// Register property editor type inside PropertyGrid (using a collection of templates).
				Add(definition);

				// Register editor type and all edited types with their corresponding registered editor. 
				Editors[editorType] = definition;

				for (var i = 0; i < editedTypes.Length; i++)
				{
					var editedType = editedTypes[i];
					Editors[editedType] = definition;
				}
			}
			else
			{
				throw new Alerts.CorruptedApiAlert(Alerts.AlertLevel.Warning, "Property editor registration failed.",
								  $"The property editor {editorType} is already registered.");
			}
		}


		/// <summary>
		/// Returns true only for a direct match; otherwise it outputs the object editor's template
		/// and returns false, so callers always receive a template. The cast holds because Add only
		/// stores EditorTemplateDefinition instances.
		/// </summary>
		public bool TryGetEditorTemplate(Type type, out object template)
		{
			var editDefinition = Editors.LookForType(type, true, true);

			var success = false;
			if(editDefinition != null)
			{
				success  = true;
			}
			else
			{
				editDefinition = Editors[ObjectType];
			}

			template = ((EditorTemplateDefinition)editDefinition).EditingTemplate;

			return success;

		}

		/// <summary>
		/// This created a <see cref="DataTemplate"/> for the supplied property editor.
		/// </summary>
		private static DataTemplate CreateTemplate(Type editorType)
		{
			// Example: a type MyEditor in namespace Foo.Bar of assembly Lib gets the ToCamelCase
			// form of "Bar" as alias, the key "MyEditor_PropertyEditor" and the xmlns
			// "clr-namespace:Foo.Bar;assembly=Lib".
			var editorNamespace	    = editorType.Namespace;

			var editorAssemblyName   = editorType.Assembly.GetName().Name;
			var editorNamespaceXmlns = $"clr-namespace:{editorNamespace};assembly={editorAssemblyName}";
			
			// Alias for editor namespace
			var editorNamespaceAlias	     = editorNamespace.Split('.').Last().ToCamelCase();

			var editorName         = editorType.Name;
			var templateKey = editorName + "_PropertyEditor";
			
			var xml = "<DataTemplate x:Key=\"" + templateKey + "\"><" + editorNamespaceAlias + ":" + editorName + " Property=\"{Binding Value, Mode = OneTime}\"/></DataTemplate>";
			
			var parserContext = new ParserContext();
			// The empty prefix maps to the WPF presentation namespace so DataTemplate resolves
			// unqualified, and "x" supplies x:Key.
			parserContext.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
			parserContext.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
			parserContext.XmlnsDictionary.Add(editorNamespaceAlias, editorNamespaceXmlns);

			return (DataTemplate)XamlReader.Parse(xml, parserContext);
		}
	}

	
	public static class PropertyGridHelpers
	{
		/// <summary>
		/// Climbs ParentElement through nested PropertyItems up to the PropertyGrid and stops at
		/// any other element type. It returns the closest parent item's Value when that item is a
		/// CustomPropertyItem with a non-null Value, otherwise the grid's SelectedObject, otherwise
		/// null. For example, a sub-property under a CustomPropertyItem yields that item's Value,
		/// and a top-level property yields the selected object.
		/// </summary>
		public static object GetParent(this PropertyItem editedProperty, out Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid propertyGrid, out PropertyItem parentProperty)
		{
			propertyGrid   = null;
			parentProperty = null;

			if(editedProperty == null)
			{
				return null;
			}

			var parent = editedProperty.ParentElement;

			while(parent != null)
			{
				var grid = parent as Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid;
				if(grid != null)
				{
					propertyGrid =	grid;
					break;
				}
				else
				{
					var property = parent as PropertyItem;
					if(property != null)
					{
						// After the loop this holds the closest PropertyItem above the edited
						// property.
						parentProperty = parentProperty ?? property;
						parent		   = property.ParentElement;
					}
					else
					{
						break;
					}
				}
			}

			return (parentProperty as CustomPropertyItem)?.Value ?? propertyGrid?.SelectedObject;
		}
	}
}
