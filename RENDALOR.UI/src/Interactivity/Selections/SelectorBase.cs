/*
 * Holds the state shared by selectors: a filter, minimum and maximum counts, and instruction text
 * that is either given explicitly or built from the limits. Changing Minimum or Maximum drops
 * built text, so the next read of Instructions rebuilds it through GetDefaultInstructions and runs
 * OnInstructionsChanged. Subclasses supply Select and Clone, and IsSelectionComplete checks a
 * selection count against the limits.
 */
using System;
using System.Collections.Generic;

namespace RENDALOR.UI.Interactivity.Selections
{
    public abstract partial class SelectorBase : ICloneable<ISelector>, ISelector
    {
        private int _minimum = 0;
        private int _maximum = 0;
        private string _instructions;

        public int Minimum
        {
            get { return _minimum; }
            set
            {
                _minimum = value;

                // Explicit text survives limit changes; built text is cleared so it matches the
                // new limits when next read.
                if (HasExplicitInstructions)
                    return;

                _instructions = null;
            }
        }

        public int Maximum
        {
            get { return _maximum; }
            set
            {
                _maximum = value;

                if (HasExplicitInstructions)
                    return;

                _instructions = null;
            }
        }

        public bool IsItemSelector
        {
            get
            {
                // True only for Minimum at most 1 with Maximum 1 or -1; Maximum 0, Maximum above
                // 1, or Minimum above 1 give false.
                if (Minimum <= 1)
                {
                    if (Maximum == 0)
                        return false;

                    if (Maximum == 1)
                        return true;

                    return Maximum == -1;
                }

                return false;
            }
        }

        public bool HasExplicitInstructions { get; protected set; }
        
        public string Instructions
        {
            get
            {
                if (HasExplicitInstructions)
                    return _instructions;

                // Built lazily on first read or after a limit change cleared it; the change hook
                // runs only when the text is rebuilt here.
                if (string.IsNullOrEmpty(_instructions))
                {
                    _instructions = GetDefaultInstructions();
                    OnInstructionsChanged();
                }

                return _instructions;
            }
            // Assigning does not set HasExplicitInstructions, so an assigned text is discarded by
            // a later change to Minimum or Maximum.
            set
            {
                _instructions = value;
                OnInstructionsChanged();
            }
        }

        public string Description { get; protected set; }
        
        public string EligibleTypeName { get; protected set; }

        public IList<ISelectable> CurrentSelection { get; set; }

        public IList<ISelectable> CurrentEligibles { get; set; }
        
        public Func<object, bool> Filter { get; }

        /// <summary>
        /// Instructions given here count as explicit; without them they are built from the limits
        /// on first read. Without a filter, every non-null object passes.
        /// </summary>
        protected SelectorBase(Func<object, bool> filter, int minimum, int maximum,
            string instructions, string description, string eligibleTypeName)
        {
            Filter = filter ?? (o => o != null);
            _minimum = minimum;
            _maximum = maximum;
            _instructions = instructions;
            HasExplicitInstructions = !string.IsNullOrEmpty(instructions);
            Description = description;
            EligibleTypeName = eligibleTypeName;
        }

        /// <summary>
        /// Built instructions are passed as null, so the clone rebuilds them from its own limits;
        /// explicit text is carried over and stays explicit.
        /// </summary>
        protected SelectorBase(SelectorBase clonee)
        :   this(clonee.Filter, clonee.Minimum, clonee.Maximum, 
                 clonee.HasExplicitInstructions ? clonee.Instructions : null,
                 clonee.Description, clonee.EligibleTypeName)
        {

        }

        public abstract ISelector Clone();

        public abstract IList<ISelectable> Select(IList<ISelectable> selection = null, IList<ISelectable> eligibles = null);

        /// <summary>
        /// Falls back from Description to EligibleTypeName plus " Selector", then to plain
        /// "Selector".
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Description))
                return Description;

            return !string.IsNullOrEmpty(EligibleTypeName) ? EligibleTypeName + " Selector" : "Selector";
        }


        /// <summary>
        /// The maximum argument overrides Maximum for the text only. For example, Minimum 0,
        /// Maximum 3 and EligibleTypeName "Part" give "Select up to 3 objects of type Part";
        /// Maximum 1 gives "Select 1 object of type Part"; Minimum 2 with Maximum -1 gives "Select
        /// 2 objects of type Part".
        /// </summary>
        public virtual string GetDefaultInstructions(int? maximum = null, string selectableTypeDescription = null)
        {
            maximum = maximum ?? Maximum;

            var items = Minimum > 1 || maximum == 0 || maximum > 1 ? "s" : "";
            var upTo = Minimum == 0 ? "up" : Minimum.ToString();

            var anyType = !string.IsNullOrEmpty(EligibleTypeName) ? $" of type {EligibleTypeName}" : "";
            var instanceDescription = !string.IsNullOrEmpty(selectableTypeDescription) ? selectableTypeDescription + items : "object" + items + anyType;

            if (maximum == 1)
                return "Select 1 " + instanceDescription;

            var convertedMax = maximum > 0 ? $" to {maximum}" :
                maximum == -1 ? "" : " or more";

            return "Select " + upTo + convertedMax + " " + instanceDescription;
        }

        protected virtual void OnInstructionsChanged()
        {
        }

        public bool IsSelectionComplete(int selectionCount, out int remaining, int? eligibleCount = null)
        {
            // remaining starts at Maximum and drops by the count. Counting down applies when
            // Maximum is positive, or is -1 with a positive Minimum. For example, Maximum 3 with 3
            // selected leaves 0 and is complete; Maximum -1, Minimum 1 with 1 selected leaves -2
            // and is complete.
            remaining = Maximum;

            if (selectionCount > 0)
            {
                remaining = remaining - selectionCount;

                var countsDown = Maximum > 0 || Maximum == -1 && Minimum > 0;

                if (countsDown && remaining < 1)
                    return true;
            }

            // A known count of zero eligibles also ends the selection, whatever the limits.
            if(eligibleCount != null && eligibleCount == 0)
                return true;

            return false;
        }
    }
}
