/*
 * An activation request naming the product ids, the client and a key filter, serialized under the
 * lowercase keys of the request body.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class VM_Activate : IVM_Activate
    {
        [DataMember(Name = "products")]
        public string[] ProductIds { get; set; }

        [DataMember(Name = "client")]
        public string Client { get; set; }

        [DataMember(Name = "keyFilter")]
        public string KeyFilter { get; set; }
        
    }
}
