/*
 * Wraps a single settable message string.
 */
namespace RENDALOR.Web.User
{

    public interface IVM_Message
    {
        string Message { get; set; }
    }
}
