/*
 * A check-in request listing the license keys being returned and the client returning them.
 */
using System.Runtime.Serialization;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class VM_CheckIn : IVM_CheckIn
    {
        [DataMember(Name = "keys")]
        public string[] Keys { get; set; }

        [DataMember(Name = "client")]
        public string Client { get; set; }
    }
}
