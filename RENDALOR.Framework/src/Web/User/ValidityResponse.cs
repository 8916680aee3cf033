/*
 * Wraps a validity flag that only this assembly can construct and that converts implicitly to
 * bool, so a result can be tested directly in an if. A default instance converts to false.
 */
namespace RENDALOR.Web.User
{
    public struct ValidityResponse
    {
        readonly bool _isValid;

        internal ValidityResponse(bool value)
        {
            _isValid = value;
        }

        public static implicit operator bool(ValidityResponse response)
        {
            return response._isValid;
        }
    }
}
