using RENDALOR.Linguistics.Export;

namespace RENDALOR.Linguistics.Rendering
{
  /// <summary>
  ///   Defines a generic, multi-language instruction that is rendered exactly as specified.
  /// </summary>
  /// <seealso cref="RENDALOR.Linguistics.Rendering.Instruction" />
  public class LiteralInstruction : Instruction
  {
    /// <summary>
    ///   The raw literal code of this instruction.
    /// </summary>
    private readonly string _code;
    
    /// <summary>
    ///   Instantiates a new instance of the <see cref="LiteralInstruction" /> class.
    /// </summary>
    /// <param name="code">The code to use in this instruction.</param>
    public LiteralInstruction( string code )
    {
      // The code is stored as given, with no check for null or empty text, and is later rendered
      // unchanged for every language.
      _code = code;
    }

    /// <inheritdoc />
    public override string ToString()
    {
      // ToString returns the raw code, so logs show exactly what Render will emit.
      return _code;
    }

    /// <inheritdoc />
    public override void PopulateVariables(ILanguageExporter exporter)
    {
      // nothing to do, actually
    }

    /// <inheritdoc />
    public override string Render(ILanguageExporter exporter)
    {
      // The exporter is ignored because literal code has no variables to resolve.
      return _code;
    }
  }
}
