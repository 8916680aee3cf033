/*
 * Declares an object that reports whether it is hidden.
 */
namespace RENDALOR.UI.Display
{
    public interface IDisplayable
    {
        bool IsHidden { get; }

    }
}
