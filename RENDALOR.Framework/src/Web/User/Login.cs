/*
 * Login form data: email, password and a remember-me flag, with a variant that adds the password
 * as a SecureString.
 */
namespace RENDALOR.Web.User
{
    #region Interfaces
    public interface IVM_Login
    {
        string Email { get; set; }
        string Password { get; set; }
        bool RememberMe { get; set; }
    }
    public interface IVM_SecureLogin : IVM_Login
    {
        System.Security.SecureString SecurePassword { get; set; }
    }
    #endregion
}
