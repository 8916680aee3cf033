/*
 * Extends action visuals with a read-only Duration given as a Time value.
 */
using RENDALOR.Helpers;
using RENDALOR.UI.Primitives;
using Time = RENDALOR.Units.Time.Time;

namespace RENDALOR.UI.Display {
    public interface IBlockingActionVisual : IActionVisual {
        Time Duration { get; }
    }
}
