
/*
 * Marks the edited property as extensible, while SetValue does nothing and Parse returns null for
 * any text input.
 */
namespace RENDALOR.UI.WPF.ViewModels.Editors.Collections
{
    public class VM_Collection : VM_PropertyEditorBase
    {
        #region Properties
        public override bool IsExtensible => true;
        #endregion Properties

        #region Methods
        public override void SetValue(object value)
        {
        }
        public override object Parse(string input)
        {
            return null;
        }
        #endregion Methods
    }
}
