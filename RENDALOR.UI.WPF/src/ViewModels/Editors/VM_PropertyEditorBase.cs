using System;
using System.ComponentModel;
using System.Windows.Input;
using Prism.Commands;
using RENDALOR.UI.Controls.PropertyGrid;
using RENDALOR.UI.Shells;
using RENDALOR.UI.ViewModels;
using Xceed.Wpf.Toolkit.PropertyGrid;
using static RENDALOR.UI.WPF.Runtime.UIClient;

namespace RENDALOR.UI.WPF.ViewModels.Editors
{
    /// <summary>
    /// View model of an editor hosted by the property grid: it reads and writes one property of the
    /// edited object through its <see cref="PropertyItem"/>, shows it as text and can open an
    /// extended editor in its own shell.
    /// </summary>
    public abstract class VM_PropertyEditorBase : VM_Base, IVM_PropertyEditor, IDisposable
    {
        #region Fields

        /// <summary>
        /// Raised while this editor writes the property, so its own change notification is not read back.
        /// </summary>
        protected bool _isValueBeingSet;

        PropertyItem _propertyItem;
        object _defaultValue;
        bool _isDefault;
        DelegateCommand<string> _parseCommand;

        #endregion

        protected VM_PropertyEditorBase()
        {
            ParseCommand = new DelegateCommand<string>(s =>
            {
                if (ValidateInput(s))
                    SetValue(Parse(s));
            });
            ResetCommand = new DelegateCommand(Reset);
            ShowExtendedEditorCommand = new DelegateCommand<IShell>(ShowExtendedEditor, s => IsExtensible);
        }

        #region Properties

        /// <summary>
        /// The edited property item; setting it binds the editor to the property.
        /// </summary>
        public object Property
        {
            get => _propertyItem;
            set
            {
                if (!Equals(_propertyItem, value))
                {
                    if (EditedParent is INotifyPropertyChanged oldParent)
                        oldParent.PropertyChanged -= OnParentPropertyChanged;
                    _propertyItem = value as PropertyItem;
                    if (_propertyItem != null)
                        OnPropertySet();
                    OnPropertyChanged("Property");
                    OnPropertyChanged("Value");
                }
            }
        }

        public PropertyItem PropertyItem => _propertyItem;

        /// <summary>
        /// The object that owns the edited property.
        /// </summary>
        public object EditedParent => _propertyItem?.Instance;

        public Type PropertyType => _propertyItem?.PropertyType;

        public string Name => _propertyItem?.DisplayName;

        public string Value
        {
            get => _propertyItem == null ? null : GetValue();
            set
            {
                if (ValidateInput(value))
                    SetValue(Parse(value));
            }
        }

        public object DefaultValue
        {
            get => _defaultValue;
            protected set
            {
                _defaultValue = value;
                OnPropertyChanged("DefaultValue");
            }
        }

        public bool IsDefault
        {
            get => _isDefault;
            protected set
            {
                if (_isDefault != value)
                {
                    _isDefault = value;
                    OnPropertyChanged("IsDefault");
                }
            }
        }

        public virtual bool IsEditable => _propertyItem != null && !_propertyItem.IsReadOnly;

        /// <summary>
        /// Whether an extended editor can be opened for the property.
        /// </summary>
        public abstract bool IsExtensible { get; }

        public virtual string ShowExtendedEditorTooltip => "Edit";

        /// <summary>
        /// The view model of the extended editor last opened, and the shell that shows it.
        /// </summary>
        public object ExtendedEditor { get; protected set; }
        public IShell ExtendedEditorShell { get; protected set; }

        #endregion

        #region Commands

        public DelegateCommand<string> ParseCommand
        {
            get => _parseCommand;
            protected set
            {
                _parseCommand = value;
                OnPropertyChanged("ParseCommand");
            }
        }

        public DelegateCommand ResetCommand { get; }

        public DelegateCommand<IShell> ShowExtendedEditorCommand { get; }

        #endregion

        #region Methods

        public virtual bool ValidateInput(string input)
        {
            return input != null;
        }

        public abstract object Parse(string input);

        /// <summary>
        /// Called once the property item is set: follows the owner's changes and keeps the current value as default.
        /// </summary>
        public virtual void OnPropertySet()
        {
            if (EditedParent is INotifyPropertyChanged parent)
            {
                parent.PropertyChanged -= OnParentPropertyChanged;
                parent.PropertyChanged += OnParentPropertyChanged;
            }
            SetDefault();
            Refresh();
        }

        public virtual void OnParentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_isValueBeingSet && e.PropertyName == _propertyItem?.PropertyName)
                Refresh();
        }

        public virtual void SetDefault()
        {
            DefaultValue = _propertyItem.PropertyDescriptor.GetValue(EditedParent);
            IsDefault = true;
        }

        public virtual string GetValue()
        {
            return _propertyItem.PropertyDescriptor.GetValue(EditedParent)?.ToString();
        }

        public virtual void SetValue(object value)
        {
            try
            {
                _isValueBeingSet = true;
                _propertyItem.PropertyDescriptor.SetValue(EditedParent, value);
                IsDefault = Equals(value, DefaultValue);
            }
            finally
            {
                _isValueBeingSet = false;
                Keyboard.ClearFocus();
                Refresh();
            }
        }

        public virtual void Reset()
        {
            SetValue(DefaultValue);
            OnPropertyChanged("Value");
        }

        /// <summary>
        /// Reads the property again into the item and refreshes the displayed value.
        /// </summary>
        protected virtual void Refresh()
        {
            if (_propertyItem != null)
                _propertyItem.Value = _propertyItem.PropertyDescriptor.GetValue(EditedParent);
            OnPropertyChanged("Value");
        }

        /// <summary>
        /// Opens the editor registered for the property type in a shell over the given one, and hands it this property.
        /// </summary>
        protected virtual void ShowExtendedEditor(IShell shell)
        {
            if (EditorRegister == null || !EditorRegister.TryGetViewAlias(PropertyType, out var alias))
                return;

            ExtendedEditorShell = WPF.Runtime.UIClient.ShellService.Show(alias, parent: shell, title: Name);
            ExtendedEditor = ExtendedEditorShell?.GetRegionViewModel();
            if (ExtendedEditor is VM_EditorBase editor)
                editor.ParentPropertyEditor = this;
        }

        public virtual void Dispose()
        {
            if (EditedParent is INotifyPropertyChanged parent)
                parent.PropertyChanged -= OnParentPropertyChanged;
        }

        #endregion
    }
}
