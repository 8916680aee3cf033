/*
 * Models one named catalog property for a WPF view model, holding an optional enabled flag, a
 * default and a current value. Changes to the flag or the value raise ValueChanged, which lets
 * listeners react, while Default raises only PropertyChanged. Equality and hashing go by alias
 * alone, ignoring case, so a property also equals its alias string. The generic subclass adds
 * typed accessors over the same stored objects and routes untyped options to a typed overload.
 */
using System;

using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
  public abstract class VM_CatalogItemPropertyBase : VM_Base, IEquatable<VM_CatalogItemPropertyBase>, IEquatable<string>
  {
    private bool? _enabled;
    private object _default;
    private object _value;
    /// <summary>
    /// Stays -1 until set internally; ToString prints it as the bracketed prefix.
    /// </summary>
    private int _index = -1;


    public VM_CatalogItemPropertyBase(string alias)
    {
      if (string.IsNullOrEmpty(alias))
        throw new ArgumentNullException(nameof(alias));

      Alias = alias;
    }


    public bool? Enabled
    {
      get => _enabled;
      set
      {
        if (Nullable.Equals(_enabled, value))
          return;

        _enabled = value;
        OnPropertyChanged();
        OnValueChanged();
      }
    }

    public string Alias { get; }

    public object Default
    {
      get => _default;
      set
      {
        if (object.Equals(_default, value))
          return;

        _default = value;
        OnPropertyChanged();
      }
    }

    public object Value
    {
      get => _value;
      set
      {
        if (object.Equals(_value, value))
          return;

        _value = value;
        OnPropertyChanged();
        OnValueChanged();
      }
    }

    public int Index
    {
      get => _index;
      internal set
      {
        if (_index == value)
          return;

        _index = value;
        OnPropertyChanged();
      }
    }


    public override string ToString()
    {
      return string.Format("[{0}] {1}", Index, Alias);
    }

    protected virtual void OnValueChanged()
    {
      ValueChanged?.Invoke(this, null);
    }


    public event EventHandler ValueChanged;


    public abstract void AddOption(object value);

    public abstract void Merge(VM_CatalogItemPropertyBase other);

    public virtual void Clear()
    {
      Default = null;
      Value = null;
    }

    public virtual bool IsItemEligible(VM_ExtendedCatalogItem item)
    {
      // An item that is not extended, or whose extension properties lack this alias, is never
      // eligible.
      if (item.Properties.IsExtended)
      {
        if (item.Properties.ExtensionProperties.TryGetValue(Alias, out object o))
          return IsValueEligible(o);
      }

      return false;
    }

    protected virtual bool IsValueEligible(object value)
    {
      // Uses boxed equality, so a Value of int 5 matches a stored int 5 but not a long 5.
      return object.Equals(Value, value);
    }
    

    /// <summary>
    /// Uses the same case-insensitive comparer as Equals, so "Size" and "SIZE" hash and compare
    /// alike.
    /// </summary>
    public override int GetHashCode()
      => StringComparer.InvariantCultureIgnoreCase.GetHashCode(Alias);

    /// <summary>
    /// Any object that is not a property is tried as a string; a non-string becomes null, which
    /// never equals the alias.
    /// </summary>
    public override bool Equals(object other)
      => other is VM_CatalogItemPropertyBase cip
      ? Equals(cip)
      : Equals(other as string);

    public bool Equals(VM_CatalogItemPropertyBase other)
      => Equals(other?.Alias);

    public bool Equals(string other)
      => Alias.Equals(other, StringComparison.InvariantCultureIgnoreCase);
  }


  public abstract class VM_CatalogItemPropertyBase<T> : VM_CatalogItemPropertyBase
  {
    public VM_CatalogItemPropertyBase(string alias) : base(alias) { }


    public new T Default
    {
      get => (T)base.Default;
      set
      {
        // Writes go to the base property, so its change check, PropertyChanged and ValueChanged
        // still apply.
        if (object.Equals(Default, value))
          return;

        base.Default = value;
        OnPropertyChanged();
      }
    }

    public new T Value
    {
      get => (T)base.Value;
      set
      {
        if (object.Equals(Value, value))
          return;

        base.Value = value;
        OnPropertyChanged();
      }
    }


    public override void AddOption(object value)
    {
      // Options that are not of type T are silently ignored.
      if (value is T t)
      {
        AddOption(t);
      }
    }
    public abstract void AddOption(T value);
  }
}
