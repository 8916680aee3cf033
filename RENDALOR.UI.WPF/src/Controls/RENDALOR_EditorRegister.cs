/*
 * Names editor aliases after target types and uses the object alias as the fallback for types
 * without their own editor. A template that the base register declines to create is turned into an
 * error.
 */
using System;
using RENDALOR.Alerts;
using System.Windows;
using RENDALOR.Runtime;
using Unity;

namespace RENDALOR.UI.WPF.Controls;

/// <summary>
/// Property editors manager.
/// </summary>
internal class RENDALOR_EditorRegister : RENDALOR_DataTemplateRegister
{
    public RENDALOR_EditorRegister()
    {
        DefaultType = typeof(object);
    }

    protected override string GetAliasFromTargetType(Type targetType)
    {
        var name = targetType.Name;
        // Interface names lose their first letter: IColorViewModel becomes ColorViewModel, then
        // Color after the replacements, and finally ColorEditor.
        if (targetType.IsInterface)
            name = name.Remove(0, 1);
        var result = name.Replace("VM_", "").Replace("ViewModel", "")
                         .Replace("Editor", "") + "Editor";
        return result;
    }
    protected override DataTemplate AddTemplate(Type editedType, Type editorType)
    {
        // A null from the base means the editor type is already an alias key, so an alert is
        // thrown instead of returning null.
        return base.AddTemplate(editedType, editorType) ??
                throw new CorruptedApiAlert(AlertLevel.Error, "Property editor registration failed.",
                        $"The property editor {editorType} is already registered.");
    }
}
