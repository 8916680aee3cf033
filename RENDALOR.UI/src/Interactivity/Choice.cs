/*
 * Holds a set of options as an observable key-to-value dictionary plus one selected key, and
 * resolves that key to its value on request. The generic class does the work, and the object-keyed
 * subclass adds construction from a non-generic IDictionary and makes Clone return its own type.
 * The IChoice members expose the same selection as object and cast on set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Collections;

namespace RENDALOR.UI.Interactivity
{
    [DataContract]
    public class Choice<TKey, TValue> : ObservableDictionary<TKey, TValue>, ICloneable<IChoice>, IChoice
    {
        private TKey _selectedOption;

        public Choice()
        {
        }

        public Choice(IDictionary<TKey, TValue> options, TKey selectedOption)
            : base(options)
        {
            // The selected key is stored after the base constructor has filled the options, and it
            // is not checked against them.
            SelectedOption = selectedOption;
        }

        public Choice(Choice<TKey, TValue> clonee)
        {
            // Each pair of the clonee is added one at a time, and the selected key is copied after
            // all of them.
            foreach (KeyValuePair<TKey, TValue> option in clonee)
            {
                Add(option);
            }
            SelectedOption = clonee.SelectedOption;
        }

        [DataMember]
        public TKey SelectedOption
        {
            get { return _selectedOption; }
            set
            {
                _selectedOption = value;
                // The change is raised for the representation, since that value is derived from
                // this key.
                OnPropertyChanged(nameof(SelectedOptionRepresentation));
            }
        }

        object IChoice.SelectedOption
        {
            get => SelectedOption;
            // This cast throws for a value that is not a TKey.
            set => SelectedOption = (TKey)value;
        }

        public TValue SelectedOptionRepresentation
        {
            get
            {
                TValue value = default(TValue);
                // A null key and a key missing from the options both give default(TValue).
                if (_selectedOption != null)
                {
                    if (!TryGetValue(_selectedOption, out value))
                    {
                        return default(TValue);
                    }
                }
                return value;
            }
        }

        object IChoice.SelectedOptionRepresentation => SelectedOptionRepresentation;

        public virtual IChoice Clone()
        {
            return new Choice<TKey, TValue>(this);
        }

        public int GetSelectedOptionIndex()
        {
            int locationIndex = -1;
            int loopIndex = 0;

            // The result is the position of the selected key in the order Keys enumerates, or -1
            // if it is not a key. With keys A, B and C and B selected, the loop stops at 1.
            foreach (TKey currentOption in Keys)
            {

                if (Equals(currentOption, SelectedOption))
                {
                    locationIndex = loopIndex;
                    break;
                }
                loopIndex++;
            }

            return locationIndex;
        }
    }

    [DataContract]
    public class Choice : Choice<object, object>
    {
        public Choice()
        {
        }

        /// <summary>
        /// Copies the options, with none selected.
        /// </summary>
        public Choice(IDictionary options) : this(options, null)
        {
        }

        public Choice(IDictionary options, object selectedOption)
        {
            // Each value is read through the source's indexer and added with its key.
            foreach (object key in options.Keys)
            {
                object value = options[key];
                Add(key, value);
            }
            SelectedOption = selectedOption;
        }

        public Choice(Choice clonee) : base(clonee)
        {
        }

        public override IChoice Clone()
        {
            // This override makes a clone of the non-generic choice a Choice rather than a
            // Choice<object, object>.
            return new Choice(this);
        }
    }
}
