/*
 * Holds one value in an option list together with its selection flag. Only a real change of
 * IsSelected raises PropertyChanged, and the enumerator listens for that.
 */
using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
    public class VM_CatalogItemOption
        : VM_Base
    {
        private bool _isSelected;

        public VM_CatalogItemOption(object value, bool isSelected)
        {
            Value = value;
            // The field is set directly, so the initial selection raises no notification.
            _isSelected = isSelected;
        }

        public object Value { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged();
                }
            }
        }

        public override string ToString()
        {
            var check = IsSelected ? "x" : " ";
            return $"[{check}] {Value}";
        }
    }
}
