/*
 * Declares the view model for editing a single property: it exposes the property as text,
 * validates and parses input strings into typed values through a command, tracks whether the value
 * is the default and can reset it.
 */
using Prism.Commands;
using System;

namespace RENDALOR.UI.Controls.PropertyGrid
{
    public interface IVM_PropertyEditor
    {
        object Property { get; set; }
        Type PropertyType { get;  }
        string Name { get; }
        string Value { get; set; }
        object DefaultValue { get; }
        bool IsDefault { get; }
        bool IsEditable { get; }
        DelegateCommand<string> ParseCommand { get; }
        DelegateCommand ResetCommand { get; }

        bool ValidateInput(string input);
        void OnPropertySet();
        string GetValue();
        void SetValue(object value);
        object Parse(string input);
        void Reset();
    }
}
