/*
 * Registers which editor type handles which edited types, and looks up the editor template for a
 * given type.
 */
using System;

namespace RENDALOR.UI.Controls.PropertyGrid
{
    public interface IPropertyEditorRegister
    {
        void Add(Type editorType, Type[] editedTypes);
        bool TryGetEditorTemplate(Type type, out object template);
    }
}
