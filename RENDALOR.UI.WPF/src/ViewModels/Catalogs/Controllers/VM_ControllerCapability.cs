/*
 * A WPF view model for one controller capability that shows the capability's alias, description,
 * order and whether it is required. It lists the capability's implementations as sorted view
 * models and tracks whether the capability is enabled and which implementation is selected.
 * Assigning Capability rebuilds Implementations and raises change notifications for every derived
 * property. Assigning CapabilityType looks the capability up through the runtime client's
 * configuration manager and passes it into Capability. The public constructor chooses a default
 * implementation, while the Json constructor restores only the serialized type, flag and
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.UI.ViewModels;
using NuGet.Versioning;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers
{
  public sealed class VM_ControllerCapability : VM_Base, IEquatable<VM_ControllerCapability>, IEquatable<ControllerCapability>
  {
    private ControllerCapability _capability;
    private bool                 _isEnabled;
    private VM_ControllerCapabilityImplementation    _selectedImplementation;
    private ObservableCollection<VM_ControllerCapabilityImplementation> _implementations;
    /// <summary>
    /// Needed when deserializing from Json, which has no access to the Capability or its Implementations
    /// </summary>
    /// <param name="capabilityType"></param>
    /// <param name="isEnabled"></param>
    /// <param name="selectedImplementation"></param>
    [JsonConstructor]
    private VM_ControllerCapability(Type capabilityType, bool isEnabled, VM_ControllerCapabilityImplementation selectedImplementation)
    {
      CapabilityType = capabilityType;
      _isEnabled = isEnabled;
      // CapabilityType's setter runs first and builds Implementations through Capability. The
      // deserialized selection is then matched against that list by Equals, which gives null when
      // nothing matches or no capability was found.
      _selectedImplementation = Implementations?.FirstOrDefault(i => i.Equals(selectedImplementation));
    }

    public VM_ControllerCapability(VM_ControllerConfigurator controllerConfigurator, ControllerCapability capability)
    {
      ControllerConfigurator = controllerConfigurator;
      Capability = capability;

      if (!Capability.IsImplemented)
        return;

      // Default choice: a lone implementation is taken outright. Among several, the single
      // recommended one wins, or with several recommended, the one with the highest MinVersion, so
      // recommended minimums of 1.0 and 2.1 select 2.1. With none recommended, the selection stays
      // null.
      if (Implementations.Count == 1)
        _selectedImplementation = Implementations.First();
      else if (Implementations.Count > 1)
      {
        var recommended = Implementations.Where(i => i.Implementation.Attribute.IsRecommended).ToList();

        if (recommended.Count == 1)
          _selectedImplementation = recommended.First();
        else if (recommended.Count > 1)
        {
          // the highest implementation
          _selectedImplementation = recommended
            .OrderByDescending(i => i.Implementation.Attribute.VersionRange.MinVersion).First();
        }
      }

      // The capability starts enabled exactly when it has at least one implementation.
      _isEnabled = Implementations?.Count > 0;
    }

    /// <summary>
    /// Set only by the public constructor, so it stays null after Json construction.
    /// </summary>
    internal VM_ControllerConfigurator ControllerConfigurator { get; }

    // not serialized (determined at run-time)
    internal ControllerCapability Capability
    {
      get => _capability;
      private set
      {
        // Assigning an equal capability keeps the existing Implementations list and selection.
        if (object.Equals(_capability, value))
          return;

        _capability = value;

        // These notifications fire before the null check, so bindings refresh even when the
        // capability is cleared; in that case Implementations is not reassigned.
        OnPropertyChanged(nameof(CapabilityType));

        OnPropertyChanged(nameof(IsRequired));
        OnPropertyChanged(nameof(HasMultipleImplementations));

        OnPropertyChanged(nameof(Alias));
        OnPropertyChanged(nameof(Description));
        OnPropertyChanged(nameof(Order));

        OnPropertyChanged(nameof(Capability));

        if (_capability == null)
          return;

        List<VM_ControllerCapabilityImplementation> implementations = new List<VM_ControllerCapabilityImplementation>(_capability.Implementations.Count);
        foreach (ControllerCapabilityImplementation impl in _capability.Implementations)
          implementations.Add(new VM_ControllerCapabilityImplementation(impl));

        // Sorted by Alias, not by the capability's own implementation order.
        Implementations = new ObservableCollection<VM_ControllerCapabilityImplementation>(
            implementations.OrderBy(i => i.Alias));
      }
    }


    /// <summary>
    /// This is the value we serialize
    /// </summary>
    [Browsable(false)]
    [DataMember(Order = 0)]
    internal Type CapabilityType
    {
      get => Capability?.Type;
      set
      {
        if (CapabilityType == value)
          return;

        // Whatever the lookup returns through its out parameter becomes the new Capability, which
        // in turn rebuilds Implementations.
        RENDALOR.Runtime.Client.Instance.ControllerConfigurationManager.TryGetCapability(value, out var capability);
        Capability = capability;

        OnPropertyChanged(nameof(CapabilityType));
      }
    }

    /// <summary>
    /// Required when the capability's type is assignable to IProcedureExportingSubsystem.
    /// </summary>
    public bool IsRequired => Capability != null && typeof(IProcedureExportingSubsystem).IsAssignableFrom(Capability.Type);

    [DataMember(Order = 1)]
    public bool IsEnabled
    {
      get => _isEnabled;
      set
      {
        if (_isEnabled == value)
          return;
        _isEnabled = value;
        // HasMultipleImplementations reads IsEnabled, so it is notified along with it.
        OnPropertyChanged(nameof(HasMultipleImplementations));
        OnPropertyChanged(nameof(IsEnabled));
      }
    }

    [DataMember(Order = 2)]
    public VM_ControllerCapabilityImplementation SelectedImplementation
    {
      get => _selectedImplementation;
      set
      {
        if (object.Equals(_selectedImplementation, value))
          return;

        _selectedImplementation = value;
        OnPropertyChanged(nameof(SelectedImplementation));
      }
    }

    public bool HasMultipleImplementations
    {
      get
      {
        // True only for a required, enabled capability with two or more implementations; a
        // capability that is not required always gives false.
        if (IsRequired)
          return IsEnabled && Implementations?.Count > 1;
        else
          return false;
      }
    }


    public ObservableCollection<VM_ControllerCapabilityImplementation> Implementations
    {
      get => _implementations;
      private set
      {
        if (object.Equals(_implementations, value))
          return;

        _implementations = value;
        OnPropertyChanged(nameof(HasMultipleImplementations));
        OnPropertyChanged(nameof(Implementations));
      }
    }


    public string Alias  => Capability?.Attribute?.Alias        ;
    public string Description => Capability?.Attribute?.Description  ;
    /// <summary>
    /// Orders of 0 and above are kept; a missing attribute or an order of -1 or below gives 666.
    /// </summary>
    public int Order                    => (Capability?.Attribute?.Order > -1)? Capability.Attribute.Order : 666;

    public override string ToString()=> Capability.ToString();

    /// <summary>
    /// Equality delegates to the wrapped capabilities, so two view models without a capability
    /// compare equal.
    /// </summary>
    public bool Equals(VM_ControllerCapability other) => Equals(Capability, other?.Capability);
    public bool Equals(ControllerCapability other) => Equals(Capability, other);
  }
}
