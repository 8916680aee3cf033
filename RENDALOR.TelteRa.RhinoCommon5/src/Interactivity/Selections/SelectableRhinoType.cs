/*
 * Flags that can be combined to say which kinds of Rhino geometry may be selected.
 */
using System;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections
{
    [Flags]
    public enum SelectableRhinoType
    {
        Nothing = 0,
        Point = 1,
        Frame = 2,
        Curve = 1 << 2,
        Surface = 1 << 3,
        Volume = 1 << 4,
        Mesh = 1 << 5,
        /// <summary>
        /// Anything sets all six bits, so its value is 63.
        /// </summary>
        Anything = Point | Frame | Curve | Surface | Volume | Mesh
    }
}
