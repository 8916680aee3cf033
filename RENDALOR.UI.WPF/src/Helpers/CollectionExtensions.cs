using System.Collections.Generic;

namespace RENDALOR.UI.WPF
{
    internal static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items one by one, in their order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }
    }
}
