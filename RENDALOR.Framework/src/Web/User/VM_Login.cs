/*
 * Login credentials with a remember-me flag. The password is held both as a serialized string and
 * as a SecureString, and the SecureString is not a data member.
 */
using System.Runtime.Serialization;
using System.Security;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class VM_Login : IVM_Login, IVM_SecureLogin
    {
        [DataMember(Name = "email")]
        public string Email { get; set; }


        [DataMember(Name = "password")]
        public string Password { get; set; }


        [DataMember(Name ="rememberMe")]
        public bool RememberMe { get; set; }


        public SecureString SecurePassword { get; set; }
        
    }
}
