/*
 * Wraps an enum value for Grasshopper. It converts from other enum wrappers, enums, integers and
 * numeric strings, and saves the value as a 64-bit integer together with the enum type's full
 * name. The enum type is set by the constructor, by the first enum cast in, or by a Read that
 * resolves the stored name. Integer and string casts fail until that type is known, because
 * Enum.ToObject needs it.
 */
using System;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using RENDALOR.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.System
{
    public class EnumWrapper : Wrapper<Enum>
    {
        /// <summary>
        /// Key for the numeric value, shared by Read and Write; Read also accepts a 32-bit entry
        /// under the same key.
        /// </summary>
        private const string SerializedEnumId = "rendalorEnum";

        public EnumWrapper() : base("Option", "Option.")
        {
        }

        /// <summary>
        /// A wrapper whose values are members of the given enumeration.
        /// </summary>
        public EnumWrapper(Type enumerationType) : this()
        {
            EnumerationType = enumerationType;
        }

        /// <summary>
        /// Null until it is set. Once set, FromEnumeration rejects members of any other enum type.
        /// </summary>
        internal Type EnumerationType { get; private set; }

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case EnumWrapper wrapper:
                    return FromEnumeration(wrapper.Value);

                case Enum enumeration:
                    return FromEnumeration(enumeration);

                case GH_Integer ghInteger:
                    return FromInteger(ghInteger.Value);

                case long @long:
                    return FromInteger(@long);

                case GH_String ghString:
                    return FromString(ghString.Value);

                case string @string:
                    return FromString(@string);

                // Other wrappers holding an enum are taken by their integer value, so a member of
                // a different enum is reinterpreted in this type. For example, a wrapped value of
                // 2 becomes whichever member of this type has value 2.
                case IWrapper wrapper when wrapper.Wrapped is Enum enumeration:
                    return FromInteger(Convert.ToInt32(enumeration));

                default:
                    return false;
            }
        }

        private bool FromEnumeration(Enum enumeration)
        {
            if (EnumerationType == null)
            {
                EnumerationType = enumeration.GetType();
            }
            else if (!EnumerationType.IsInstanceOfType(enumeration)) return false;

            Value = enumeration;
            return true;
        }

        private bool FromInteger(long integer)
        {
            if (EnumerationType == null) return false;
            Value = (Enum)Enum.ToObject(EnumerationType, integer);
            return true;
        }

        private bool FromString(string str)
        {
            // Only integer text is accepted, not member names: "3" sets the member with value 3,
            // while a name fails.
            if (!long.TryParse(str, out var longResult)) return false;
            if (EnumerationType == null) return false;

            Value = (Enum)Enum.ToObject(EnumerationType, longResult);
            return true;
        }

        public override bool CastTo<TTarget>(ref TTarget result)
        {
            if (typeof(TTarget).IsEnum)
            {
                // Converts by underlying number, so the target enum gets whatever member shares
                // that value.
                result = (TTarget)Enum.ToObject(typeof(TTarget), Value);
                return true;
            }

            return base.CastTo<TTarget>(ref result);
        }

        public override bool Read(GH_IReader reader)
        {
            var found = false;
            try
            {
                var typeName = reader.GetString("rendalorEnumType");
                if (!string.IsNullOrEmpty(typeName))
                {
                    // The content lookup is tried before Type.GetType. A name that neither
                    // resolves leaves any existing type unchanged.
                    var enumerationType = Client.Instance.Content.Find(typeName, typeof(Enum)) ??
                                          Type.GetType(typeName, false);
                    if (enumerationType != null) EnumerationType = enumerationType;
                }

                long result = 0;
                found = reader.TryGetInt64(SerializedEnumId, ref result);
                if (!found)
                {
                    var legacyResult = 0;
                    if (!reader.TryGetInt32(SerializedEnumId, ref legacyResult)) return false;
                    result = legacyResult;
                }

                // Without a known enum type this fails, and true is then returned only when a
                // 64-bit value was found.
                return FromInteger(result) || found;
            }
            catch
            {
                // If an exception follows a successful 64-bit read, the call still reports
                // success, even if Value was not set.
                return found;
            }
        }

        public override bool Write(GH_IWriter writer)
        {
            try
            {
                // Without a type, only the number is stored; reading it back then succeeds but
                // leaves Value unset.
                if (EnumerationType != null) writer.SetString("rendalorEnumType", EnumerationType.FullName);
                writer.SetInt64(SerializedEnumId, Convert.ToInt64(Value));
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
