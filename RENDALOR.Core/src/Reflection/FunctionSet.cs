namespace RENDALOR.Reflection
{
  using System;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  ///   A collection of closely-related functions.
  /// </summary>
  public partial class FunctionSet : HierarchicalSignatureBase<IdentifiableSignature>
  {
    #region Construction

    /// <summary>
    ///   The alternate identifier and name for the default set.
    /// </summary>
    public const string DefaultSetName = "Default";

    /// <summary>
    ///   Initializes a new instance of the <see cref="FunctionSet"/> class to
    ///   represent a user-defined set with a specific unique identity.
    /// </summary>
    /// <param name="id">The specific identity to use.</param>
    public FunctionSet(Guid id)
      : this(id, DefaultSetName, null, null, 0, null, null)
    {
      // Only this constructor sets the flag, so sets built from a signature are never marked
      // default. The chained constructor is not shown.
      IsDefault = true;
    }

    /// <summary>
    ///   Initializes a new set based on a given signature.
    /// </summary>
    /// <param name="signature">The signature on which to build.</param>
    public FunctionSet(IIdentifiableSignature signature)
      : base(signature)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    ///   A value indicating whether this set is the default set.
    /// </summary>
    public bool IsDefault { get; }

    /// <summary>
    ///   The unique identity of the suite that the set is a part of.
    /// </summary>
    public Guid? ParentIdentity { get; internal set; }

    /// <summary>
    ///   A value indicating whether there are any child functions in this set
    ///   at all.
    /// </summary>
    public bool HasAnyFunctions
    {
      get
      {
        // Read once into a local so the null check and the search use the same reference.
        var set = Children;
        // Counts only direct Function children; a set that holds only nested sets reports false
        // here.
        return set != null && set.Values.OfType<Function>().Any();
      }
    }

    #endregion

    #region Methods

    /// <summary>
    ///   Tries to obtain the <see cref="Function"/> whose identity matches the
    ///   one provided.
    /// </summary>
    /// <param name="setsOrFunctions">
    ///   Sets and / or functions to evaluate.
    /// </param>
    /// <param name="set">
    ///   Returns the set containing the given function, or <b>null</b> if it
    ///   isn't found or isn't held within a set.
    /// </param>
    /// <param name="identity">
    ///   Optional identity by which to filter the results, or null to simply
    ///   just return the first function retrieved.
    /// </param>
    /// <param name="includeObsolete">
    ///   Whether to include obsolete functions in the search.
    /// </param>
    /// <returns>
    ///   The obtained function, or <b>null</b> if it isn't found.
    /// </returns>
    public static Function GetFirstFunction(
      IEnumerable<IdentifiableSignature> setsOrFunctions,
      out FunctionSet set,
      Guid? identity = null,
      bool includeObsolete = false)
    {
      // With no identity, the first function that passes the obsolete check is returned.
      var filter = identity != null;

      foreach (var sof in setsOrFunctions)
      {
        // There are two tiers to this, since some references to functions
        // will lead to functions, while others will lead to sets
        if (sof is FunctionSet fs)
        {
          // Recursion searches nested sets in their defined order, so a function deep in an
          // earlier set wins over a later sibling.
          var firstInSet = GetFirstFunction(
            fs.OrderedChildren,
            out set,
            identity,
            includeObsolete);

          if (firstInSet != null)
          {
            // The innermost set that holds the function is kept; only when the match came straight
            // from fs's own children is fs itself reported.
            if (set == null) { set = fs; }
            return firstInSet;
          }
        }
        else if (
          sof is Function f &&
          (!filter || f.Id.Equals(identity.Value)) &&
          (includeObsolete || !f.IsObsolete)
          )
        {
          // A function found at this level is not inside a set that this call knows about, so the
          // recursive caller fills in the set instead.
          set = null;
          return f;
        }
      }

      // If we got here, we couldn't find it
      set = null;
      // Also reached for an empty sequence; set is always assigned before return, as an out
      // parameter requires.
      return null;
    }

    #endregion
  }
}
