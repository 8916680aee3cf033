using System;
using System.Reflection;

// ReSharper disable once CheckNamespace
namespace RENDALOR.UI.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SelectionSourceAttribute : Attribute
    {
        public SelectionSourceAttribute(Type parentType, string getTypeMethodName)
        {
            // Resolves a static method of any visibility on the given type once, when the
            // attribute is built.
            Method = parentType.GetMethod(getTypeMethodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        }

        /// <summary>
        /// This form leaves Method null and keeps only the name.
        /// </summary>
        public SelectionSourceAttribute(string propertyOrMethodName)
        {
            PropertyOrMethodName = propertyOrMethodName;
        }

        /// <summary>
        ///     Hold reference to the method used to invoke the instance.
        /// </summary>
        public MethodInfo Method { get; }

        public string PropertyOrMethodName { get; }
    }
}
