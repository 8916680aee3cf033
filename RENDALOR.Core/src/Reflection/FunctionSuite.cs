namespace RENDALOR.Reflection
{
  using RENDALOR;
  using Newtonsoft.Json;
  using System;
  using System.Collections.Generic;

  /// <summary>
  ///   A suite of function sets and hierarchical relationships.
  /// </summary>
  public class FunctionSuite : HierarchicalSignatureBase<FunctionSet>
  {
    #region Construction

    /// <summary>
    ///   Initializes a new instance of the <see cref="FunctionSuite"/> class.
    /// </summary>
    /// <param name="id">The specific identity to use.</param>
    /// <param name="name">The name to assign.</param>
    /// <param name="displayName">Optional alternative display name.</param>
    /// <param name="description">Optional description.</param>
    /// <param name="order">Optional order value.</param>
    /// <param name="icon">Optional icon indicator.</param>
    public FunctionSuite(
      Guid id,
      string name,
      string displayName = null,
      string description = null,
      int order = -1,
      string icon = null)
      : base(id, name, displayName, description, order, icon)
    {
    }

    /// <summary>
    ///   Initializes a new suite based on a given signature.
    /// </summary>
    /// <param name="signature">The signature on which to build.</param>
    public FunctionSuite(IIdentifiableSignature signature)
      : base(signature)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    ///   Counts up the number of sets at the root of this suite and all
    ///   nested branches.
    /// </summary>
    /// <param name="sets">A list for counting repeated sets only once.</param>
    /// <param name="signatures">
    ///   Optional signatures to work within (instead of the root level).
    /// </param>
    /// <returns>
    ///   The obtained number of <see cref="FunctionSet"/> objects.
    /// </returns>
    public int CountSets(
      ref List<FunctionSet> sets,
      IEnumerable<IdentifiableSignature> signatures = null)
    {
      // Counts only sets that hold functions and are not obsolete, not every set visited.
      var i = 0;

      if (signatures == null) 
      { 
        // With no signatures given, the walk starts from this suite's direct child sets.
        signatures = GetOrderedChildren<FunctionSet>(); 
      }

      foreach (var ios in signatures)
      {
        // Entries that are not sets are skipped, so mixed signature lists are allowed.
        if (!(ios is FunctionSet fs)) { continue; }

        // Subset first since these will always be at minimal depth
        i += CountSets(ref sets, fs.GetOrderedChildren<FunctionSet>());

        // Every visited set is recorded, even one that adds nothing to the count. The list is
        // never checked for an existing entry, so a set reached twice is both added and counted
        // twice.
        sets.Add(fs);
        // For example, a set with functions holding an empty subset gives 1, and the list gains
        // both sets.
        i += (fs.HasAnyFunctions && !fs.IsObsolete) ? 1 : 0;
      }

      return i;
    }

    #endregion
  }
}
