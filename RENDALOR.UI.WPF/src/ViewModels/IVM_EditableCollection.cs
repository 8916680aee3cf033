using System;
using System.Collections;
using Prism.Regions;

namespace RENDALOR.UI.WPF.ViewModels
{
    /// <summary>
    /// A collection editor: its items and the selected one.
    /// </summary>
    public interface IVM_EditableCollection
    {
        IList Items { get; }
        object SelectedItem { get; set; }
    }

    /// <summary>
    /// A navigation aware view model that tells whether it is shown and calls back when navigated to or from.
    /// </summary>
    public interface INavigationAwareExtended : INavigationAware
    {
        bool IsShown { get; }
        Action<NavigationContext> OnNavigatedFromAction { get; set; }
        Action<NavigationContext> OnNavigatedToAction { get; set; }
    }

    /// <summary>
    /// An item shown by its alias and description.
    /// </summary>
    public interface IVM_Identified
    {
        string Alias { get; }
        string Description { get; }
    }
}
