/*
 * Edits a System.Drawing.Color property through a WPF color picker. GetValue formats the stored
 * color as WPF hex text. EditableValue turns that text into a nullable WPF Color for binding and
 * writes picked colors back as System.Drawing.Color. Reset and Refresh re-raise EditableValue
 * because it is derived from the stored value and has no field of its own.
 */
using System;
using System.Drawing;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Prism.Commands;
using Color = System.Drawing.Color;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    public class VM_Color : VM_PropertyEditorBase
    {
        private bool _isPickerDisplayed;

        public VM_Color()
        {
            ParseCommand = new DelegateCommand<string>(
                (s) =>
                {
                    Value = s;
                });

            TogglePickerDisplayCommand = new DelegateCommand(
                () =>
                {
                    IsPickerDisplayed = !IsPickerDisplayed;
                });
        }

        #region Properties

        public override bool IsExtensible => false;

        public System.Windows.Media.Color? EditableValue
        {
            get
            {
                // Empty or missing text maps to null, and text such as "#FFFF0000" converts to
                // opaque red.
                var svalue = GetValue();
                return string.IsNullOrEmpty(svalue)
                    ? (System.Windows.Media.Color?) null
                    : (System.Windows.Media.Color?) System.Windows.Media.ColorConverter.ConvertFromString(svalue);
            }
            set
            {
                // Skips the write and the change notification when the picker reports the color
                // already stored.
                if (Equals(EditableValue, value))
                    return;

                // Channels are copied one by one because the picker's WPF Color and the stored
                // System.Drawing.Color are different types, and null is stored as Color.Empty.
                if (value == null)
                    SetValue(Color.Empty);
                else
                    SetValue(Color.FromArgb(value.Value.A, value.Value.R, value.Value.G, value.Value.B));

                OnPropertyChanged(nameof(EditableValue));
            }
        }

        public bool IsPickerDisplayed
        {
            get => _isPickerDisplayed;
            set
            {
                if (_isPickerDisplayed != value)
                {
                    _isPickerDisplayed = value;
                    OnPropertyChanged(nameof(IsPickerDisplayed));
                }
            }
        }

        #endregion

        #region Commands

        public ICommand TogglePickerDisplayCommand { get; }

        #endregion

        #region VM_PropertyEditorBase Overrides

        public override void Reset()
        {
            base.Reset();
            OnPropertyChanged(nameof(EditableValue));
        }

        public override object Parse(string input)
        {
            try
            {
                // FromHtml accepts hex text such as "#FF0000" and named colors, and any failure
                // returns null instead of throwing.
                return ColorTranslator.FromHtml(input);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override string GetValue()
        {
            // Only a System.Drawing.Color is formatted here, and a null item or any other value
            // falls back to the base text.
            if (((CustomPropertyItem)PropertyItem)?.Value is Color value)
            {
                var wrappedValue = System.Windows.Media.Color.FromArgb(value.A, value.R, value.G, value.B);
                // WPF Color.ToString gives "#AARRGGBB", so A=255, R=0, G=128, B=255 becomes
                // "#FF0080FF", which EditableValue reads back.
                return wrappedValue.ToString();
            }

            return base.GetValue();
        }

        /// <summary>
        /// Refreshes the displayed value of this editor.
        /// </summary>
        protected override void Refresh()
        {
            base.Refresh();
            OnPropertyChanged(nameof(EditableValue));
        }

        #endregion
    }
}
