/*
 * A registration request with email, password and confirmation, serialized under camel-case keys.
 * Nothing here checks that the two passwords match.
 */
using System.Runtime.Serialization;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class VM_Register : IVM_Register
    {
        [DataMember(Name = "email")]
        public string Email { get; set; }

        [DataMember(Name = "password")]
        public string Password { get; set; }

        [DataMember(Name = "confirmPassword")]
        public string ConfirmPassword { get; set; }
    }
}
