using System.Windows;

namespace RENDALOR.UI.WPF
{
    internal static class ResourceHelpers
    {
        /// <summary>
        /// Looks the key up in the application's resources; false when there is no application, no such
        /// resource, or a resource of another type.
        /// </summary>
        public static bool TryGetResource<T>(object key, out T value)
        {
            if (Application.Current?.TryFindResource(key) is T resource)
            {
                value = resource;
                return true;
            }
            value = default;
            return false;
        }
    }
}
