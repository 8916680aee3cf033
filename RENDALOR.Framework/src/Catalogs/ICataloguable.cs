namespace RENDALOR.Catalogs
{
    /// <summary>
    /// An object that a catalog can hold, store in a repository and hand out as a copy.
    /// </summary>
    public interface ICataloguable : ICloneable<ICataloguable>
    {
    }
}
