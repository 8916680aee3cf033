using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;

namespace RENDALOR.Helpers {
    /// <summary>Provides a method to construct an instance of a type and give back an object. Produces code similar to <b>new Foo()</b></summary>
    public static class New {
        // Key: a type to be constructed when New.Instance is called on it.
        // Value: The matching compiled function that creates the object. Stored as a System.Delegate type, but ACTUALLY of type Func<typeof(Key)> ex. Func<Foo>.
        // We need to use a Delegate to be able to call DynamicInvoke. The object cannot be cast back to the appropriate Func type, so we have to use DynamicInvoke.
        private static ConcurrentDictionary<Type, Delegate> Cache { get; } = new ConcurrentDictionary<Type, Delegate>();

        /// <summary>Provides user with an instance of the type provided, on the fly.</summary>
        /// <param name="type">The type of the object to be created.</param>
        /// <returns>An instance of the desired type, with default values.</returns>
        public static object Instance(Type type) {
            Delegate toEvaluate = null;

            // Expression.New needs a parameterless constructor or a value type, otherwise this
            // throws. The delegate is compiled only on a cache miss.
            if (!Cache.TryGetValue(type, out Delegate found)) toEvaluate = Expression.Lambda(Expression.New(type)).Compile();
            else return found.DynamicInvoke();

            // Two threads that miss together both compile. The indexer lets the last write win,
            // which does no harm because both delegates build the same type.
            Cache[type] = toEvaluate;
            // DynamicInvoke wraps any exception the constructor throws in a
            // TargetInvocationException.
            return toEvaluate.DynamicInvoke();
        }
    }
}
