/*
 * Holds a method or constructor as plain strings, with its declaring type and parameter types
 * stored as assembly-qualified names, so it can be data-contract serialized or written as one
 * delimited string. Implicit conversions turn a MethodBase into this form and back. The reverse
 * conversion resolves the names with Type.GetType and a lookup helper. Parse reads the '*'- and
 * '#'-separated format that ToSerializableString writes.
 */
using RENDALOR.Alerts;
using RENDALOR.Reflection.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using static RENDALOR.Utilities.RENDALOR_Utilities;

namespace RENDALOR.Serialization
{
    [DataContract]
    public class RENDALOR_MethodBaseSurrogate
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsConstructor { get; set; }

        [DataMember]
        public string CallingType { get; set; }

        [DataMember]
        public List<string> ArgumentTypes { get; set; }

        public override string ToString() =>
            "MBSurrogate: [" +
            (IsConstructor ? "ctor" : "") +
            "] " +
            Name +
            " (" +
            (ArgumentTypes == null || !ArgumentTypes.Any() ? "" : " from " + string.Join(",", ArgumentTypes)) +
            ")";

        public static implicit operator RENDALOR_MethodBaseSurrogate(MethodBase info)
        {
            // A null MethodBase gives a null surrogate, and a method with no declaring type gets a
            // null CallingType.
            return info == null ? null : new RENDALOR_MethodBaseSurrogate()
            {
                CallingType = info.DeclaringType?.AssemblyQualifiedName,
                IsConstructor = info.IsConstructor,
                Name = info.Name,
                ArgumentTypes = info.GetParameters()?.Select(p => p.ParameterType.AssemblyQualifiedName)?.ToList()
            };
        }

        public static implicit operator MethodBase(RENDALOR_MethodBaseSurrogate info)
        {
            // The stored names are assembly-qualified, so Type.GetType can resolve them outside
            // the declaring assembly.
            return info == null ? null : Utilities.RENDALOR_Utilities.GetMethod(
                Type.GetType(info.CallingType),
                info.IsConstructor,
                info.Name,
                info.ArgumentTypes.Select(Type.GetType).ToList());
        }

        public string ToSerializableString()
        {
            // For example, a non-constructor Run taking types A and B becomes "T*Run*False*A#B".
            return string.Join("*",
                CallingType,
                Name,
                IsConstructor,
                string.Join("#", ArgumentTypes));
        }

        public static RENDALOR_MethodBaseSurrogate Parse(string serializedString)
        {
            var info = new RENDALOR_MethodBaseSurrogate();
            var configuration = serializedString.Split('*');
            // Fewer than four fields raises an alert, and any fields after the fourth are ignored.
            if (configuration.Length < 4)
                throw new ArgumentInvalidAlert(
                    "Parsing failed.",
                    "input string");
            info.CallingType = configuration[0];
            info.Name = configuration[1];
            // bool.Parse accepts the "True" or "False" text that ToSerializableString writes.
            info.IsConstructor = bool.Parse(configuration[2]);
            // An empty argument field gives an empty list.
            info.ArgumentTypes = configuration[3].Length == 0 ? new List<string>() : configuration[3].Split('#').ToList();
            return info;
        }
    }
}
