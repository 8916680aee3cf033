/*
 * Base for items that can be selected. It tracks eligibility, hover and selection flags as
 * serializable data members and leaves equality to subclasses.
 */
using System;
using System.Runtime.Serialization;

namespace RENDALOR.UI.Interactivity.Selections
{
    [DataContract]
    public abstract class SelectableBase : IEquatable<ISelectable>, ISelectable
    {
        private bool _isSelected;

        protected SelectableBase()
        {
        }

        /// <summary>
        /// Starts with the given states as they are; the selection state set here does not clear
        /// the eligibility.
        /// </summary>
        protected SelectableBase(bool isEligible, bool isHovered = false, bool isSelected = false)
        {
            _isSelected = isSelected;
            IsEligible = isEligible;
            IsHovered = isHovered;
        }

        public abstract bool Equals(ISelectable other);

        [DataMember]
        public bool IsEligible { get; set; }

        [DataMember]
        public bool IsHovered { get; set; }

        [DataMember]
        public bool IsSelected
        {
            get => _isSelected;

            set
            {
                _isSelected = value;

                // Setting the selection flag either way clears eligibility, so an item leaves this
                // setter ineligible. Only the constructor can produce an item that is both
                // selected and eligible.
                if (IsEligible)
                {
                    IsEligible = false;
                }
            }
        }
    }
}
