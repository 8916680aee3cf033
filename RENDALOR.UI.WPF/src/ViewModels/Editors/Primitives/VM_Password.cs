/*
 * Edits a password property whose value is a SecureString held by the property item. The first
 * call of PasswordChangedCommand captures the PasswordBox and hooks its focus event. After that,
 * each change copies the box's SecurePassword into the property. While the box is not focused and
 * its length differs from the stored password, a placeholder of bullets stands in for the hidden
 * value. Changes to PasswordBox, focus and the stored value all raise ShowPlaceholder, so the view
 * re-evaluates it.
 */
using System;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Prism.Commands;
using Xceed.Wpf.Toolkit.PropertyGrid;


namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    public class VM_Password : VM_String
    {
        private readonly RoutedEventHandler _focusHandler;
        public VM_Password()
        {
            // The handler is kept in a field so that the same delegate instance can later be
            // detached, both before re-attaching and in Dispose.
            _focusHandler = (s, e) => { OnPropertyChanged("ShowPlaceholder"); };
            PasswordChangedCommand = new DelegateCommand<object>(OnPasswordChanged);
        }

        public SecureString Password
        {
            // Yields null when there is no property item or its value is not a SecureString.
            get => (((CustomPropertyItem)PropertyItem)?.Value) as SecureString;
            set
            {
                if (!object.Equals(Password, value))
                {
                    if (PropertyItem != null)
                    {
                        ((CustomPropertyItem)PropertyItem).Value = value;
                        // ShowPlaceholder reads the property item, so it is only raised once a
                        // value has actually been stored.
                        OnPropertyChanged("ShowPlaceholder");
                    }
                    OnPropertyChanged("Placeholder");
                    OnPropertyChanged("Password");
                }
            }
        }

        public ICommand PasswordChangedCommand { get; }

        private PasswordBox _passwordBox;
        internal PasswordBox PasswordBox
        {
            get => _passwordBox;
            set
            {
                if (!object.Equals(_passwordBox, value))
                {
                    _passwordBox = value;
                    OnPropertyChanged("ShowPlaceholder");
                    OnPropertyChanged("PasswordBox");
                }
            }
        }

        public string Placeholder
        {
            get
            {
                if (Password != null)
                {
                    // Only the length is revealed: a five-character password gives five bullets.
                    return new string(Enumerable.Repeat('●', Password.Length).ToArray());
                }
                return null;
            }
        }
        
        private bool _isPasswordBoxFocused = false;
        public bool IsPasswordBoxFocused
        {
            get => _isPasswordBoxFocused;
            set
            {
                if (_isPasswordBoxFocused != value)
                {
                    _isPasswordBoxFocused = value;
                    OnPropertyChanged("IsPasswordBoxFocused");
                    OnPropertyChanged("ShowPlaceholder");
                }
            }
        }
        
        public bool ShowPlaceholder
        {
            get
            {
                // With no stored value, no placeholder is shown. With no box yet, it is shown. A
                // focused box hides it. Otherwise it shows only when the lengths differ: an empty
                // box against a stored 8-character password shows it, and typing 8 characters
                // hides it.
                if (((CustomPropertyItem)PropertyItem).Value != null)
                {
                    if (PasswordBox != null)
                    {
                        if (PasswordBox.IsFocused)
                        {
                            return false;
                        }
                        else
                        {
                            return !object.Equals(PasswordBox.Password.Length, Password.Length);
                        }
                    }
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// The command parameter is the PasswordBox itself. A null parameter only clears keyboard
        /// focus.
        /// </summary>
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
                        // Removing before adding ensures the handler is attached at most once.
                        PasswordBox.GotFocus -= _focusHandler;
                        PasswordBox.GotFocus += _focusHandler;
                    }
                }

                Password = PasswordBox.SecurePassword;
            }
            else
            {
                Keyboard.ClearFocus();
            }
        }

        protected override void Refresh()
        {
            IsDefault = object.Equals(((CustomPropertyItem)PropertyItem).Value, DefaultValue);
            OnPropertyChanged("Value");
        }


        /// <summary>
        /// Text input is never converted, because the value only arrives through the PasswordBox.
        /// </summary>
        public override object Parse(string input)
        {
            return null;
        }

        public override void Reset()
        {
            // Clears the visible box before the base reset, then re-raises both placeholder
            // properties so they are recomputed against the reset value.
            PasswordBox?.Clear();
            base.Reset();
            OnPropertyChanged("Placeholder");
            OnPropertyChanged("ShowPlaceholder");
        }

        public override void Dispose()
        {
            if (PasswordBox != null)
            {
                // Detaches the focus handler so the box's GotFocus event no longer holds a
                // reference to this view model.
                PasswordBox.GotFocus -= _focusHandler;
            }
            base.Dispose();
        }
    }
}
