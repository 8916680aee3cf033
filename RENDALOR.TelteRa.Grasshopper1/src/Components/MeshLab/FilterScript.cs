/*
 * Assembles a whole filter script document: a doctype line, an optional comment block, then a
 * FilterScript element holding each operation's rendered text, one per line in list order. Export
 * writes that text to a file named after Name with a .mlx extension, inside a directory it creates
 * when absent, and returns the path.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    public class FilterScript : MLXObjectBase
    {
        public string Name { get; set; }
        public string Comment { get; set; }
        public List<FilterSignature> Operations { get; } = new List<FilterSignature>();

        public override string Render(string indent)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE FilterScript>");
            if (!string.IsNullOrEmpty(Comment))
            {
                sb.AppendLine("<!--");
                sb.AppendLine(Comment);
                sb.AppendLine("-->");
            }
            sb.AppendLine("<FilterScript>");
            foreach (var o in Operations)
            {
                // Each operation is indented by the caller's indent plus one Indent step taken
                // from MLXObjectBase.
                sb.AppendLine(o.Render(indent + Indent));
            }
            sb.AppendLine("</FilterScript>");
            return sb.ToString();
        }

        public string Export(string directory, string prefix = null)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            // A null prefix adds nothing, so directory out and Name Smooth give out\Smooth.mlx.
            // File.WriteAllText overwrites any existing file at that path.
            string path = Path.Combine(directory, prefix + Name + ".mlx");
            File.WriteAllText(path, Render(""));
            return path;
        }
    }
}
