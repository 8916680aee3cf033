using RENDALOR.UI.Controls.PropertyGrid;

namespace RENDALOR.UI.WPF.Controls.PropertyGrid
{
    /// <summary>
    /// A property grid editor view, given its view model when it is created.
    /// </summary>
    public interface IPropertyEditor
    {
        IVM_PropertyEditor ViewModel { get; set; }
    }
}
