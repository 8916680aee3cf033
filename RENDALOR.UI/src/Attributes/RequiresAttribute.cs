/*
 * Declares, on a property, which properties of an object must hold values and which method to call
 * with them. Validate reads the named properties by reflection into Values, and Initialize then
 * passes those Values to the named method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RENDALOR.UI.Attributes
{

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RequiresAttribute : Attribute
    {
        private Type _type;


        public RequiresAttribute(string initializerName, params string[] propertyNames)
        {
            InitializerName = initializerName;
            PropertyNames = propertyNames;
            HasInitializer = !string.IsNullOrEmpty(InitializerName);
        }

        public string InitializerName { get; }

        public bool HasInitializer { get; }

        public IReadOnlyList<string> PropertyNames { get; }

        public Type Type
        {
            get { return _type; }
            // Setting Type re-resolves Properties by name with GetProperty; a name the type lacks
            // gives a null entry, and an empty name list gives a null list.
            set
            {
                _type = value;
                Properties = _type == null ? null : GetProperties(_type);
            }
        }

        public List<PropertyInfo> Properties { get; private set; }

        public List<object> Values { get; private set; }

        private List<PropertyInfo> GetProperties(Type type)
        {
            return PropertyNames.Count < 1 ? null : PropertyNames.Select(type.GetProperty).ToList();
        }

        public void RefreshValues(object @object)
        {
            if (@object == null)
            {
                Values = null;
                return;
            }
            
            // Properties are resolved again on every call from the runtime type, so one attribute
            // can serve objects of different types.
            Type = @object.GetType();

            if (Properties == null || Properties.Count != PropertyNames.Count)
                return;

            var values = new List<object>(Properties.Count);

            foreach (var property in Properties)
                values.Add(property?.GetValue(@object));

            Values = values;
        }

        public bool Validate(object @object)
        {
            RefreshValues(@object);

            // Without values, passes only when no properties are required.
            if (Values == null)
                return PropertyNames.Count < 1;

            // Fails if any value is null or an empty list or array; for example, names ["Items"]
            // with Items an empty List give false.
            return !Values.Any(v =>
            {
                if (v == null)
                    return true;

                if (v is System.Collections.IList list)
                    return list.Count < 1;
    
                return v is Array array ? array.Length < 1 : false;
            });
        }

        public void Initialize(object propertyParent)
        {
            // Looks up an instance method of any visibility; if none is found, nothing is invoked.
            var initMethod = propertyParent.GetType().GetMethod(InitializerName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            // A parameterless method gets no arguments; otherwise Values, filled by an earlier
            // RefreshValues or Validate, are passed in PropertyNames order.
            initMethod?.Invoke(propertyParent, initMethod.GetParameters().Length == 0 ? null : Values.ToArray());
        }
    }
}
