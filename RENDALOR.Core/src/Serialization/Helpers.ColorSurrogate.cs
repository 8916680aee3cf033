using System.Drawing;

namespace RENDALOR.Serialization
{
    public static partial class Helpers
    {
        public partial class ColorConverter
        {
            internal partial class ColorSurrogate
            {
                public ColorSurrogate(Color color)
                {
                    A = color.A;
                    R = color.R;
                    G = color.G;
                    B = color.B;
                }
            }
        }
    }
}
