/*
 * Declares a cloneable choice that holds the selected option, its representation and its index.
 */
using System;

namespace RENDALOR.UI.Interactivity
{  
    public interface IChoice : ICloneable<IChoice>
    {
        object SelectedOption { get; set; }
        object SelectedOptionRepresentation { get; }

        int GetSelectedOptionIndex();
    }
}
