  using RENDALOR.Communications;
  using RENDALOR.Linguistics.Export;
  using RENDALOR.Procedures.Actions;
  using RENDALOR.Units.Electrical;
  using System;

namespace RENDALOR.Linguistics.Rendering
{
  /// <summary>
  ///   Defines a base instruction for <see cref="SignalAction" />s.
  /// </summary>
  /// <seealso cref="SignalAction" />
  public abstract class SignalInstruction : Instruction<SignalAction>
  {
    /// <summary>
    ///   Instantiates a new instance of the <see cref="SignalInstruction" /> class.
    /// </summary>
    /// <param name="action">The defining procedure action.</param>
    public SignalInstruction(SignalAction action) : base(action)
    { }
    
    /// <summary>
    ///   Gets or sets the signal modifier, as defined in the procedure action.
    /// </summary>
    protected String SignalAddress { get; set; }

    /// <summary>
    ///   Gets or sets the operation to apply, as defined in the procedure action.
    /// </summary>
    /// <seealso cref="SignalEffect" />
    protected SignalEffect Operation { get; set; }

    /// <summary>
    ///   Gets or sets the direction of the signal, as defined in the procedure action.
    /// </summary>
    /// <seealso cref="Direction" />
    protected Direction Direction { get; set; }

    /// <summary>
    ///   Gets or sets the quantization of the signal, as defined in the procedure action.
    /// </summary>
    /// <seealso cref="SignalQuantization" />
    protected SignalQuantization Quantization { get; set; }
    
    /// <summary>
    ///   Gets or sets the value of the signal, as defined in the procedure action.
    /// </summary>
    protected ElectricTension Value { get; set; }

    /// <inheritdoc />
    public override string ToString() => $"SIGNAL {Action}";

    /// <inheritdoc />
    public override void PopulateVariables(ILanguageExporter exporter)
    {
      // The address is parsed from the alias on each call, so the rendered address follows the
      // current alias.
      SignalAddress = ParseSignalAlias();
      Operation = Action.Settings.SignalEffect;
      Direction = Action.Settings.Signal.Direction;
      Quantization = Action.Settings.Signal.Quantization;
      // Value is stored for every signal, whatever its quantization.
      Value = Action.Settings.Tension;
    }

    /// <summary>
    ///   Gets the alias used in the procedure, either the pure alias, oR, if of strict form "x.y.z", the right most or left most part.
    /// </summary>
    private string ParseSignalAlias()
    {
      // The cast assumes the signal is Identified; any other signal type throws
      // InvalidCastException here.
      string alias = ((Identified)Action.Settings.Signal).Identity.Alias;

      if (Helpers.TryParseAlias(alias,
        out bool isUniquified, out string name,
        out bool isModified, out int modifier,
        out bool isGroup))
      {
        // A modifier takes priority over a uniquified name; the group flag from the parse is read
        // but never changes the result.
        if (isModified)
          return modifier.ToString();
        if (isUniquified)
          return name;
      }

      // The full alias is kept when it does not parse, or when it parses with neither a modifier
      // nor a uniquified name.
      return alias;
    }
  }
}
