// Stand-in for WPF's window sources: no window is made; the device scale is one.
namespace System.Windows.Interop
{
    public partial class HwndSource : IDisposable
    {
        public HwndTarget CompositionTarget { get; } = new HwndTarget();

        public void Dispose() { }
    }
}

namespace System.Windows.Media
{
    public partial class CompositionTarget
    {
        public Matrix TransformToDevice { get; set; } = new Matrix { M11 = 1 };
    }
}
