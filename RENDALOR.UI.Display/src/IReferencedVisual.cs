/*
 * Extends visuals with a read-only property that returns a Reference object.
 */
using RENDALOR.Helpers;
using RENDALOR.Objects;
using RENDALOR.UI.Primitives;

namespace RENDALOR.UI.Display {
    public interface IReferencedVisual : IVisual {
        Reference Reference { get; }
    }
}
