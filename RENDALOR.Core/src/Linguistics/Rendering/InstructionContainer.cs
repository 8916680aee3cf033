namespace RENDALOR.Linguistics.Rendering
{
    /// <summary>
    /// Defines an instruction that contains other instructions in a certain scope.
    /// </summary>
    /// <typeparam name="TInstruction">The instruction type of the inner type.</typeparam>
    public abstract class InstructionContainer<TInstruction> : Instruction
    {
        /// <summary>
        /// Gets a list of the contained child instructions.
        /// </summary>
        public System.Collections.Generic.List<TInstruction> Instructions { get; } = new System.Collections.Generic.List<TInstruction>();
    }
}
