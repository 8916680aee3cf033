namespace RENDALOR.Reflection
{
  using System;

  public partial class FunctionSet
  {
    /// <summary>
    ///   Initializes a new set with the given identity and descriptive values, as a part of the
    ///   suite with the given parent identity.
    /// </summary>
    public FunctionSet(
      Guid id,
      string name,
      string displayName = null,
      string description = null,
      int order = -1,
      string icon = null,
      Guid? parentIdentity = null)
      : base(id, name, displayName, description, order, icon)
    {
      ParentIdentity = parentIdentity;
    }
  }
}
