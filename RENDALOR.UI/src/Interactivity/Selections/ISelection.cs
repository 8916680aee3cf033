/*
 * Declares a selection driven by one active selector out of a list of selectors. Items pass
 * through Select, which returns a list and, when asked, keeps the result, while Store keeps items
 * directly and can clear what was held before.
 */
using System.Collections;
using System.Collections.Generic;

namespace RENDALOR.UI.Interactivity.Selections
{
    public interface ISelection : IEnumerable
    {
        ISelector ActiveSelector { get; set; }
        IList<ISelector> Selectors { get; }

        IList<ISelectable> Select(
            IList<ISelectable> selection,
            bool store);

        /// <summary>
        /// With clear left at its default of false, the new items are added to what is already
        /// stored.
        /// </summary>
        void Store(IList<ISelectable> items, bool clear = false);

        /// <summary>
        /// The selectors list is optional, so the active selector can be set on its own.
        /// </summary>
        void SetSelectors(
            ISelector activeSelector,
            IList<ISelector> selectors = null);
    }

    /// <summary>
    /// Selection holding items of one selectable type.
    /// </summary>
    public interface ISelection<TSelectable> : ISelection where TSelectable : ISelectable
    {
    }
}
