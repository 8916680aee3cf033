namespace RENDALOR.Processes
{
  #region Directives

  using System.Collections.Concurrent;

  #endregion

  /// <summary>
  /// An available set of feature sets for use by a process.
  /// </summary>
  public abstract class ProcessFeatureSet : Identified
  {
    #region Properties

    /// <summary>
    ///   Gets a value indicating the set of currently-selected process features..
    /// </summary>
    public virtual ConcurrentBag<ProcessFeature> Features { get; } =
      new ConcurrentBag<ProcessFeature>();

    #endregion

    #region Construction

    /// <summary>
    ///   Initializes a new instance of the <see cref="ProcessFeatureSet"/>
    ///   abstract class.
    /// </summary>
    /// <param name="alias">Optional name to assign as an alias.</param>
    protected ProcessFeatureSet(string alias = null)
      : base(alias)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    ///   Adds a new feature to this feature set.
    /// </summary>
    /// <param name="feature">
    ///   The feature to add.
    /// </param>
    public virtual void Add(ProcessFeature feature)
    {
      // ConcurrentBag allows adds from several threads, keeps no order and accepts duplicates and
      // null.
      Features.Add(feature);
    }

    #endregion
  }
}
