/*
 * Declares a cloneable selection rule: a minimum and maximum item count, a filter on eligible
 * objects, and instruction and description text for the user. It keeps the current selection and
 * eligible items, picks from given lists, and reports whether a count satisfies the rule.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace RENDALOR.UI.Interactivity.Selections
{
    public interface ISelector : ICloneable<ISelector>
    {
        bool IsItemSelector { get; }
        int Minimum { get; set; }
        int Maximum { get; set; }
        Func<object, bool> Filter { get; }

        bool HasExplicitInstructions { get; }
        string Instructions { get; set; }
        string Description { get; }
        string EligibleTypeName { get; }

        IList<ISelectable> CurrentSelection { get; set; }
        IList<ISelectable> CurrentEligibles { get; set; }

        /// <summary>
        /// Both arguments are optional, so the default text can be built without overriding the
        /// maximum or the description of the selectable type.
        /// </summary>
        string GetDefaultInstructions(int? maximum = null, string selectableTypeDescription = null);
        IList<ISelectable> Select(
            IList<ISelectable> selection = null,
            IList<ISelectable> eligibles = null);
        /// <summary>
        /// The remaining count comes back through the out parameter, and eligibleCount is optional.
        /// </summary>
        bool IsSelectionComplete(int selectionCount, out int remaining, int? eligibleCount = null);
    }
}
