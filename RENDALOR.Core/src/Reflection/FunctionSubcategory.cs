namespace RENDALOR.Reflection
{
  using System;

  /// <summary>
  ///   A sub-category for a given function category, used to arrange the
  ///   content of function trees into a structured set of folders.
  /// </summary>
  public sealed class FunctionSubcategory : HierarchicalSignatureBase<FunctionSuite>
  {
    #region Custom

    /// <summary>
    ///   “Debug_Compatibility”, under <see cref="FunctionCategory.Debug" />
    /// </summary>
    public const string Debug_Compatibility = "52cd6dd7-6bfb-4c0e-8faa-67dfd7bb5f98";

    /// <summary>
    ///   “Debug_Display”, under <see cref="FunctionCategory.Debug" />
    /// </summary>
    public const string Debug_Display = "7f348d21-720c-4f4d-a06c-2fbd4d5e2996";

    /// <summary>
    ///   “Debug_Interactivity”, under <see cref="FunctionCategory.Debug" />
    /// </summary>
    public const string Debug_Interactivity = "0ec46d8b-439c-4589-bb0c-9d8c20204d82";

    /// <summary>
    ///   “Cell_Presets”, under <see cref="FunctionCategory.Cell" />
    /// </summary>
    public const string Cell_Presets = "2f24a9bc-0658-4989-b7d2-7f1b9a7ac4a2";

    /// <summary>
    ///   “Cell_Components”, under <see cref="FunctionCategory.Cell" />
    /// </summary>
    public const string Cell_Components = "fd2dfc1b-5fc9-467f-9ec2-982ccb6d55a3";

    /// <summary>
    ///   “Cell_Assembly”, under <see cref="FunctionCategory.Cell" />
    /// </summary>
    public const string Cell_Assembly = "5c39c565-6fe6-47fe-9160-3cf2ad405cfc";

    /// <summary>
    ///   “Cell_Utilities”, under <see cref="FunctionCategory.Cell" />
    /// </summary>
    public const string Cell_Utilities = "dbee5c61-49fb-4d21-ba9f-2a79213e79b2";

    /// <summary>
    ///   “Geometry_Frame”, under <see cref="FunctionCategory.Geometry" />
    /// </summary>
    public const string Geometry_Frame = "04bcbe5d-41fd-4df8-a48f-f2fd1d296252";

    /// <summary>
    ///   “Geometry_Wireframe”, under <see cref="FunctionCategory.Geometry" />
    /// </summary>
    public const string Geometry_Wireframe = "ac16814f-14f4-48ab-a703-a7e3fc51c12f";

    /// <summary>
    ///   “Geometry_Mesh”, under <see cref="FunctionCategory.Geometry" />
    /// </summary>
    public const string Geometry_Mesh = "33fcdeb0-95cb-41b4-9235-21e9757ff2db";

    /// <summary>
    ///   “Geometry_Analysis”, under <see cref="FunctionCategory.Geometry" />
    /// </summary>
    public const string Geometry_Analysis = "6640fd21-57aa-4896-b563-a8b25edf87eb";

    /// <summary>
    ///   “Motion_TargetEdition”, under <see cref="FunctionCategory.Motion" />
    /// </summary>
    public const string Motion_TargetEdition = "cea176e0-4c43-45f7-ae14-63ab6f79009a";

    /// <summary>
    ///   “Motion_Settings”, under <see cref="FunctionCategory.Motion" />
    /// </summary>
    public const string Motion_Settings = "04cb0705-a2c6-4940-b7cf-eb28b7490887";

    /// <summary>
    ///   “Motion_MotionSettings”, under <see cref="FunctionCategory.Motion" />
    /// </summary>
    public const string Motion_MotionSettings = "831ee9ca-1ede-430d-8c68-02eba8338fa6";

    /// <summary>
    ///   “Motion_KinematicSettings”, under
    ///   <see cref="FunctionCategory.Motion" />
    /// </summary>
    public const string Motion_KinematicSettings = "3ae71d0f-8745-41c5-b77e-2b7753cce124";

    /// <summary>
    ///   “Motion_KinematicSolving”, under <see cref="FunctionCategory.Motion" />
    /// </summary>
    public const string Motion_KinematicSolving = "7f4c147d-f1fe-46c2-999e-19b9aac7e9d4";

    /// <summary>
    ///   “Programming_Composition”, under
    ///   <see cref="FunctionCategory.Programming" />
    /// </summary>
    public const string Programming_Composition = "329e8bdf-98c1-4080-8a23-75edad856691";

    /// <summary>
    ///   “Programming_CommonActions”, under
    ///   <see cref="FunctionCategory.Programming" />
    /// </summary>
    public const string Programming_CommonActions = "29a37701-d91a-4ca0-94b3-fc6d6c1da35e";

    /// <summary>
    ///   “Programming_SpecialActions”, under
    ///   <see cref="FunctionCategory.Programming" />
    /// </summary>
    public const string Programming_SpecialActions = "b4dd48ea-963c-4724-819a-45380b10ecc3";

    /// <summary>
    ///   “Programming_Import”, under <see cref="FunctionCategory.Programming" />
    /// </summary>
    public const string Programming_Import = "27824f0f-abd1-4b1e-a8f4-d169c7e97250";

    /// <summary>
    ///   “Programming_Analysis”, under
    ///   <see cref="FunctionCategory.Programming" />
    /// </summary>
    public const string Programming_Analysis = "b1fa6d8d-7654-4f34-8f37-91914a80710a";

    /// <summary>
    ///   “Communication_Assembly”, under
    ///   <see cref="FunctionCategory.Communication" />
    /// </summary>
    public const string Communication_Assembly = "a324ac23-33e2-44ea-8bc0-c2a853962fa6";

    /// <summary>
    ///   “Simulation_Planning”, under <see cref="FunctionCategory.Simulation" />
    /// </summary>
    public const string Simulation_Planning = "372c38a3-7119-4b7b-bd8a-67e2d37dd28e";

    /// <summary>
    ///   “Simulation_Execution”, under <see cref="FunctionCategory.Simulation" />
    /// </summary>
    public const string Simulation_Execution = "ee73076e-9855-4c6c-87aa-64cc7d5e2279";

    /// <summary>
    ///   “Simulation_Diagnosis”, under <see cref="FunctionCategory.Simulation" />
    /// </summary>
    public const string Simulation_Diagnosis = "3af6ad0b-c0ce-4d24-8a76-5e073d4ad8bf";

    /// <summary>
    ///   “Simulation_Analysis”, under <see cref="FunctionCategory.Simulation" />
    /// </summary>
    public const string Simulation_Analysis = "ad91f803-cd53-4ee7-bae0-aad3dc535ebb";

    /// <summary>
    ///   “Control”, under <see cref="FunctionCategory.Control" />
    /// </summary>
    public const string Control = "54445536-1826-42ae-949f-9a0056a3bfbc";

    /// <summary>
    ///   “Control_Streaming”, under <see cref="FunctionCategory.Control" />
    /// </summary>
    public const string Control_Streaming = "{724C2977-5DAD-4ADD-868B-975B5E70B619}";

    /// <summary>
    ///   “Control_SubsystemManagement”, under
    ///   <see cref="FunctionCategory.Control" />
    /// </summary>
    public const string Control_SubsystemManagement = "{544D0EE8-C037-4E03-B74F-0F52CC8C9164}";

    /// <summary>
    ///   “Sensing_SensorManagement”, under
    ///   <see cref="FunctionCategory.Sensing" />
    /// </summary>
    public const string Sensing_SensorManagement = "{C487A7EC-3237-406C-9FFF-D201E32C404C}";

    /// <summary>
    ///   “Monitoring_Execution”, under <see cref="FunctionCategory.Monitoring" />
    /// </summary>
    public const string Monitoring_Execution = "906e695c-a038-4f92-9c12-c76afe8aadba";

    /// <summary>
    ///   “Monitoring_Analysis”, under <see cref="FunctionCategory.Monitoring" />
    /// </summary>
    public const string Monitoring_Analysis = "10ddcfed-6115-4db3-bf6c-56021117fc7c";

    /// <summary>
    ///   “Maintenance”, under <see cref="FunctionCategory.Maintenance" />
    /// </summary>
    public const string Maintenance = "765115ab-9ba3-49ed-abd6-7169287642d8";

    /// <summary>
    ///   “Utilities_Geometry”, under <see cref="FunctionCategory.Utilities" />
    /// </summary>
    public const string Utilities_Geometry = "79c0dc9d-80a6-4d7f-90e7-ffebf23a4368";

    /// <summary>
    ///   “Utilities_Feedback”, under <see cref="FunctionCategory.Utilities" />
    /// </summary>
    public const string Utilities_Feedback = "81cbedaa-df84-4566-8acd-cd585625b740";

    /// <summary>
    ///   “Utilities_Presets”, under <see cref="FunctionCategory.Utilities" />
    /// </summary>
    public const string Utilities_Presets = "26032133-3b20-4a55-8619-3c8fc20fb646";

    /// <summary>
    ///   “Utilities_Conversion”, under <see cref="FunctionCategory.Utilities" />
    /// </summary>
    public const string Utilities_Conversion = "58c05099-2857-4b0e-b741-78d2fb680851";

    #endregion

    #region Construction

    /// <summary>
    ///   Initializes a new subcategory with a given identity and settings.
    /// </summary>
    /// <param name="id">The specific identity to use.</param>
    /// <param name="name">The name to assign.</param>
    /// <param name="displayName">Optional alternative display name.</param>
    /// <param name="description">Optional description.</param>
    /// <param name="order">Optional order value.</param>
    /// <param name="icon">Optional icon indicator.</param>
    public FunctionSubcategory(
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
    ///   Initializes a new subcategory based on a given signature.
    /// </summary>
    /// <param name="signature">The signature on which to build.</param>
    public FunctionSubcategory(IIdentifiableSignature signature)
      : base(signature)
    {
    }

    #endregion
  }
}
