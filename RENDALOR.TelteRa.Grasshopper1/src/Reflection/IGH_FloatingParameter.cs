namespace RENDALOR.TelteRa.Grasshopper1.Reflection
{
    /// <summary>
    /// Marks a parameter that stands alone on the canvas: the content manager registers a proxy for
    /// each such type it finds.
    /// </summary>
    public interface IGH_FloatingParameter
    {
    }
}
