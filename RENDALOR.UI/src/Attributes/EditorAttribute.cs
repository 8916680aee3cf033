using System;

namespace RENDALOR.UI.Attributes
{
    /// <summary>
    /// Links a class to its editor, either by listing types or by naming a method that yields the
    /// type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class EditorAttribute : Attribute
    {
        /// <summary>
        /// Only one of Types or GetTypeMethodName is set, depending on the constructor used.
        /// </summary>
        public EditorAttribute(params Type[] types)
        {
            Types = types;
        }

        public EditorAttribute(string getTypeMethodName)
        {
            GetTypeMethodName = getTypeMethodName;
        }

        /// <summary>
        ///     Hold reference to the method used to invoke the instance.
        /// </summary>
        public string GetTypeMethodName { get; }


        /// <summary>
        ///     Hold reference to the type explicitly defined within attribute.
        /// </summary>
        public Type[] Types { get; }
    }
}
