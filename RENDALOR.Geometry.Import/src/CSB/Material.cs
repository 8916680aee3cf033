/*
 * A material record: a type, a header int, a display style built from one colour, and five extra
 * floats.
 */
using RENDALOR.Display;
using System.Collections.Generic;
using System.Drawing;

namespace RENDALOR.Geometry.Import.CSB
{
    internal class Material
    {
        public uint Type { get; set; }
        public int HeaderValue { get; set; }
        public MeshDisplayStyle DisplayStyle { get; set; } = new MeshDisplayStyle(Color.White);
        public List<float> OtherValues { get; } = new();
    }
}
