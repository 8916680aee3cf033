using System;

namespace RENDALOR.UI.Attributes
{

    [AttributeUsage(AttributeTargets.Class,  Inherited = false)]
    public sealed class VisualAttribute : Attribute
    {
        /// <summary>
        /// Only one of Types or GetTypeMethodName is set, depending on the constructor used.
        /// </summary>
        public VisualAttribute(params Type[] types)
        {
            Types = types;
        }

        public VisualAttribute(string getTypeMethodName)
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
