/*
 * One candidate replacement for an obsolete component, with a display index and a sorting weight
 * that raises change notifications. The constructor sets the candidate's parameters to show names
 * as nicknames and hide descriptions, as the obsolete preview does.
 */
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;
using RENDALOR.UI.ViewModels;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration.ViewModels
{
    public class VM_UpdateOption : VM_Base
    {
        protected VM_ObsoleteComponent ObsoleteComponent { get; }
        public VM_GrasshopperComponent Component { get; }
        public int Index { get; }

        public double SortingWeight
        {
            get { return _sortingWeight; }
            set
            {
                // Skipping equal values avoids a PropertyChanged event when nothing changed; the
                // comparison is exact double equality.
                if (_sortingWeight == value) return;

                _sortingWeight = value;
                this.OnPropertyChanged(nameof(SortingWeight));
            }
        }
        private double _sortingWeight;

        public VM_UpdateOption(VM_ObsoleteComponent obsoleteComponent, VM_GrasshopperComponent component, double weight, int index)
        {
            ObsoleteComponent = obsoleteComponent;
            Component = component;
            // The backing field is written directly, so the initial weight raises no
            // PropertyChanged.
            _sortingWeight = weight;
            // Index is one-based for display: an option created with index 0 reports 1.
            this.Index = index + 1;

            foreach (VM_GrasshopperComponentParameter input in Component.Inputs)
            {
                input.ShowDescription = false;
                input.ShowNickname = true;
                input.UseNameAsNickname = true;
            }

            foreach (VM_GrasshopperComponentParameter output in Component.Outputs)
            {
                output.ShowDescription = false;
                output.ShowNickname = true;
                output.UseNameAsNickname = true;
            }
        }
    }
}
