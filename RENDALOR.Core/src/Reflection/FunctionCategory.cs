namespace RENDALOR.Reflection
{
  using System;

  /// <summary>
  ///   The category to which a function belongs, used to arrange the content of
  ///   function trees into a structured set of folders.
  /// </summary>
  public sealed class FunctionCategory : HierarchicalSignatureBase<FunctionSubcategory>
  {
    #region Custom

    /// <summary>
    ///   “Debug”
    /// </summary>
    public const string Debug = "a780ff59-2d70-476f-a6e3-352b039ee391";

    /// <summary>
    ///   “Cell”
    /// </summary>
    public const string Cell = "21f4935c-521f-4deb-8f6b-f9580e897a03";

    /// <summary>
    ///   “Geometry”
    /// </summary>
    public const string Geometry = "c41f017c-2311-4749-b4e9-3b2d01acf9a2";

    /// <summary>
    ///   “Motion”
    /// </summary>
    public const string Motion = "2c1ace9f-a7b3-4e68-8345-72af3bb9df29";

    /// <summary>
    ///   “Programming”
    /// </summary>
    public const string Programming = "a1d340cf-f935-4134-b483-54de01828f3a";

    /// <summary>
    ///   “Communication”
    /// </summary>
    public const string Communication = "6d59b084-7112-49b2-80c5-b3f5ca126fcc";

    /// <summary>
    ///   “Simulation”
    /// </summary>
    public const string Simulation = "8ed6cce6-5d86-4802-9bb4-88066e850535";

    /// <summary>
    ///   “Control”
    /// </summary>
    public const string Control = "9c7ddd29-e86d-477d-a447-f1ddfe491a67";

    /// <summary>
    ///   “Sensing”
    /// </summary>
    public const string Sensing = "2e6f0a29-4f59-4be3-b5af-90763ad64f0a";

    /// <summary>
    ///   “Monitoring”
    /// </summary>
    public const string Monitoring = "f9b928a4-a70e-4df0-9958-05e8a9d626b4";

    /// <summary>
    ///   “Maintenance”
    /// </summary>
    public const string Maintenance = "f5ad50d8-f6f7-4848-b86b-11cd198a7746";

    /// <summary>
    ///   “Utilities”
    /// </summary>
    public const string Utilities = "cbf6e3ca-9b89-4b65-ba82-ec5a56893ece";

    #endregion

    #region Construction

    /// <summary>
    ///   Initializes a new category with a given identity and settings.
    /// </summary>
    /// <param name="id">The specific identity to use.</param>
    /// <param name="name">The name to assign.</param>
    /// <param name="displayName">Optional alternative display name.</param>
    /// <param name="description">Optional description.</param>
    /// <param name="order">Optional order value.</param>
    /// <param name="icon">Optional icon indicator.</param>
    public FunctionCategory(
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
    ///   Initializes a new category based on a given signature.
    /// </summary>
    /// <param name="signature">The signature on which to build.</param>
    public FunctionCategory(IIdentifiableSignature signature)
      : base(signature)
    {
    }

    #endregion
  }
}
