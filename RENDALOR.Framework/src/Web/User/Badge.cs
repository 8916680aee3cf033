namespace RENDALOR.Web.User
{
    /// <summary>
    /// A distinction the sign-in server gives a user account.
    /// </summary>
    public class Badge
    {
    }
}
