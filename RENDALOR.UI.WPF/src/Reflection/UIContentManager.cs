using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using RENDALOR.Helpers;
using RENDALOR.Reflection;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Runtime;
using Unity;

namespace RENDALOR.UI.WPF.Reflection
{
    /// <summary>
    /// Content manager of the WPF clients: besides the base content, it finds the views and view models of the
    /// registered assemblies and hands them to the UI registers (navigation, editors, configurators, property editors).
    /// </summary>
    public class UIContentManager : ContentManager
    {
        private readonly ConcurrentDictionary<Type, Type> _viewModels = new ConcurrentDictionary<Type, Type>();
        private readonly ConcurrentDictionary<Type, Type> _views = new ConcurrentDictionary<Type, Type>();
        private readonly ConcurrentQueue<(Type Type, Attribute Attribute)> _pendingViews = new ConcurrentQueue<(Type, Attribute)>();

        protected override AssemblyContent GetAssemblyContent(Assembly assembly) => new UIAssemblyContent(this, assembly);

        /// <summary>
        /// Keeps a view attribute found on a type; it is applied when the registration is finalized.
        /// </summary>
        internal void AddViewAttribute(Type type, Attribute attribute)
        {
            if (attribute is ViewModelAttribute viewModel)
            {
                var viewModelType = viewModel.ViewModelType ?? Find(viewModel.ViewModelTypeName);
                if (viewModelType != null)
                {
                    _viewModels[type] = viewModelType;
                    _views[viewModelType] = type;
                }
            }
            else
            {
                _pendingViews.Enqueue((type, attribute));
            }
        }

        /// <summary>
        /// The view model of a view: the one its ViewModel attribute names, else the type named after it
        /// (V_Name gives VM_Name, S_Name gives SM_Name).
        /// </summary>
        public Type ResolveViewModel(Type viewType)
        {
            if (viewType == null) return null;
            if (_viewModels.TryGetValue(viewType, out var viewModelType)) return viewModelType;

            viewModelType = FindCounterpart(viewType, ("V_", "VM_"), ("S_", "SM_"));
            if (viewModelType != null) _viewModels[viewType] = viewModelType;
            return viewModelType;
        }

        /// <summary>
        /// The view of a view model: the one registered for it, else the type named after it
        /// (VM_Name gives V_Name, SM_Name gives S_Name).
        /// </summary>
        public Type ResolveView(Type viewModelType)
        {
            if (viewModelType == null) return null;
            if (_views.TryGetValue(viewModelType, out var viewType)) return viewType;

            viewType = FindCounterpart(viewModelType, ("VM_", "V_"), ("SM_", "S_"));
            if (viewType != null) _views[viewModelType] = viewType;
            return viewType;
        }

        private Type FindCounterpart(Type type, params (string From, string To)[] prefixes)
        {
            foreach (var (from, to) in prefixes)
            {
                if (!type.Name.StartsWith(from)) continue;
                var name = to + type.Name.Substring(from.Length);
                var counterpart = Find(name, type);
                if (counterpart != null) return counterpart;
            }
            return null;
        }

        public override void FinalizeContentRegistration()
        {
            base.FinalizeContentRegistration();

            var client = UIClient.Instance;
            while (_pendingViews.TryDequeue(out var pending))
            {
                var (type, attribute) = pending;
                switch (attribute)
                {
                    case NavigationAttribute navigation:
                        client?.Container.RegisterType(typeof(object), type, navigation.Alias ?? type.Name);
                        break;
                    case EditorAttribute editor:
                        client?.Editors?.Add(type, GetTypes(type, editor.Types, editor.GetTypeMethodName));
                        break;
                    case ConfiguratorAttribute configurator:
                        client?.Configurators?.Add(type, GetTypes(type, configurator.Types, configurator.GetTypeMethodName));
                        break;
                    case PropertyEditorAttribute propertyEditor:
                        client?.PropertyEditors?.Add(type, GetTypes(type, propertyEditor.Types, propertyEditor.GetTypeMethodName));
                        break;
                }
            }
        }

        /// <summary>
        /// The types an attribute names, or those returned by the static method it names on the type.
        /// </summary>
        private static Type[] GetTypes(Type type, Type[] types, string getTypeMethodName)
        {
            if (types != null && types.Length > 0) return types;
            if (string.IsNullOrEmpty(getTypeMethodName)) return new Type[0];

            var method = type.GetMethod(getTypeMethodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
            var result = method?.Invoke(null, null);
            return result as Type[] ?? (result as Type != null ? new[] { (Type)result } : new Type[0]);
        }
    }

    /// <summary>
    /// Content of one assembly for the WPF clients: views marked for navigation, editing or configuration, and
    /// the view models of views, are passed to the <see cref="UIContentManager"/>.
    /// </summary>
    public class UIAssemblyContent : AssemblyContent
    {
        public UIAssemblyContent(IContentManager contentManager, Assembly assembly) : base(contentManager, assembly)
        {
        }

        protected override void InterpretTypeAttributes(Type type, Attribute[] attributes)
        {
            base.InterpretTypeAttributes(type, attributes);

            if (!(ContentManager is UIContentManager manager) || !type.IsClass || type.IsAbstract) return;

            foreach (var attribute in attributes)
                if (attribute is NavigationAttribute || attribute is EditorAttribute || attribute is ConfiguratorAttribute
                    || attribute is PropertyEditorAttribute || attribute is ViewModelAttribute)
                    manager.AddViewAttribute(type, attribute);
        }
    }
}
