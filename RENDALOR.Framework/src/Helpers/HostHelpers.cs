using System;

namespace RENDALOR.Helpers
{
    /// <summary>
    /// Facts about the machine the program runs on.
    /// </summary>
    public static class HostHelpers
    {
        /// <summary>
        /// Names this machine and user to the sign-in server, e.g. "WORKSTATION\ann".
        /// </summary>
        public static string GetFullHostIdentifier => $@"{Environment.MachineName}\{Environment.UserName}";
    }
}
