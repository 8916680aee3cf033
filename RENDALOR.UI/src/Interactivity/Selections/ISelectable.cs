/*
 * Declares an item that can be compared for equality and that holds eligible, hovered and selected
 * flags.
 */
using RENDALOR.Collections;
using System;
using System.Collections.Concurrent;

namespace RENDALOR.UI.Interactivity.Selections
{
    public interface ISelectable : IEquatable<ISelectable>
    {
        bool IsEligible { get; set; }
        bool IsHovered { get; set; }
        bool IsSelected { get; set; }
    }
}
