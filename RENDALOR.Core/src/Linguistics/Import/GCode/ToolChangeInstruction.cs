namespace RENDALOR.Linguistics.Import.GCode
{
    /// <summary>
    /// Instruction line that selects another tool.
    /// </summary>
    public class ToolChangeInstruction : GCodeInstruction
    {
        public int ToolIndex { get; internal set; }

        public int PreviousToolIndex { get; internal set; }

        /// <summary>
        /// Whether the tool in use is taken off, that is, whether another tool than the current one
        /// is selected.
        /// </summary>
        public bool RemoveExisting { get; internal set; }
    }
}
