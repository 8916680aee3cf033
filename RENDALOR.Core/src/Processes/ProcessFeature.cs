namespace RENDALOR.Processes
{
  #region Directives

  using System.Collections.Concurrent;

  #endregion

  /// <summary>
  /// The additional feature supplementing a feature progression step of a
  /// process.
  /// </summary>
  public abstract class ProcessFeature : Identified
  {
    #region Construction

    /// <summary>
    ///   Initializes a new instance of the <see cref="ProcessFeature"/> abstract
    ///   class.
    /// </summary>
    /// <param name="alias">Optional name to assign as an alias.</param>
    protected ProcessFeature(string alias = null)
      : base(alias)
    {
    }

    #endregion
  }
}
