using System.ComponentModel;

namespace RENDALOR.UI.Primitives
{
    /// <summary>
    /// Change arguments of notified properties, made once and shared by every raise.
    /// </summary>
    public static class AnnotationNames
    {
        public static readonly PropertyChangedEventArgs ActiveSelector = new PropertyChangedEventArgs(nameof(ActiveSelector));
        public static readonly PropertyChangedEventArgs Selectors = new PropertyChangedEventArgs(nameof(Selectors));
    }
}
