/*
 * Holds a single settable email address string.
 */
namespace RENDALOR.Web.User
{
    public interface IVM_ForgotPassword
    {
        string Email { get; set; }
    }
}
