/*
 * Maps AlertLevel values to lowercase words for display.
 */
using RENDALOR.Resources;

namespace RENDALOR.Alerts
{
    public static class RENDALOR_AlertLevelDescriptions
    {
        /// <summary>
        /// Covers Unknown, None, Info, Remark, Warning and Error. Any other value, such as a cast
        /// integer outside these, returns null.
        /// </summary>
        public static string Description(this AlertLevel enumeration)
        {
            string description = null;

            switch (enumeration)
            {
                case AlertLevel.Unknown: description = "unknown"; break;
                case AlertLevel.None: description = "none"; break;
                case AlertLevel.Info: description = "info"; break;
                case AlertLevel.Remark: description = "remark"; break;
                case AlertLevel.Warning: description = "warning"; break;
                case AlertLevel.Error: description = "error"; break;
            }

            return description;
        }
    }
}
