namespace RENDALOR.Extensibility
{
    /// <summary>
    /// A bag of named values held in its extension properties, shown as properties of their own.
    /// </summary>
    public class PropertyBag : Extensible
    {
    }
}
