/*
 * Extension helper that splits a "host:port" hint into an IP address and an optional port,
 * returning false when either part fails to parse.
 */
using System.Net;

namespace RENDALOR.Control.Subsystems
{
    public static class RemoteControllerSubsystemHelpers
    {
        private const string Separator = ":";

        public static bool TryParseIPAndPort(this IRemoteControllerSubsystem subsystem, string hint, out IPAddress ip, out int? port)
        {
            ip = null;
            port = null;

            if (string.IsNullOrEmpty(hint))
            {
                return false;
            }

            if (hint.Contains(Separator))
            {
                string[] split = hint.Split(Separator.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

                if (split.Length != 2)
                {
                    return false;
                }

                hint = split[0];

                if (!int.TryParse(split[1], out int portHint))
                {
                    return false;
                }

                port = portHint;
            }

            return IPAddress.TryParse(hint, out ip);
        }
    }
}
