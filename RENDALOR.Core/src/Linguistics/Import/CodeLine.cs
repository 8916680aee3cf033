/*
 * A source line read during import, holding its position, raw text and whether it is a comment.
 */
using RENDALOR.Procedures;

namespace RENDALOR.Linguistics.Import
{
    public class CodeLine
    {
        public int Index { get; set; }
        public string OriginalString { get; internal set; }
        public bool IsComment { get; internal set; }
    }
}
