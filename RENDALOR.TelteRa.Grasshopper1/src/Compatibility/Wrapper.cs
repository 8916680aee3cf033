/*
 * Abstract Grasshopper goo base that holds a value of T, with a type name and description fixed at
 * construction. Duplicate puts the same value into a new instance of the runtime type. CastFrom
 * takes in only a T. CastTo hands the value to target goo or to RENDALOR_Utilities. Read and Write
 * keep the value as compressed JSON under one key next to the base data.
 */
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using RENDALOR.Helpers;
using Newtonsoft.Json;
using System;
using RENDALOR.Utilities;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility
{
    public abstract class Wrapper<T> : GH_Goo<T>, IWrapper
    {
        protected Wrapper(string name, string description)
        {
            TypeName = name;
            TypeDescription = description;
        }

        public override string TypeName { get; }
        public override string TypeDescription { get; }
        public object Wrapped => Value;
        /// <summary>
        /// A value equal to default(T), such as null for a reference type or zero for a numeric
        /// struct, counts as invalid.
        /// </summary>
        public override bool IsValid => !Equals(Value, default(T));
        public override IGH_Goo Duplicate() => Duplicate(this);

        const string SerializedKey = "rendalorGoo";

        protected static IGH_Goo Duplicate(GH_Goo<T> goo)
        {
            // New.Instance is given goo's runtime type rather than Wrapper<T>. The Value is then
            // assigned, so a reference-type value is shared, not cloned.
            var newInstance = New.Instance(goo.GetType()) as GH_Goo<T>;
            newInstance.Value = goo.Value;
            return newInstance;
        }
        public override string ToString() => Value.ToString();
        public override bool CastFrom(object source)
        {
            // Only a source that already is a T is accepted. Anything else, including null,
            // returns false and leaves Value unchanged.
            if (source is T t)
            {
                Value = t;
                return true;
            }
            return false;
        }
        public override bool CastTo<TTarget>(ref TTarget result)
        {
            // The result here is the caller's current target. When it is goo, the value is pushed
            // in through that goo's own CastFrom.
            var ghGoo = result as IGH_Goo;

            // W/e u try to do u can't cast straight to GH_Something
            if (ghGoo is null)
                return RENDALOR_Utilities.CastTo<TTarget, T>(out result, Value);

            return ghGoo.CastFrom(Value);
        }
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // The base data is read first, and its result is returned whatever happens next. A
            // null array leaves Value untouched, and any exception while reading or deserializing
            // is swallowed.
            var baseRes = base.Read(reader);
            try
            {
                var array = reader.GetByteArray(SerializedKey);
                if (array != null)
                    Value = SerializationHelpers.DeserializeCompressedJson<T>(array);
            }
            catch (Exception) { }

            return baseRes;
        }
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            var baseRes = base.Write(writer);
            try
            {
                // If serializing throws, the key is not written and the base result is still
                // returned.
                writer.SetByteArray(SerializedKey, SerializationHelpers.SerializeJsonAndCompress(Value));
            }
            catch (Exception) { }

            return baseRes;
        }
    }
}
