using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using RENDALOR.Communication;
using RENDALOR.Helpers;
using Newtonsoft.Json;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;

namespace RENDALOR.Utilities
{
    /// <summary>
    /// Contains utility methods for RENDALOR
    /// </summary>
    public static class RENDALOR_Utilities
    {
        /// <summary>
        /// Gets the methods for the type
        /// </summary>
        /// <param name="typeToAnalyze">The type to be analysed</param>
        /// <param name="maximumVariation">The maximum variation.</param>
        /// <returns>An array of <see cref="MethodInfo"/>, empty if no methods were found</returns>
        public static MethodInfo[] GetMethods(Type typeToAnalyze, out int maximumVariation)
        {
            #region Out of scope if
            if (typeToAnalyze != null)
            {
                #region Initialisation of the necessary variables

                // Constructors, property and event accessors and operators (special names) are
                // excluded, along with inherited methods.
                List<MethodInfo> methods = typeToAnalyze.GetTypeInfo().DeclaredMethods.Where(currentMethod => !currentMethod.IsConstructor && currentMethod.IsPublic && !currentMethod.IsSpecialName)
                    .ToList();

                #endregion // initialisation of the necessary variables

                #region Order the methods depending on the number of parameters

                // OrderBy is stable, so methods with the same parameter count keep their
                // declaration order.
                methods = methods.OrderBy(m => m.GetParameters().Length).ToList();

                #endregion // order the methods depending on the number of parameters

                #region Set the maximumVariation and return the methods

                // With no matching methods, Count is 0 and this gives -1, the same value as the
                // null-type branch, although the array here is empty rather than null.
                maximumVariation = methods.Count - 1;
                return methods.ToArray();

                #endregion // set the maximumVariation and return the methods
            }
            #endregion
            #region In scope if
            else
            {
                maximumVariation = -1;
                // A null type gives null, not the empty array the summary describes.
                return null;
            }
            #endregion
        }

        /// <summary>
        /// Gets the types that don't implement the specified type
        /// </summary>
        /// <param name="type">The type to test against</param>
        /// <param name="assembly">The assembly to enumerate the types from</param>
        /// <returns>The set of types that DON'T impelemnt the specified type</returns>
        public static IEnumerable<Type> GetNotImplementingTypes(Type type,Assembly assembly=null)
        {
            // Types in the assembly that derive from or implement the given type are filtered out;
            // when no assembly is given, the type's own assembly is used. The query is lazy, so it
            // runs at enumeration time.
            return (assembly??type.GetTypeInfo().Assembly).ExportedTypes.Where(p => !type.GetTypeInfo().IsAssignableFrom(p.GetTypeInfo()));
        }

        /// <summary>
        /// Checks if the type has parameter-less or primitive only constructors
        /// </summary>
        /// <param name="type">The type to check against</param>
        /// <returns>If parameterless or only primitive constructors were found</returns>
        public static bool HasPrimitiveConstructors(Type type)
        {
            return PrimitiveConstructors(type).Count > 0;
        }
        /// <summary>
        /// Gets the parameterless or primitive only constructors for the type
        /// </summary>
        /// <param name="type">The type to check against</param>
        /// <returns>The primitive only constructors</returns>
        public static List<ConstructorInfo> PrimitiveConstructors(Type type)
        {
            return type.GetTypeInfo().DeclaredConstructors.Where(constructor => constructor.IsPrimitiveOnly()).ToList();
        }

        /// <summary>
        /// Preset constructors for types
        /// </summary>
        public static Dictionary<Type, Func<Object>> PresetConstructors = new Dictionary<Type, Func<object>>
        {
            {typeof(Mechanism),() => new Mechanism(new Identifier("")) },
            {typeof(string),()=>String.Empty }
        };


        /// <summary>
        /// Creates an empty instance of the specified type
        /// </summary>
        /// <param name="type">The type to create an empty instance of</param>
        /// <returns>Empty type instance (return value can be cast back to type passed in parameter)</returns>
        public static Object CreateEmptyType(Type type)
        {
            // Preset factories take priority over reflection, which covers types that have no
            // usable parameterless constructor, such as string.
            if (PresetConstructors.TryGetValue(type, out var emptyInstanceConstructor))
                return emptyInstanceConstructor();
            var typeInfo = type.GetTypeInfo();
            // Only a public parameterless constructor counts; a non-public one falls through to
            // the value-type or uninitialized path.
            if (typeInfo.DeclaredConstructors.Any(c => c.GetParameters().Length == 0 && c.IsPublic))
                return New.Instance(type);
            else if (typeInfo.IsValueType)
                return New.Instance(type);
            else
                return FormatterServices.GetUninitializedObject(type);
        }

