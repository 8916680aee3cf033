/*
 * Holds one named preset value with a description. The preset's identity is an Identifier built
 * from the name, and equality compares only those identities, so two presets with equal
 * identifiers match even when their descriptions or values differ. Each setter returns early when
 * the value is unchanged and otherwise raises property-change notifications. Name reads and writes
 * the alias inside the current identifier.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using RENDALOR.Alerts;
using RENDALOR.UI.WPF.Controls.PropertyGrid;
using RENDALOR.UI.ViewModels;


namespace RENDALOR.UI.WPF.ViewModels.Editors {

[DataContract]
public class VM_Preset : VM_Base, IEquatable<VM_Preset>, IEquatable<IIdentifiable>, IEquatable<Identifier>, IIdentifiable {

  #region Construction ∔

  /// <summary>
  /// Rejects a null or empty name before any field is set, so a preset is never built without an
  /// identifier.
  /// </summary>
  public VM_Preset(string name, string description, object value) {
    if (string.IsNullOrEmpty(name)) {
      throw new ArgumentInvalidAlert("Preset creation failed.", nameof(name)); }
    IDENTITY    = new Identifier(name);
    DESCRIPTION = description;
    VALUE       = value; }

  #endregion
  #region METHODS ∔

  public override bool Equals(object obj) => Equals(obj as VM_Preset);

  public bool Equals(Identifier other) => Identity.Equals(other);
  /// <summary>
  /// A null argument sends a null identifier on to the Identifier overload.
  /// </summary>
  public bool Equals(IIdentifiable other) => Equals(other?.Identity);

  public bool Equals(VM_Preset other) {
    if (other is null) return false;
    // Reference equality short-circuits; otherwise only the identities decide.
    return ReferenceEquals(other, this) || this.Identity.Equals(other.Identity); }
  #endregion
  #region PROPERTY : IIdentifiable ∔

  [DataMember(Order = 0)]
  [Browsable(false)]
  public Identifier Identity {
    get => IDENTITY;
    protected set {
      if(IDENTITY == value) return;
      IDENTITY = value;
      // Name is raised as well because it is read from the identifier's alias.
      this.OnPropertyChanged(nameof(Name));
      this.OnPropertyChanged(nameof(Identity)); } }

  public string Name {
    get => Identity.Alias;
    set {
      if (string.Equals(Name, value)) return;
      // Changes the alias on the identifier already held rather than replacing it, so no Identity
      // notification is raised.
      Identity.Alias = value;
      this.OnPropertyChanged(nameof(Name)); } }
  #endregion
  #region FIELDS ∔

  Identifier IDENTITY;

  #endregion
  #region PROPERTY : Description ∔

  [DataMember(Order = 1)]
  public string Description {
    get => DESCRIPTION;
    set {
      if (string.Equals(DESCRIPTION, value)) return;
      DESCRIPTION = value;
      this.OnPropertyChanged(nameof(Description)); } }

  #endregion
  #region PROPERTY : Value ∔

  [Browsable(false)]
  [DataMember(Order = 2)]
  public object Value {
    get => VALUE;
    set {
      // object.Equals handles null on either side.
      if (object.Equals(VALUE, value)) return;
      VALUE = value;
      this.OnPropertyChanged(nameof(Value)); } }


  #endregion
  #region FIELDS ∔

  string DESCRIPTION;
  object VALUE;

  #endregion
  }
}
