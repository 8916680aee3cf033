/*
 * A postal address record whose DataMember names fix the keys it is serialized under. Its id is
 * read from a string token through GuidConverter, while the address lines, city, state, country
 * and postcode pass through as plain strings.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class Address : IAddress
    {
        [DataMember(Name = "id"), JsonConverter(typeof(GuidConverter))]
        public Guid Id { get; set; }

        [DataMember(Name = "address1")]
        public string Address1 { get; set; }

        [DataMember(Name = "address2")]
        public string Address2 { get; set; }

        [DataMember(Name = "address3")]
        public string Address3 { get; set; }

        [DataMember(Name = "city")]
        public string City { get; set; }

        [DataMember(Name = "state")]
        public string State { get; set; }

        [DataMember(Name = "country")]
        public string Country { get; set; }

        [DataMember(Name = "postcode")]
        public string PostCode { get; set; }
    }
}
