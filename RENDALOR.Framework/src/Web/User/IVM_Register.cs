/*
 * Holds an email, a password and a confirmation copy of the password.
 */
namespace RENDALOR.Web.User
{
    public interface IVM_Register
    {
        string Email { get; set; }
        string Password { get; set; }
        string ConfirmPassword { get; set; }
    }
}
