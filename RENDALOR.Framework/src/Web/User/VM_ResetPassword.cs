/*
 * A password reset request carrying the email, the new password with its confirmation and the
 * reset code, serialized under camel-case keys. Nothing here checks that the passwords match.
 */
using System.Runtime.Serialization;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class VM_ResetPassword : IVM_ResetPassword
    {
        [DataMember(Name = "email")]
        public string Email { get; set; }

        [DataMember(Name = "password")]
        public string Password { get; set; }

        [DataMember(Name = "confirmPassword")]
        public string ConfirmPassword { get; set; }
        
        [DataMember(Name = "code")]
        public string Code { get; set; }
    }
}
