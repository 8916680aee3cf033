/*
 * Parses text of the form "group[index]" into an immutable identifier that checks the group name
 * and index range, exposes the group's quantization and direction, and compares by group and
 * index.
 */
using System;
using System.Text.RegularExpressions;
using RENDALOR.Communications;
using RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE.Helpers;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE
{
    internal class SignalIdentifier : IEquatable<SignalIdentifier>
    {
        private SignalIdentifier(RENDALOR_SignalGroup group, int index)
        {
            Group = group;
            Index = index;
        }

        public RENDALOR_SignalGroup Group { get; }
        public int Index { get; }

        public SignalQuantization Quantization => RENDALOR_SignalGroupHelpers.GetQuantization(Group);
        public Direction Direction => RENDALOR_SignalGroupHelpers.GetDirection(Group);

        public static bool TryParse(string value, out SignalIdentifier urSignal)
        {
            urSignal = null;

            // The pattern is unanchored and greedy: "a[1][2]" gives group "a[1]" and index "2",
            // and text after the closing bracket is ignored.
            var match = new Regex("(?<group>.+)\\[(?<index>.+)\\]").Match(value);
            
            if (!match.Success)
                return false;
            
            if (!RENDALOR_SignalGroupHelpers.TryParse(match.Groups["group"].Value, out var group))
                return false;
            if (!int.TryParse(match.Groups["index"].Value, out var index))
                return false;
            // Valid indices run from 0 to the group's count minus one, so a count of 8 accepts 0
            // through 7.
            if (index < 0)
                return false;
            if (index >= RENDALOR_SignalGroupHelpers.GetCount(group))
                return false;
            
            urSignal = new SignalIdentifier(group, index);

            return true;
        }

        public bool Equals(SignalIdentifier other)
        {
            if (other is null)
                return false;

            return Group == other.Group && Index == other.Index;
        }

        /// <summary>
        /// An object that is not a SignalIdentifier becomes null and compares unequal.
        /// </summary>
        public override bool Equals(object other) => Equals(other as SignalIdentifier);
    }
}
