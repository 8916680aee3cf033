/*
 * A body serialized under the single message key.
 */
using System.Runtime.Serialization;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class VM_Message: IVM_Message
    {
        [DataMember(Name="message")]
        public string Message { get; set; }
    }
}