        /// <summary>
        /// Determines whether the method has only primitives
        /// </summary>
        /// <param name="method">The method</param>
        /// <returns>
        ///   <c>true</c> if the method has only primitive parameters; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPrimitiveOnly(this MethodBase method)
        {
            // Both a parameterless member and one taking only primitives, strings or enums count.
            // Decimal and other non-primitive structs make the member not primitive-only.
            return method.GetParameters().Length == 0
                || method.GetParameters().Select(param => param.ParameterType).All(paramType => paramType.GetTypeInfo().IsPrimitive || paramType == typeof(string) || paramType.GetTypeInfo().IsEnum);
        }

        /// <summary>
        /// Gets the constructors for the type sorted by the number of parameters
        /// </summary>
        /// <param name="typeToAnalyse">The type to be analysed</param>
        /// <returns>A list of <see cref="ConstructorInfo"/>, empty if no constructors were found</returns>
        public static ConstructorInfo[] GetConstructors(Type typeToAnalyse)
        {
            #region Out of scope if
            if (typeToAnalyse != null)
            {
                #region Initialisation of the necessary variables
                //list of constructors
                List<ConstructorInfo> listOfConstructors = new List<ConstructorInfo>();
                //list of parameter counts
                List<int> listOfParameterCounts = new List<int>();
                //The constructors of the type declared in the assembly as an array
                var availableConstructors = typeToAnalyse.GetTypeInfo().DeclaredConstructors.ToArray();
                for (int i = 0; i < availableConstructors.Length; i++)
                {
                    //get the parameters for the constructor
                    var constructorInfo = availableConstructors[i];
                    var currentParamInfo = constructorInfo.GetParameters();
                    //check if the constructor has any parameters and if not skip it since our default constructor should have no parameters
                    if (currentParamInfo.Any())
                    {
                        // check if we are currently testing a copy constructor
                        if (currentParamInfo[0].ParameterType == typeToAnalyse)
                            continue;
                        //save the constructor into the list of constructors
                        listOfConstructors.Add(constructorInfo);
                        //save the parameter count to allow sorting
                        listOfParameterCounts.Add(currentParamInfo.Length);
                    }
                }

                #endregion // initialisation of the necessary variables

                #region Execution

                //convert the list to an array
                var constructors = listOfConstructors.ToArray();
                //sort the constructor array by parameter count
                Array.Sort(listOfParameterCounts.ToArray(), constructors);
                //return the sorted array
                return constructors;
                #endregion // execution
            }
            #endregion
            #region In scope if
            else
            {
                // A null type gives null, not an empty array.
                return null;
            }
            #endregion
        }

