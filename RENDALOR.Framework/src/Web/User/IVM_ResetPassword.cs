/*
 * Holds an email, a password, a confirmation copy of the password and a code string.
 */
namespace RENDALOR.Web.User
{
    public interface IVM_ResetPassword
    {
        string Email { get; set; }
        string Password { get; set; }
        string ConfirmPassword { get; set; }
        string Code { get; set; }
    }
}
