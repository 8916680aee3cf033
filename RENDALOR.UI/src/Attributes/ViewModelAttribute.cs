using System;

namespace RENDALOR.UI.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ViewModelAttribute : Attribute
    {
        /// <summary>
        /// Only one of ViewModelType or ViewModelTypeName is set, depending on the constructor
        /// used.
        /// </summary>
        public ViewModelAttribute(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public ViewModelAttribute(string viewModelTypeName)
        {
            ViewModelTypeName = viewModelTypeName;
        }

        /// <summary>
        ///     Hold reference to the type that represents the view model.
        /// </summary>
        public Type ViewModelType { get; }

        /// <summary>
        ///     Hold reference to the type that represents the view model.
        /// </summary>
        public string ViewModelTypeName { get; }
    }
}
