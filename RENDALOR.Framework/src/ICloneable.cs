/*
 * Typed clone contract; out lets ICloneable of a subtype stand in for one of its base type.
 */
namespace RENDALOR
{
    public interface ICloneable<out T>
    {
        T Clone();
    }
}
