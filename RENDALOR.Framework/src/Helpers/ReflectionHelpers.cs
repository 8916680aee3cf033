using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace RENDALOR.Helpers
{
    public static class ReflectionHelpers
    {
        /// <summary>
        /// The concrete, non-generic classes of the loaded assemblies that derive from or implement
        /// the given type, an open generic type included; the type itself is not among them.
        /// </summary>
        public static IEnumerable<Type> GetConstructableImplementingTypes(Type type)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }

                foreach (var candidate in types)
                {
                    if (candidate == type || !candidate.IsClass || candidate.IsAbstract || candidate.ContainsGenericParameters) continue;
                    if (IsImplementing(candidate, type)) yield return candidate;
                }
            }
        }

        /// <summary>
        /// Sets a field of the attribute that the type descriptor holds for the named property of
        /// the instance, such as the flag behind BrowsableAttribute.Browsable. The field is found by
        /// name ignoring case, so a property name finds its backing field. When silent, a missing
        /// property, attribute or field changes nothing instead of throwing.
        /// </summary>
        public static void SetPropertyAttributeField<TAttribute>(object instance, string propertyName, string fieldName, object value, bool silent = true) where TAttribute : Attribute
        {
            try
            {
                var attribute = TypeDescriptor.GetProperties(instance)[propertyName].Attributes[typeof(TAttribute)];
                var field = typeof(TAttribute).GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
                field.SetValue(attribute, value);
            }
            catch (Exception) when (silent)
            {
            }
        }

        private static bool IsImplementing(Type candidate, Type type)
        {
            if (!type.IsGenericTypeDefinition) return type.IsAssignableFrom(candidate);
            if (type.IsInterface) return candidate.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == type);
            for (var current = candidate; current != null; current = current.BaseType)
            {
                if (current.IsGenericType && current.GetGenericTypeDefinition() == type) return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a property of the owner by name, public or not, as TValue; a field of that name is
        /// read when there is no such property (property is then null).
        /// </summary>
        public static TValue GetPropertyValue<TOwner, TValue>(TOwner owner, string name, out PropertyInfo property)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var type = owner?.GetType() ?? typeof(TOwner);
            property = type.GetProperty(name, flags);
            if (property != null) return (TValue)property.GetValue(owner);
            var field = type.GetField(name, flags);
            return field != null ? (TValue)field.GetValue(owner) : default(TValue);
        }

        /// <summary>
        /// The instance method of that name, public or not, declared on the type or one of its base
        /// types (the instance's type when no type is given); null when there is none.
        /// </summary>
        public static MethodInfo GetHiddenMethod(Type type, string name, object instance = null)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var current = type ?? instance?.GetType(); current != null; current = current.BaseType)
            {
                var method = current.GetMethods(flags).FirstOrDefault(m => m.Name == name);
                if (method != null) return method;
            }
            return null;
        }

        /// <summary>
        /// The type of the items of a collection: an array's element type, or the argument of the
        /// IEnumerable&lt;T&gt; it implements (isGeneric is then true); object otherwise.
        /// </summary>
        public static Type GetItemType(this System.Collections.IEnumerable collection, out bool isGeneric)
        {
            var type = collection.GetType();
            if (type.IsArray)
            {
                isGeneric = false;
                return type.GetElementType();
            }

            var enumerable = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            isGeneric = enumerable != null;
            return enumerable?.GetGenericArguments()[0] ?? typeof(object);
        }
    }
}
