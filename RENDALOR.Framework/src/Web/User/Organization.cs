/*
 * An organization record serialized under lowercase keys. Its id is parsed from a string by
 * GuidConverter, and it carries an academic flag alongside its name and website.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class Organization : IOrganization
    {
        [DataMember(Name = "id"), JsonConverter(typeof(GuidConverter))]
        public Guid Id { get; set; }


        [DataMember(Name = "name")]
        public string Name { get; set; }


        [DataMember(Name = "academic")]
        public bool Academic { get; set; }


        [DataMember(Name = "website")]
        public string Website { get; set; }
    }
}
