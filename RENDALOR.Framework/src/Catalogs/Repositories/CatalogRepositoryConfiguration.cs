/*
 * Holds one catalog repository's settings as a data contract, and every property is a DataMember,
 * so all of them are serialized.
 */
using System.Runtime.Serialization;

namespace RENDALOR.Catalogs.Repositories
{
    [DataContract]
    public class CatalogRepositoryConfiguration
    {

        /// <summary>
        /// No member sets an explicit Name, so renaming a property changes its serialized element
        /// name.
        /// </summary>
        [DataMember]
        public string Alias { get; set; }

        [DataMember]
        public string URI { get; set; }

        [DataMember]
        public string APIKey { get; set; }

        [DataMember]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// These kind flags are independent, so one configuration may mark several repository kinds
        /// at once.
        /// </summary>
        [DataMember]
        public bool IsCellRepository { get; set; }

        [DataMember]
        public bool IsControllerRepository { get; set; }

        [DataMember]
        public bool IsMechanismRepository { get; set; }

        [DataMember]
        public bool IsPartRepository { get; set; }

        [DataMember]
        public bool IsProcedureRepository { get; set; }

        [DataMember]
        public bool IsSensorRepository { get; set; }
    }
}