        /// <summary>
        /// Get a <see cref="MethodInfo"/> or <see cref="ConstructorInfo"/> from a <see cref="Type"/> according to the given signature
        /// </summary>
        /// <param name="type">The type we extract the constructor from</param>
        /// <param name="isConstructor">Is it a constructor or method in the type</param>
        /// <param name="name">The name of the wanted method, if we are looking for a constructor, it has to be null</param>
        /// <param name="signature">An array of types that represent the signature of the wanted method, if method has no parameter, pass null</param>
        /// <param name="strict">If strictness is respected, the number of parameters has to be the same</param>
        /// <returns>The corresponding <see cref="MethodInfo"/> or <see cref="ConstructorInfo"/>, else null</returns>
        public static MethodBase GetMethod(this Type type, bool isConstructor, string name, List<Type> signature, bool strict = false)
        {
            // A null signature is treated as an empty parameter list, so it matches parameterless
            // members with distance 0.
            signature = signature ?? new List<Type>();
            // Only members declared on this type are searched; inherited ones are not candidates.
            // For methods, only those with the given name are candidates.
            List<MethodBase> correspondingMethods =
                isConstructor ? type.GetTypeInfo().DeclaredConstructors.Cast<MethodBase>().ToList() : type.GetTypeInfo().DeclaredMethods.Where(m => m.Name == name).Cast<MethodBase>().ToList();

            if (correspondingMethods.Any())
            {
                #region Determining the distances between the parameters of methods
                int[] distances = new int[correspondingMethods.Count];
                var methods = correspondingMethods.ToArray();
                for (var i = 0; i < correspondingMethods.Count; i++)
                {
                    var method = correspondingMethods[i];
                    var currentMethodSignature = method.GetParameters().Select(p => p.ParameterType).ToList();
                    var countDifference = Math.Abs(currentMethodSignature.Count - signature.Count);
                    var diffCount = 0;
                    for (int j = 0; j < signature.Count && j < currentMethodSignature.Count; j++)
                    {
                        // Types are compared for exact identity; a derived type or an assignable
                        // type still counts as a mismatch.
                        if (signature[j] != currentMethodSignature[j])
                            diffCount++;
                    }
                    // Each mismatched type in the overlapping positions weighs 2, each extra or
                    // missing parameter weighs 1. Example: asking for (int, string) against (int,
                    // double, bool) gives 1 mismatch and a count difference of 1, so 1*2 + 1 = 3.
                    distances[i] = diffCount * 2 + countDifference;
                }
                #endregion
                // Sorts the distances and the methods together, so methods[0] is the closest
                // candidate. Array.Sort is unstable, so among equal distances the winner is not
                // fixed by declaration order.
                Array.Sort(distances, methods);
                // Picks the lowest distance after sorting; with strict set, anything but an exact
                // match (distance 0) returns null. Both operands are bool, so the single &
                // evaluates both sides but gives the same result as &&.
                if (distances[0] > 0 & strict)
                    return null;
                return methods[0];
            }
            else
                return null;
        }

        /// <summary>
        /// Merges the specified secondary object into the primary.
        /// </summary>
        /// <typeparam name="T">The type of the merged objects</typeparam>
        /// <param name="primary">The primary.</param>
        /// <param name="secondary">The secondary.</param>
        public static void MergeWith<T>(this T primary, T secondary)
        {
            foreach (var prop in typeof(T).GetRuntimeProperties())
            {
                if (!prop.CanRead || !prop.CanWrite || prop.GetIndexParameters().Length > 0)
                    continue;
                var primaryValue = prop.GetValue(primary);
                var secondaryValue = prop.GetValue(secondary);
                // A property is overwritten when the primary value is null or, for value types,
                // equals a fresh default instance. So 0, false or a default struct set on purpose
                // are still replaced by the secondary value. Properties come from typeof(T), not
                // the runtime type, and include non-public ones; properties without a getter or
                // setter, and indexers, are skipped.
                if (primaryValue == null || prop.PropertyType.GetTypeInfo().IsValueType && primaryValue.Equals(New.Instance(prop.PropertyType)))
                    prop.SetValue(primary, secondaryValue);
            }
        }

