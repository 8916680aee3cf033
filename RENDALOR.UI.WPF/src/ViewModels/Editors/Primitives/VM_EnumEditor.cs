/*
 * Edits a boxed enum value held directly as the edited object, offering its members as display
 * names keyed by integer value. Each time a non-null object is set, its runtime type becomes the
 * enumeration type, the name map is filled from that type, and SelectedValue is refreshed.
 * Choosing an entry replaces the edited object with a new value of that type built from the
 * entry's key.
 */
namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    using System;

    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using RENDALOR.Helpers;
    using RENDALOR.UI;

    public class VM_EnumEditor : VM_EditorBase
    {
        #region Fields

        private Type enumerationType;

        private Dictionary<int, string> _namedValues;

        #endregion

        #region Enumeration values

        private Type EnumerationType
        {
            get { return this.enumerationType; }
            set
            {
                if (this.enumerationType != value)
                {
                    this.enumerationType = value;
                    this.OnPropertyChanged(nameof(this.EnumerationType));
                }
            }
        }

        public Dictionary<int, string> NamedValues
        {
            get { return this._namedValues; }
            set
            {
                if (!Object.Equals(this._namedValues, value))
                {
                    this._namedValues = value;
                    OnPropertyChanged(nameof(this.SelectedValue));
                    OnPropertyChanged(nameof(this.NamedValues));
                }
            }
        }

        public KeyValuePair<int, string> SelectedValue
        {
            get
            {
                // The object side is its ToString text, a member name without spaces. A combined
                // flags value prints as a comma list and matches no entry.
                if (this.EditedObject != null)
                {
                    // Spaces are ignored in the match; FirstOrDefault yields a default pair (key 0,
                    // null name) when no display name matches the object's text.
                    return this._namedValues.FirstOrDefault(kv => StringHelpers.ApplyStringConvention(kv.Value, StringConvention.Lower).Replace(" ", String.Empty).Equals(this.EditedObject.ToString(), StringComparison.OrdinalIgnoreCase));
                }
                return new KeyValuePair<int, string>();
            }
            set
            {
                if (!Object.Equals(this.SelectedValue, value))
                {
                    // Converts the selected numeric key into a value of the enum type taken from
                    // the edited object.
                    this.EditedObject = Enum.ToObject(this.EnumerationType, value.Key);
                    // Keyboard focus is cleared after each selection, before the change
                    // notification.
                    Keyboard.ClearFocus();
                    OnPropertyChanged(nameof(this.SelectedValue));
                }
            }
        }

        protected override void OnEditedObjectSet()
        {
            base.OnEditedObjectSet();
            // A null object leaves the previous type and names in place.
            if (this.EditedObject == null)
                return;

            this.EnumerationType = this.EditedObject.GetType();

            
            this.InitializeValues();
            OnPropertyChanged(nameof(this.SelectedValue));
        }

        private void InitializeValues()
        {
            var values = Enum.GetValues(this.EnumerationType);
            var names = Enum.GetNames(this.EnumerationType);

            // The field is set directly, bypassing the NamedValues setter, so only the single
            // notification at the end is raised. An existing map is reused, and entries from an
            // earlier type are not cleared.
            if (this.NamedValues == null)
            {
                this._namedValues = new Dictionary<int, string>(values.Length);
            }

            for (int i = 0; i < values.Length; i++)
            {
                // The unboxing cast requires an int-backed enum. GetValues and GetNames share
                // value order, so each name lines up with its value.
                this._namedValues[(int)values.GetValue(i)] = StringHelpers.ApplyStringConvention(names[i], StringConvention.Start | StringConvention.Unconcatenate);
            }

            this.OnPropertyChanged(nameof(this.NamedValues));
        }

        #endregion
    }
}
