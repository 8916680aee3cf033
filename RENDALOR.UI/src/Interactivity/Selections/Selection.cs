/*
 * Keeps the selected items as an observable collection, tied to a list of selectors and the one
 * currently active. Adding or removing an item also sets its IsSelected flag, so membership and
 * the items' own state change together. Select runs a fresh clone of the active selector over the
 * candidate items and can store the result in place of what was held. SetSelectors installs the
 * selectors and pulls in whatever the active one already holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.UI.Primitives;
using Newtonsoft.Json;

namespace RENDALOR.UI.Interactivity.Selections
{
    [DataContract]
    public class Selection<TSelectable> : ObservableCollection<TSelectable>, ISelection<TSelectable> where TSelectable : ISelectable
    {
        private ISelector _selector;
        private IList<ISelector> _selectors;

        [JsonConstructor]
        protected Selection()
        {
        }

        public Selection(ISelector activeSelector, IList<ISelector> selectors = null)
        {
            SetSelectors(activeSelector, selectors);
        }

        public ISelector ActiveSelector
        {
            get => _selector;

            set
            {
                // Assigning an equal selector does nothing and raises no change notification.
                if (Equals(_selector, value))
                {
                    return;
                }

                _selector = value;
                OnPropertyChanged(AnnotationNames.ActiveSelector);
            }
        }

        public IList<ISelector> Selectors
        {
            get => _selectors;
            private set
            {
                if (Equals(_selectors, value))
                {
                    return;
                }
                
                _selectors = value;
                OnPropertyChanged(AnnotationNames.Selectors);
            }
        }

        public virtual void Clear()
        {
            // The loop runs over a snapshot because Remove changes the collection. Going through
            // Remove marks every item as unselected.
            foreach (TSelectable item in this.ToList())
            {
                Remove(item);
            }
        }

        public virtual void Add(TSelectable item)
        {
            base.Add(item);
            // Marking the item selected also clears its eligibility when it derives from
            // SelectableBase.
            item.IsSelected = true;
        }

        public virtual bool Remove(TSelectable item)
        {
            if (base.Remove(item))
            {
                item.IsSelected = false;
            }

            // The result says whether the item ends up unselected, so an item that was never held
            // but is already unselected also returns true.
            return !item.IsSelected;
        }
        
        public virtual IList<ISelectable> Select(IList<ISelectable> selection , bool store)
        {
            IList<ISelectable> selected;

            // The clone becomes the active selector, which raises its change notification, and the
            // clone then does the selecting.
            ActiveSelector = ActiveSelector.Clone();
            selected = ActiveSelector.Select(selection, null);
            if (store)
            {
                Store(selected, true);
            }

            return selected;
        }

        public virtual void Store(IList<ISelectable> items, bool clear = false)
        {
            if (clear)
            {
                Clear();
            }

            if (items == null || items.Count < 1)
            {
                return;
            }

            // Items that are not of type TSelectable are skipped without error.
            foreach (TSelectable item in items.OfType<TSelectable>())
            {
                Add(item);
            }
        }
        
        public virtual void SetSelectors(ISelector activeSelector, IList<ISelector> selectors = null)
        {
            if (selectors == null)
            {
                // When no list is given, the active selector becomes its only entry.
                selectors = new List<ISelector>();
                selectors.Add(activeSelector);
            }
            
            Selectors = selectors;
            ActiveSelector = activeSelector;

            // Items the active selector already holds are added without clearing the current
            // contents.
            if (ActiveSelector.CurrentSelection?.Count > 0)
            {
                Store(ActiveSelector.CurrentSelection);
            }
        }
    }

    [DataContract]
    public class Selection : Selection<ISelectable>
    {
        [JsonConstructor]
        protected Selection()
        {
        }

        public Selection(ISelector activeSelector, IList<ISelector> selectors) : base(activeSelector, selectors)
        {
        }
    }
}
