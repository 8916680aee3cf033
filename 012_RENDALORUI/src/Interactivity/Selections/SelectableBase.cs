using System;
using System.Runtime.Serialization;

namespace RENDALOR.UI.Interactivity.Selections
{
    /// <summary>
    /// Selection state of one item; selecting or unselecting ends its eligibility.
    /// </summary>
    [DataContract]
    public abstract class SelectableBase : IEquatable<ISelectable>, ISelectable
    {
        private bool _isSelected;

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

                // Any write to IsSelected, true or false, clears IsEligible, so eligibility must
                // be set again after a selection change.
                if (IsEligible)
                {
                    IsEligible = false;
                }
            }
        }
    }
}
