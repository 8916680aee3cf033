/*
 * Lists the file and directory edits that TryEditFileSystemAsync accepts, and each member's
 * description attribute repeats its name.
 */
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Control.Subsystems.Storage
{
    public enum FileSystemOperation
    {
        [EnumDescription("Upload")]
        Upload,

        [EnumDescription("Download")]
        Download,

        [EnumDescription("Move")]
        Move,

        [EnumDescription("Duplicate")]
        Duplicate,

        [EnumDescription("Delete")]
        Delete,

        [EnumDescription("Rename")]
        Rename
    }
}
