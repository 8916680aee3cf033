using System;
using System.Linq.Expressions;

namespace RENDALOR.Helpers {
    /// <summary>Provides a convenient way to construct an instance of the specified type as the value, rather than object.</summary>
    /// <typeparam name="T">The type to create an instance of for this class.</typeparam>
    /// <remarks>
    /// While invoking the method of this class, the multithreaded calling of this method may invoke an increased cost on the first
    /// call as multiple threads attempt to call the same static lockless external class.
    /// </remarks>
    public static class New<T> where T : new() {
        /// <summary>Instantiates a new instance of this class instance.</summary>
        /// <returns>An instance of the desired type for use in code.</returns>
        public static T Instance() => Lambda();

        /// <summary>
        /// The runtime runs this once for each closed T, so the compile cost falls on the first use
        /// of New&lt;T&gt;. Later calls invoke the typed delegate directly, with no lookup or
        /// DynamicInvoke.
        /// </summary>
        private static readonly Func<T> Lambda = Expression.Lambda<Func<T>>(Expression.New(typeof(T))).Compile();
    }
}
