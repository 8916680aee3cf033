/*
 * Filters on a set of discrete values. Each distinct added value gets one option, selected from
 * the start, held both in an observable list for display and in a dictionary for lookup. Changing
 * any option's selection raises this filter's value-changed notification. A value is eligible only
 * when it has a selected option. Clear unsubscribes the handlers and empties all three
 * collections, and Dispose only calls Clear.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
    public class VM_CatalogItemOptionEnumerator
        : VM_CatalogItemPropertyBase
            , IDisposable
    {
        private HashSet<object> Values { get; } = new HashSet<object>();

        private Dictionary<object, VM_CatalogItemOption> OptionsByValue { get; } =
            new Dictionary<object, VM_CatalogItemOption>();

        public ObservableCollection<VM_CatalogItemOption> Options { get; } =
            new ObservableCollection<VM_CatalogItemOption>();

        public VM_CatalogItemOptionEnumerator(string alias, object value) : base(alias)
        {
            AddOption(value);
        }

        public override string ToString()
        {
            return $"{Alias}[{Values.Count}]";
        }

        public override void AddOption(object value)
        {
            if (value == null)
                return;

            // Duplicates are detected with the value's own Equals and GetHashCode, so adding a
            // boxed 5 a second time does nothing.
            if (!Values.Add(value))
                return;

            var option = new VM_CatalogItemOption(value, true);
            Options.Add(option);
            OptionsByValue[value] = option;
            option.PropertyChanged += OnOptionPropertyChanged;
        }

        public override void Clear()
        {
            // Handlers are detached before Options is emptied, because the loop needs the list to
            // find every subscribed option.
            foreach (var option in Options)
                option.PropertyChanged -= OnOptionPropertyChanged;

            Options.Clear();
            Values.Clear();
            OptionsByValue.Clear();

            base.Clear();
        }

        /// <summary>
        /// Every property change of an option is forwarded, and in an option only IsSelected raises
        /// one.
        /// </summary>
        private void OnOptionPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnValueChanged();
        }

        /// <summary>
        /// Eligibility requires that the value has an option and that this option is
        /// selected.
        /// </summary>
        protected override bool IsValueEligible(object value)
        {
            return value != null
                && OptionsByValue.TryGetValue(value, out var option)
                && option.IsSelected;
        }

        public void Dispose()
        {
            Clear();
        }

        public override void Merge(VM_CatalogItemPropertyBase other)
        {
            if (!(other is VM_CatalogItemOptionEnumerator otherEnumerator))
                return;

            // Options are matched by value equality through a linear search. Options missing from
            // the other filter keep their selection, and options found only in the other filter
            // are not added.
            foreach (var option in Options)
            {
                var otherOption = otherEnumerator.Options.FirstOrDefault(e => Equals(e.Value, option.Value));
                if (otherOption == null)
                    continue;
                option.IsSelected = otherOption.IsSelected;
            }
        }
    }
}
