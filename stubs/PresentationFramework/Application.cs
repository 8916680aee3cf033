// Stand-in for WPF's application and resource dictionaries: the application is the current one once made; a
// dictionary holds its own resources and looks through its merged ones; loading a component reads no XAML.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace System.Windows
{
    public partial class Application
    {
        public Application()
        {
            Current = this;
        }

        /// <summary>
        /// Reads no XAML: the component's named elements (the internal fields its markup declares) are made empty.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            if (!(component is System.Windows.Markup.IComponentConnector)) return;
            for (var type = component.GetType(); type != null && type.Assembly != typeof(Application).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsAssembly && typeof(DependencyObject).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract
                        && field.GetValue(component) == null && field.FieldType.GetConstructor(Type.EmptyTypes) != null)
                        field.SetValue(component, Activator.CreateInstance(field.FieldType));
        }

        public static object LoadComponent(Uri resourceLocator) => new ResourceDictionary { Source = resourceLocator };

        public static object LoadComponent(Uri resourceLocator, bool bSkipJournaledProperties) => LoadComponent(resourceLocator);
    }

    public class ResourceDictionary : IEnumerable
    {
        private readonly Dictionary<object, object> _values = new Dictionary<object, object>();

        public Collection<ResourceDictionary> MergedDictionaries { get; } = new Collection<ResourceDictionary>();

        public Uri Source { get; set; }

        public void Add(object key, object value) => _values.Add(key, value);

        public void Remove(object key) => _values.Remove(key);

        public bool Contains(object key) => _values.ContainsKey(key) || MergedDictionaries.Any(d => d.Contains(key));

        public object this[object key]
        {
            get
            {
                if (_values.TryGetValue(key, out var value)) return value;
                foreach (var merged in MergedDictionaries)
                    if (merged.Contains(key)) return merged[key];
                return null;
            }
            set => _values[key] = value;
        }

        public IEnumerator GetEnumerator() => _values.GetEnumerator();
    }
}
