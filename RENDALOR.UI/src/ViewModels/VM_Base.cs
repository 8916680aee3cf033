/*
 * Serves as the base for view models: it copies data-member properties from another instance and
 * tracks per-property validation errors for INotifyDataErrorInfo. Merge reflects over properties
 * marked DataMember, in Order sequence, and recurses into nested view models and into generic
 * lists of view models. Errors live in a lazily created dictionary keyed by property name.
 * AddError and RemoveError raise ErrorsChanged. The Validate helpers add or clear one Alert and
 * return whether the object has no errors on any property, not only the validated one.
 */
using RENDALOR.Alerts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace RENDALOR.UI.ViewModels {
  [DataContract]
  public abstract class VM_Base : ChangeNotifyingObjectBase, INotifyDataErrorInfo {
    private Dictionary<string, List<Exception>> _propertyValidationErrors;

    private static readonly Type _dataMemberType = typeof(DataMemberAttribute);
    private static readonly Type _vmType = typeof(VM_Base);
    private static readonly Type _listType = typeof(IList);

    public virtual void Merge(VM_Base instance) {
      if (instance == null) {
        return;
      }

      List<KeyValuePair<PropertyInfo, DataMemberAttribute>> props = new List<KeyValuePair<PropertyInfo, DataMemberAttribute>>();

      // NonPublic is included, so private properties marked DataMember are merged too.
      foreach (PropertyInfo prop in this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)) {
        DataMemberAttribute attr = (DataMemberAttribute)prop.GetCustomAttribute(_dataMemberType, true);

        if (attr != null) {
          props.Add(new KeyValuePair<PropertyInfo, DataMemberAttribute>(prop, attr));
        }
      }

      // Order is -1 when unset, so unordered members sort before ordered ones. List.Sort is
      // unstable, so members with equal Order have no fixed sequence.
      props.Sort((pair1, pair2) => pair1.Value.Order.CompareTo(pair2.Value.Order));

      foreach (KeyValuePair<PropertyInfo, DataMemberAttribute> p in props) {
        object v = p.Key.GetValue(instance);

        // A nested view model is merged in place when one exists; otherwise the incoming
        // reference, which may be null, is assigned. When the incoming child is null, Merge(null)
        // returns at once and the existing child is kept.
        if (_vmType.IsAssignableFrom(p.Key.PropertyType)) {
          VM_Base child = (VM_Base)p.Key.GetValue(this);
          if (child != null) {
            child.Merge((VM_Base)v);
          } else {
            p.Key.SetValue(this, v);
          }
          continue;
        }

        var type = p.Key.PropertyType;

        // Arrays have no generic type arguments, so an array of view models skips this branch and
        // is assigned wholesale at the end.
        if (_listType.IsAssignableFrom(type) && type.GenericTypeArguments.Length > 0) {
          var objType = type.GenericTypeArguments[0];
          if (_vmType.IsAssignableFrom(objType)) {
            var currentList = (IList)p.Key.GetValue(this);
            var incomingList = (IList)v;
            if (currentList == null || incomingList == null) {
              p.Key.SetValue(this, v);
            } else {
              // Only existing items are walked. Incoming items with no match are never added, and
              // current items with no match are kept. For example, current [A, B] and incoming
              // [B2, C], where B equals B2: B merges from B2, A stays, and C is dropped.
              for (var idx = 0; idx < currentList.Count; ++idx) {
                // IndexOf matches by Equals, so matching depends on how the item type defines
                // equality.
                var i = incomingList.IndexOf(currentList[idx]);
                if (i > -1) {
                  var o = currentList[idx] as VM_Base;
                  var n = incomingList[i] as VM_Base;
                  if (o != null && n != null) {
                    o.Merge(n);
                    continue;
                  }
                }
                // A null slot is filled from the incoming list at the same index, when the incoming
                // list has an item at that index.
                if (idx < incomingList.Count && currentList[idx] == null) {
                  currentList[idx] = incomingList[idx];
                }
              }
            }
            continue;
          }
        }
        // All other members are overwritten with the incoming value, null included.
        p.Key.SetValue(this, v);
      }
    }

    protected virtual Dictionary<string, List<Exception>> Errors => _propertyValidationErrors ?? (_propertyValidationErrors = new Dictionary<string, List<Exception>>());

    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    [Browsable(false)]
    public virtual bool HasErrors => Errors.Count > 0;

    /// <summary>
    /// A blank name returns the per-property lists themselves, not a flattened sequence. An unknown
    /// name returns null.
    /// </summary>
    public virtual IEnumerable GetErrors(string propertyName) {
      if (string.IsNullOrWhiteSpace(propertyName)) {
        return this.Errors.Values;
      }

      this.Errors.TryGetValue(propertyName, out List<Exception> value);
      return value;
    }

    /// <summary>
    /// Error-severity alerts go to the front, so the first entry is the most severe. An error
    /// already present, by Equals, is ignored and no event is raised.
    /// </summary>
    protected virtual void AddError(string propertyName, Exception error) {
      if (!this.Errors.TryGetValue(propertyName, out List<Exception> propertyErrors)) {
        propertyErrors = new List<Exception>();
        this.Errors.Add(propertyName, propertyErrors);
      }

      if (!propertyErrors.Contains(error)) {
        Alert alert = error as Alert;
        if ((alert != null) && (alert.Severity == AlertLevel.Error)) {
          propertyErrors.Insert(0, error);
        }
        else {
          propertyErrors.Add(error);
        }
        RaiseErrorsChanged(propertyName);
      }
    }

    /// <summary>
    /// A null error clears every error for the property. The event fires whenever the key existed,
    /// even if the given error was not in its list.
    /// </summary>
    protected void RemoveError(string propertyName, Exception error = null) {
      if (this.Errors.TryGetValue(propertyName, out List<Exception> value)) {
        if (error != null) {
          value.Remove(error);
        }
        if (value.Count < 1 || error == null) {
          this.Errors.Remove(propertyName);
        }
        this.RaiseErrorsChanged(propertyName);
      }
    }

    public void RaiseErrorsChanged(string propertyName) {
      this.ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
    }


    protected virtual bool ValidateNotEmptyString(string propertyName, string propertyValue) {
      if (string.IsNullOrEmpty(propertyValue)) {
        AddError(propertyName, new Alert(RENDALOR.Resources.AlertTopics.Argument, AlertLevel.Error, "The specified value is invalid.", "The string must be at least one character long.", null, null));
      } else {
        RemoveError(propertyName);
      }
      return !HasErrors;
    }
    
    /// <summary>
    /// When charset is given, forbiddenCharset is ignored.
    /// </summary>
    protected virtual bool ValidateString(string propertyName, string propertyValue, bool allowNullOrEmpty = false, string charset = null, string forbiddenCharset = null) {
      if (!allowNullOrEmpty) {
        if (!ValidateNotEmptyString(propertyName, propertyValue)) {
          return false;
        }
      }

      if (!string.IsNullOrEmpty(charset)) {
        return ValidateCharset(propertyName, propertyValue, charset, true);
      }

      if (!string.IsNullOrEmpty(forbiddenCharset)) {
        return ValidateCharset(propertyName, propertyValue, forbiddenCharset, false);
      }

      return !this.HasErrors;
    }

    /// <summary>
    /// A null or empty value passes. With shouldInclude, every character must be in charset;
    /// otherwise none may be. For example, "a/b" checked against the path set fails on '/'.
    /// </summary>
    private bool ValidateCharset(string propertyName, string propertyValue, string charset, bool shouldInclude) {
      if (string.IsNullOrEmpty(propertyValue)) {
        RemoveError(propertyName);
      } else {
        if (shouldInclude ? propertyValue.All(c => charset.Contains(c)) : !propertyValue.Any(c => charset.Contains(c))) {
          RemoveError(propertyName);
        } else {
          AddError(propertyName, new Alert(RENDALOR.Resources.AlertTopics.Argument, AlertLevel.Error, "The specified value is invalid.", "The string contains invalid characters.", null, null));
        }
      }
      return !this.HasErrors;
    }

    protected virtual bool ValidatePathCharacters(string propertyName, string propertyValue) {
      return ValidateString(propertyName, propertyValue, false, null, "<>:\"\\/|?*");
    }
  }
}
