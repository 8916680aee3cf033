/*
 * Extended password editor that captures its PasswordBox on the first password-changed command.
 * Every later change stores the box's SecurePassword as the edited object. It works with the
 * inline VM_Password that owns it: validating clears that editor's box, and navigating back makes
 * it recompute its placeholder. Parents of any other type are ignored.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Security;
using System.Collections.Concurrent;
using System.Windows.Controls;
using RENDALOR.Catalogs;
using RENDALOR.UI.Shells;
using RENDALOR.UI.WPF.ViewModels.Editors.Collections;
using Prism.Commands;
using Prism.Ioc;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    public class VM_PasswordEditor : VM_StringEditor
    {
        public VM_PasswordEditor()
        {
            PasswordChangedCommand = new DelegateCommand<object>(OnPasswordChanged);
        }

        public ICommand PasswordChangedCommand { get; }

        private PasswordBox _passwordBox;
        private PasswordBox PasswordBox
        {
            get => _passwordBox;
            set
            {
                if (!object.Equals(_passwordBox, value))
                {
                    _passwordBox = value;
                    OnPropertyChanged("PasswordBox");
                }
            }
        }

        public void OnPasswordChanged(object sender)
        {
            if (sender != null)
            {
                if (PasswordBox == null)
                {
                    var passwordBox = sender as PasswordBox;

                    if (passwordBox != null)
                    {
                        PasswordBox = passwordBox;
                    }
                }

                // Each keystroke replaces the edited object with the box's current SecurePassword.
                EditedObject = PasswordBox.SecurePassword;
            }
            else
            {
                Keyboard.ClearFocus();
            }
        }

        public override void Validate()
        {
            // Here validation only empties the parent's inline box. That box then reads length 0,
            // so ShowPlaceholder displays bullets for the stored password.
            if (ParentPropertyEditor is VM_Password propertyEditor)
            {
                propertyEditor.PasswordBox?.Clear();
            }
        }

        protected override void NavigateBack(IShell shell)
        {
            base.NavigateBack(shell);

            if (ParentPropertyEditor is VM_Password propertyEditor)
            {
                // The parent's stored value may have changed while this editor was open, so its
                // placeholder state is refreshed after the base navigation.
                propertyEditor.OnPropertyChanged("ShowPlaceholder");
                propertyEditor.OnPropertyChanged("Placeholder");
            }
        }
    }
}