        /// <summary>
        /// Determines whether the specified object is not null.
        /// </summary>
        /// <param name="obj">The object to be analysed</param>
        /// <returns>
        ///   <c>true</c> if the specified object is not null; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNotNull(object obj)
        {
            return obj != null;
        }
        /// <summary>
        /// Casts the specified value to the given type
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="value">The value.</param>
        /// <returns>Returns true if casts succesfull</returns>
        public static bool CastTo<T, TO>(out T result, TO value)
        {
            // The value goes through object because C# cannot cast directly between two unrelated
            // generic parameters. A null value fails the is test and gives default(T).
            if (value is T)
            {
                result = (T)(object)value;
                return true;
            }
            result = default(T);
            return false;
        }
        /// <summary>
        /// Clones an object deeply, which means that all sub-objects are cloned recursively,
        /// so that the resulting object doesn't reference to any other object
        /// </summary>
        public static T DeepClone<T>(this T source)
        {
            if (source == null)
                return default(T);
            // TypeNameHandling.All writes $type so the copy keeps the runtime types of derived
            // members. PreserveReferencesHandling.All keeps shared references shared within the
            // copy. Replace stops collections created by constructors from being appended to
            // during deserialization.
            var jsonSettings = new JsonSerializerSettings()
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                PreserveReferencesHandling = PreserveReferencesHandling.All,
                TypeNameHandling = TypeNameHandling.All
            };
            // The copy only holds what Json.NET serializes; members it does not serialize are not
            // copied.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, jsonSettings), jsonSettings);
        }
        /// <summary>
        /// Determines whether the "from" type can be casted to the "to" type
        /// </summary>
        /// <param name="from">The first <see cref="Object"/></param>
        /// <param name="to">The second <see cref="Object"/></param>
        /// <returns>True if the second object is assignable to the first one</returns>
        public static bool IsCastableTo(this Type from, Type to)
        {
            if (to.GetTypeInfo().IsAssignableFrom(from.GetTypeInfo())) return true;
            var methodsFrom = from.GetTypeInfo().DeclaredMethods;
            // Covers user-defined implicit or explicit conversions declared on the source type
            // whose result can be assigned to the target.
            if (methodsFrom.Any(m => IsCastOperator(m) && to.GetTypeInfo().IsAssignableFrom(m.ReturnType.GetTypeInfo())))
            {
                return true;
            }
            var methodsTo = to.GetTypeInfo().DeclaredMethods;
            // Conversions declared on the target type are checked by return type and by their
            // parameter accepting the from type.
            if (methodsTo.Any(m => IsCastOperator(m) && to.GetTypeInfo().IsAssignableFrom(m.ReturnType.GetTypeInfo()) && m.GetParameters()[0].ParameterType.GetTypeInfo().IsAssignableFrom(from.GetTypeInfo())))
                return true;
            return false;
        }
        /// <summary>
        /// Indicates whether a testedMethod is a cast operator or not
        /// </summary>
        /// <param name="methodToTest">The method to test</param>
        /// <returns>True if it is a cast operator</returns>
        public static bool IsCastOperator(this MethodInfo methodToTest)
        {
            // Matches the metadata names the C# compiler emits for implicit and explicit
            // conversion operators.
            return methodToTest.IsPublic && methodToTest.IsSpecialName && methodToTest.IsStatic && (methodToTest.Name == "op_Implicit" || methodToTest.Name == "op_Explicit");
        }
    }
    /// <summary>
    /// A class to enable compare of two <see cref="KeyValuePair{TKey, TValue}"/>. it can be used alone or in a <see cref="Tuple{T1,T2}"/>
    /// </summary>
    /// <typeparam name="TKey">The type of the key</typeparam>
    /// <typeparam name="TValue">The type of the value</typeparam>
    /// <seealso cref="System.Collections.Generic.EqualityComparer{System.Collections.Generic.KeyValuePair{TKey, TValue}}" />
    internal class KeyValuePairComparer<TKey, TValue> : EqualityComparer<KeyValuePair<TKey, TValue>>
    {
        /// <summary>
        /// The key comparer
        /// </summary>
        internal IEqualityComparer<TKey> KeyComparer;
        /// <summary>
        /// The value comparer
        /// </summary>
        internal IEqualityComparer<TValue> ValueComparer;

        public KeyValuePairComparer(IEqualityComparer<TKey> keyComparer = null, IEqualityComparer<TValue> valueComparer = null)
        {
            // When no comparer is passed, default equality is used for each side.
            KeyComparer = keyComparer ?? EqualityComparer<TKey>.Default;
            ValueComparer = valueComparer ?? EqualityComparer<TValue>.Default;
        }

        public static KeyValuePairComparer<TKey, TValue> DefaultInstance { get; } = new KeyValuePairComparer<TKey, TValue>();

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The <see cref="KeyValuePair{TKey, TValue}" /> of the first object to compare.</param>
        /// <param name="y">The <see cref="KeyValuePair{TKey, TValue}" /> of the second object to compare.</param>
        /// <returns>
        /// true if the specified objects are equal; otherwise, false.
        /// </returns>
        public override bool Equals(KeyValuePair<TKey, TValue> x, KeyValuePair<TKey, TValue> y)
        {
            return KeyComparer.Equals(x.Key, y.Key) && ValueComparer.Equals(x.Value, y.Value);
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <param name="obj">The <see cref="KeyValuePair{TKey, TValue}" /> for which a hash code is to be returned.</param>
        /// <returns>A hash code for the specified object.</returns>
        public override int GetHashCode(KeyValuePair<TKey, TValue> obj)
        {
            // Multiplying the key hash by 397 before adding keeps pairs with swapped key and value
            // hashes from always colliding. Unchecked overflow just wraps, which is fine for a
            // hash.
            return KeyComparer.GetHashCode(obj.Key) * 397 + ValueComparer.GetHashCode(obj.Value);
        }
    }

}
