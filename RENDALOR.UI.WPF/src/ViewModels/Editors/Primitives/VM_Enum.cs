/*
 * Edits an enum-typed property as display names keyed by the enum's integer values, while the
 * stored value stays text. OnPropertySet reads the property's type and fills NamedValues from it.
 * SelectedValue maps the stored text to one entry and writes a choice back through SetValue as an
 * enum value. SetValue and Reset both raise a change for SelectedValue, so a bound selector
 * follows every change to the value.
 */
namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    using System;
    using RENDALOR.UI;
    using System.Collections.Generic;
    using System.Linq;
    using RENDALOR.Helpers;

    public class VM_Enum : VM_PropertyEditorBase
    {
        #region fields

        private Dictionary<int, string> namedValues;
        #endregion // Fields

        public override bool IsExtensible { get { return false; } }

        #region Enumeration values

        private Type EnumerationType
        {
            get { return this.PropertyItem?.PropertyType; }
        }

        public Dictionary<int, string> NamedValues
        {
            get { return this.namedValues; }
            set
            {
                // Dictionary does not override Equals, so this is a reference check: refilling the
                // same instance raises nothing, and only assigning a different map does.
                // SelectedValue is raised as well because it is looked up in this map.
                if (!Object.Equals(this.namedValues, value))
                {
                    this.namedValues = value;
                    OnPropertyChanged(nameof(this.SelectedValue));
                    OnPropertyChanged(nameof(this.NamedValues));
                }
            }
        }

        public KeyValuePair<int, string> SelectedValue
        {
            get
            {
                // Matches the stored text against the lower-cased display name, ignoring spaces;
                // First throws when no name matches.
                if (!String.IsNullOrEmpty(this.Value))
                    return this.NamedValues.First(kv => StringHelpers.ApplyStringConvention(kv.Value, StringConvention.Lower).Replace(" ", String.Empty).Equals(this.Value.Replace(" ", String.Empty), StringComparison.OrdinalIgnoreCase));
                return new KeyValuePair<int, string>();
            }
            set
            {
                if (!Object.Equals(this.SelectedValue, value))
                {
                    // The numeric key is converted back to the enum value, since the spaced
                    // display name is no member name that Parse could read.
                    this.SetValue(Enum.ToObject(this.EnumerationType, value.Key));
                    OnPropertyChanged(nameof(this.SelectedValue));
                }
            }
        }

        #endregion

        public override void OnPropertySet()
        {
            AddNamedValues(this.EnumerationType);
            base.OnPropertySet();
        }

        public override void SetValue(object value)
        {
            base.SetValue(value);
            OnPropertyChanged(nameof(this.SelectedValue));
        }

        #region Methods

        public void AddNamedValues(Type enumerationType)
        {
            // GetValues and GetNames both order by value, so index i of one matches index i of the
            // other.
            var values = Enum.GetValues(enumerationType);
            var names = Enum.GetNames(enumerationType);

            // An existing map is kept rather than replaced, so entries are overwritten by key and
            // never removed.
            if (this.NamedValues == null)
            {
                this.NamedValues = new Dictionary<int, string>(values.Length);
            }

            for (int i = 0; i < values.Length; i++)
            {
                // The unboxing cast to int only succeeds for int-backed enums. Members with equal
                // values share a key, so the later name wins.
                this.NamedValues[(int)values.GetValue(i)] = StringHelpers.ApplyStringConvention(names[i], StringConvention.Start | StringConvention.Unconcatenate);
            }
        }

        public override object Parse(string input)
        {
            // Enum.Parse throws when the text names no member.
            return Enum.Parse(this.EnumerationType, StringHelpers.ApplyStringConvention(input, StringConvention.Lower), true);
        }

        public override void Reset()
        {
            base.Reset();
            this.OnPropertyChanged(nameof(this.SelectedValue));
        }

        #endregion // Methods
    }
}
