using System;

namespace RENDALOR.UI.WPF.Controls
{
    /// <summary>
    /// Maps edited types to the views registered for them and builds the data templates that show them.
    /// </summary>
    public interface IDataTemplateRegister
    {
        void Add(Type viewType, Type[] targetTypes);
        bool TryGetViewAlias(Type type, out string alias);
        object GetTemplate(Type type);
    }
}
