namespace RENDALOR.Runtime
{
    public static class RendalorServices
    {
        /// <summary>
        /// The XML namespace of the model's data contracts.
        /// </summary>
        public const string ModelXmlNameSpace = "http://schemas.rendalor.com/model";
    }
}
