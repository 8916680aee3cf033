using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Repositories;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.Catalogs
{
    /// <summary>
    /// A catalog configuration object stores information persisted between sessions regarding the state of a catalog.
    /// </summary>
    [DataContract]
    public class CatalogConfiguration
    {
        /// <summary>
        /// Starts as an empty list so a new configuration never exposes null; the setter stays
        /// non-public so callers edit the list in place.
        /// </summary>
        [DataMember]
        public List<CatalogRepositoryConfiguration> Repositories { get; protected set; } = new List<CatalogRepositoryConfiguration>();
    }
}
