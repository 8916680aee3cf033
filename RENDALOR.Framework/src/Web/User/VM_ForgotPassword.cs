/*
 * A forgotten-password request carrying only the email address.
 */
using System.Runtime.Serialization;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class VM_ForgotPassword : IVM_ForgotPassword
    {
        [DataMember(Name = "email")]
        public string Email { get; set; }

    }
}
