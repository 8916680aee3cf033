/*
 * Edits a property whose value is an IChoice object by exposing that object's selected option as
 * SelectedKey. OnPropertySet, and any parent notification naming this property or all properties,
 * read the IChoice from the edited parent through the property descriptor. SetValue writes the new
 * option into that same object and stores it back on the parent. _isValueBeingSet is set around
 * the write so the parent-change handler does not reload Choice mid-write.
 */
using System;
using System.ComponentModel;
using RENDALOR.UI.WPF.ViewModels.Editors;
using RENDALOR.UI.Interactivity;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Collections
{
    public class VM_Choice : VM_PropertyEditorBase
    {
        #region Properties
        public override bool IsExtensible => false;

        IChoice _choice;
        public IChoice Choice
        {
            get => _choice;
            private set
            {
                if(!Equals(_choice, value))
                {
                    _choice = value;
                    // SelectedKey is read through Choice, so replacing the object also changes the
                    // visible key.
                    OnPropertyChanged(nameof(SelectedKey));
                    OnPropertyChanged(nameof(Choice));
                }
            }
        }

        public object SelectedKey
        {
            // Valid only once Choice has been loaded by OnPropertySet; before that Choice is null.
            get => Choice.SelectedOption;
            set
            {
                // Comparing with the current option skips a write, a focus clear and a refresh
                // when the same key is picked again.
                if(!Equals(SelectedKey, value))
                {
                    SetValue(value);
                    OnPropertyChanged(nameof(SelectedKey));
                }
            }
        }
        #endregion Properties

        #region Methods
        public override object Parse(string input)
        {
            return null;
        }
        public override void OnPropertySet()
        {
            Choice = (IChoice)PropertyItem.PropertyDescriptor.GetValue(EditedParent);
            base.OnPropertySet();
        }
        public override void SetDefault()
        {
            // The default is the option that is selected when this runs, not a fixed value.
            DefaultValue = Choice.SelectedOption;
            IsDefault = true;
        }
        public override void SetValue(object value)
        {
            try
            {
                _isValueBeingSet = true;
                Choice.SelectedOption = value;
                PropertyItem.PropertyDescriptor.SetValue(EditedParent, Choice);
                // Matches against the DefaultValue captured by SetDefault.
                IsDefault = Equals(value, DefaultValue);
                OnPropertyChanged(nameof(SelectedKey));
            }
            finally
            {
                _isValueBeingSet = false;
                Keyboard.ClearFocus();
                Refresh();
            }
        }
        public override void OnParentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_isValueBeingSet)
            {
                // Only a change of this editor's own property, or of all properties, reloads the choice.
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName.Equals(PropertyItem.PropertyName))
                {
                    Choice = (IChoice)PropertyItem.PropertyDescriptor.GetValue(EditedParent);
                }
            }
            base.OnParentPropertyChanged(sender, e);
        }
        public override void Reset()
        {
            base.Reset();
            OnPropertyChanged(nameof(SelectedKey));
        }
        #endregion Methods
    }
}
