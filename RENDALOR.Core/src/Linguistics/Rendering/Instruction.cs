 using RENDALOR.Linguistics.Export;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.Linguistics.Rendering
{
    /// <summary>
    ///   Defines a base for a block that can be rendered in a target language.
    /// </summary>
    public abstract class RenderableBlock
    {
        /// <summary>
        /// Implementations return the text of this block in the target language of the given
        /// exporter.
        /// </summary>
        public abstract string Render(ILanguageExporter exporter);
    }

    /// <summary>
    /// Defines an instruction that renderable in a target language.
    /// </summary>
    public abstract class Instruction : RenderableBlock
    {
        /// <summary>
        /// Populates all instruction variables for that instruction, based on the 
        /// information provided by the specified exporter.
        /// </summary>
        /// <param name="exporter">The language exporter to populate the variables from.</param>
        public abstract void PopulateVariables(ILanguageExporter exporter);
    }

    /// <inheritdoc />
    /// <typeparam name="TAction">The type of the procedure action that defines this instruction.</typeparam>
    public abstract class Instruction<TAction> : Instruction
        where TAction : Action
    {
        /// <summary>
        ///   Instantiates a new instance of the <see cref="Instruction" /> class.
        /// </summary>
        /// <param name="action">The defining procedure action.</param>
        protected Instruction(TAction action)
        {
            // The action is fixed at construction, so PopulateVariables always reads its settings
            // from the same action.
            Action = action;
        }

        /// <summary>
        ///   Gets the procedure action that defines this instruction.
        /// </summary>
        protected TAction Action { get; }
    }
}
