/*
 * A Grasshopper parameter for one measurement type that has a unit chosen per instance. Its data
 * is measurement wrappers, and each wrapper is stamped with a prototype of the selected unit as
 * its UnitHelper. Choosing a unit (from the Unit menu or when a file is read) rebuilds the
 * prototype, strips the old unit suffix from the nickname, restamps both persistent and collected
 * data through ApplyScale, and redraws or expires the owning object. For input parameters, the
 * nickname setter and UpdateImpliedName keep a default name and always show the current suffix in
 * parentheses. Read and Write add the unit name, the lock flag and the implied-name flag to the
 * base data.
 */
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.Units;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using GH_IO.Serialization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;

public abstract class MeasurementParameter<TWrapper, TMeasurement, TUnit> : GH_PersistentParam<TWrapper>, IMeasurementParameter
    where TWrapper : MeasurementWrapper<TMeasurement, TUnit>, new()
    where TMeasurement : Measurement<TUnit, TMeasurement>, new()
    where TUnit : struct, IUnitizedValue
{
    #region Fields

    /// <summary>
    /// Created once for each closed generic type. It supplies the type name, description and base
    /// unit, and is duplicated by Convert and ConvertBack as a blank wrapper.
    /// </summary>
    private static readonly TWrapper WrapperPrototype = new();
    /// <summary>
    /// Static, so all instances of the same closed generic type share it. It is filled by the first
    /// constructor call because of the ??= assignment.
    /// </summary>
    private static Type[] _units;
    internal Type _selectedUnit;
    private string _typeName;
    /// <summary>
    /// Built by the SelectedUnit setter as an instance of the selected unit holding 1.0. It
    /// supplies the nickname suffix and is assigned as UnitHelper to the wrappers.
    /// </summary>
    private IUnitizedValue _unitProto;

    /// <summary>
    /// Remembers the cleaned nickname that an input parameter returns to. Null means no default has
    /// been remembered yet.
    /// </summary>
    private string _defaultNickName;
    internal Bitmap _icon;
    /// <summary>
    /// Guards UpdateImpliedName from reentry, because that method assigns NickName and the setter
    /// calls UpdateImpliedName again.
    /// </summary>
    private bool _isUpdatingImpliedName;

    #endregion

    #region Properties

    public bool IsNickNameImplied { get; set; } = true;

    #endregion

    #region Constructors

    protected MeasurementParameter(Guid id, Bitmap icon = null)
        : base(new GH_InstanceDescription(
            WrapperPrototype.TypeName.ApplyStringConvention(StringConvention.Pascal),
            WrapperPrototype.TypeName.ApplyStringConvention(StringConvention.Start),
            WrapperPrototype.TypeDescription,
            Toolbar.ToolbarName_Parameters,
            ToolbarManager.GetOrderedSubcategoryName(Toolbar.CategoryName_Units)))
    {
        // Assigning SelectedUnit here runs the whole setter. Because _unitProto is still null, the
        // nickname is re-applied from base.NickName with no suffix to strip.
        _units ??= RENDALOR.Units.Helpers.GetMeasurementUnits(typeof(TMeasurement));
        DefaultUnit = WrapperPrototype.Value.BaseUnit;
        ComponentGuid = id;
        _icon = icon;

        SelectedUnit = DefaultUnit;
        GrasshopperClient.Parameters.RegisterMeasurementParameter(this);

        // Removing the handler before adding it keeps it attached at most once.
        ObjectChanged -= OnParameterChanged;
        ObjectChanged += OnParameterChanged;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Computed on first read and cached in _typeName.
    /// </summary>
    public override string TypeName => _typeName ?? (_typeName = base.TypeName.ApplyStringConvention(StringConvention.Pascal));

    protected internal virtual Type DefaultUnit { get; }

    public Type SelectedUnit
    {
        get
        {
            return _selectedUnit;
        }
        set
        {
            // The nickname and the old prototype are captured before the unit is replaced. This
            // lets the old suffix be stripped: for example, "Length (m)" with old suffix "m"
            // becomes "Length" before the setter appends the new suffix.
            var nickName = NickName;
            var old = _unitProto;
            _selectedUnit = value;
            // The unit type must have a constructor that takes a single double.
            _unitProto = (IUnitizedValue)Activator.CreateInstance(_selectedUnit, [1.0]);
            NickName = old is { } ? CleanNickName(nickName, old.Suffix) : base.NickName;

            // Restamps the data with the new prototype so that the values reflect the selected
            // unit.
            ApplyScale(true);

            if (OnPingDocument() is null) return;
            // Locates the top-level object that owns this parameter. A GHC_Base component is
            // redrawn; otherwise this parameter is expired, and the found object is expired
            // (without a document editor) or has its preview expired (with one).
            var guid = Attributes.GetTopLevel.DocObject.InstanceGuid;
            var obj = OnPingDocument().FindObject(guid, true);
            if (obj is GHC_Base comp) comp.Redraw(true, true, true);
            else
            {
                ExpireSolution(true);
                var doc = Instances.DocumentEditor;
                if (doc is null)
                {
                    obj.ExpireSolution(false);
                }
                else
                {
                    obj.ExpirePreview(false);
                }
            }
        }
    }

    public string CleanNickName(string nickName = null, string suffix = null)
    {
        // Removes the exact text "(suffix)" and any trailing spaces, using the current unit's
        // suffix when none is given. For example, "Width (mm)" with suffix "mm" becomes "Width".
        return (nickName ?? NickName).Replace("(" + (suffix ?? _unitProto.Suffix) + ")", "").TrimEnd(' ');
    }

    public override string NickName
    {
        get
        {
            return base.NickName;
        }
        set
        {
            // An empty value returns the nickname to the remembered default, or to the wrapper
            // type name, marks the name as implied and forgets the default.
            if (string.IsNullOrEmpty(value))
            {
                base.NickName = string.IsNullOrEmpty(_defaultNickName) ? WrapperPrototype.TypeName : _defaultNickName;
                IsNickNameImplied = true;
                _defaultNickName = null;
            }
            else
            {
                _ = IsNickNameImplied;
                string conventionalName, cleanedName;
                // A non-input parameter takes the name as given and refreshes the layout of driving
                // sliders and the implied names of connected inputs.
                if (Kind != GH_ParamKind.input)
                {
                    base.NickName = value;
                    foreach (var slider in Sources.OfType<GH_NumberSlider>().Where(p => p.Kind == GH_ParamKind.input))
                        slider.Attributes?.ExpireLayout();

                    foreach (var param in Recipients.OfType<IParameter>().Where(p => p.Kind == GH_ParamKind.input && p.IsNickNameImplied))
                    {
                        param.UpdateImpliedName();
                        param.Attributes?.ExpireLayout();
                    }

                    return;
                }

                // cleanedName is the value without its suffix. conventionalName also applies the
                // Concatenation convention unless full names are shown on the canvas.
                cleanedName = CleanNickName(value, null).TrimEnd(' ');
                conventionalName = CleanNickName(CentralSettings.CanvasFullNames ? value : value.ApplyStringConvention(StringConvention.Concatenation), null);

                IsNickNameImplied = true;
                // For inputs this may reassign NickName through a reentrant call to this setter.
                // The code below then decides the final name.
                UpdateImpliedName();

                // When a default exists that differs (ignoring case) from the new conventional
                // name, that name becomes the Pascal-cased Name and the nickname reverts to the
                // default. Otherwise the new cleaned name becomes the default.
                if (!string.IsNullOrEmpty(_defaultNickName))
                {
                    var cleanedDefault = CleanNickName(_defaultNickName, null);
                    if (!string.Equals(conventionalName, cleanedDefault, StringComparison.OrdinalIgnoreCase))
                    {
                        this.Name = conventionalName.ApplyStringConvention(StringConvention.Pascal);
                        base.NickName = cleanedDefault;
                    }
                    else
                    {
                        _defaultNickName = cleanedName;
                        base.NickName = value;
                    }
                }
                else
                {
                    _defaultNickName = cleanedName;
                    base.NickName = cleanedName;
                }

                // Kind is always input here, because other kinds returned earlier. So every input
                // ends with the cleaned name and the current suffix: "Length" with suffix "m"
                // becomes "Length (m)".
                if (Kind == GH_ParamKind.input)
                    base.NickName = $"{cleanedName} ({_unitProto.Suffix})";
            }
        }
    }

    public bool CanDraw => false;

    public override GH_Exposure Exposure
    {
        get
        {
            if (!ToolbarManager.ShowParameters)
                return GH_Exposure.hidden;

            // The first matching substring in the lower-cased type name chooses the toolbar tier.
            // For example, "torque" gives quarternary. A name containing both "length" and "time"
            // gives primary, because the checks run in this order.
            var name = WrapperPrototype.TypeName.ToLowerInvariant();
            if (name.Contains("angle") | name.Contains("length"))
                return GH_Exposure.primary;
            if (name.Contains("speed"))
                return GH_Exposure.secondary;
            if (name.Contains("acceleration"))
                return GH_Exposure.tertiary;
            if (name.Contains("mass") | name.Contains("force") | name.Contains("pressure") | name.Contains("torque"))
                return GH_Exposure.quarternary;
            if (name.Contains("electric"))
                return GH_Exposure.quinary;
            if (name.Contains("time") | name.Contains("frequency"))
                return GH_Exposure.senary;
            return GH_Exposure.obscure;
        }
    }

    /// <summary>
    /// Set from the id passed to the constructor.
    /// </summary>
    public override Guid ComponentGuid { get; }

    public Bitmap BitmapIcon => Icon;

    protected override Bitmap Icon => _icon;

    /// <summary>
    /// When true, AppendAdditionalMenuItems adds no Unit submenu, so the unit cannot be changed
    /// from the menu.
    /// </summary>
    public bool IsUnitSelectionLocked { get; set; }

    public Type WrappedType => typeof(TMeasurement);

    #endregion

    #region Methods

    public override void AddedToDocument(GH_Document document)
    {
        // Re-assigning the nickname sends it through the overridden setter, so an input picks up
        // its default name and unit suffix once it is placed in a document.
        NickName = base.NickName;
    }

    private void OnParameterChanged(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e)
    {
        // Nickname change events raised while Read or ReadFull runs are ignored, so that loaded
        // names are not replaced by implied ones.
        if (!_isDeserializing)
        {
            if (IsNickNameImplied && e.Type == GH_ObjectEventType.NickName)
                UpdateImpliedName();
        }
    }

    protected override void OnVolatileDataCollected()
    {
        base.OnVolatileDataCollected();

        if (IsNickNameImplied)
            UpdateImpliedName();
    }

    public void UpdateImpliedName()
    {
        // Only input parameters derive their name from elsewhere.
        if (Kind != GH_ParamKind.input)
            return;

        try
        {
            if (_isUpdatingImpliedName)
                return;

            if (!IsNickNameImplied)
                return;

            // If ParameterHelpers finds no implied name, the current names are kept.
            if (!ParameterHelpers.TryGetImpliedName(this, out var impliedName, out var impliedNickName))
                return;

            _isUpdatingImpliedName = true;
            // Clearing the default makes the NickName setter take its no-default branch and store
            // the implied nickname as the new default.
            _defaultNickName = null;

            Name = impliedName;
            NickName = impliedNickName;
        }
        finally
        {
            _isUpdatingImpliedName = false;
        }
    }

    public void SetDefaultValue(object value)
    {
        // Replaces all persistent data with the single given value. The value is then restamped
        // with the current unit, and the implied name is refreshed.
        Script_ClearPersistentData();
        SetPersistentData(value);

        ApplyScale(true);

        UpdateImpliedName();
    }

    public bool TryGetUniqueValue(out object value)
    {
        return ParameterHelpers.TryGetUniqueValue(this, PersistentData, out value);
    }

    #region Data Collection

    protected override void CollectVolatileData_FromSources()
    {
        base.CollectVolatileData_FromSources();

        // Each collected item is replaced by the result of its Duplicate, and null entries stay
        // null, before ApplyScale edits the wrappers.
        foreach (var path in VolatileData.Paths)
        {
            var goos = VolatileData.get_Branch(path);
            for (var i = 0; i < goos.Count; i++)
            {
                var wrapper = (MeasurementWrapper<TMeasurement, TUnit>)goos[i];
                goos[i] = wrapper?.Duplicate();
            }
        }

        ApplyScale(true);

        UpdateImpliedName();
    }


    /// <summary>
    /// Persistent wrappers are marked explicit and given the current unit. Volatile data is handled
    /// according to Kind: inputs and outputs restamp only values from other kinds of source,
    /// floating parameters mark every value explicit, and other kinds leave volatile data alone.
    /// </summary>
    public void ApplyScale(bool scaleValue)
    {
        if (PersistentDataCount > 0)
        {
            foreach (var wrapper in PersistentData.AllData(false).Cast<IMeasurementWrapper>().ToList())
            {
                if (wrapper is { })
                {
                    wrapper.IsUnitizedValueExplicit = true;
                    wrapper.UnitHelper = _unitProto;
                }
            }
        }

        if (VolatileDataCount == 0)
            return;

        var kind = Kind;
        if (kind is not (GH_ParamKind.input or GH_ParamKind.output or GH_ParamKind.floating))
            return;

        if (kind != GH_ParamKind.floating)
        {
            var wrappers = VolatileData.AllData(false).Cast<IMeasurementWrapper>().ToList();

            var i = 0;
            foreach (var source in Sources)
            {
                // Values from cluster input hooks, from parameters of this same measurement type
                // and from generic object parameters are kept as they are. Their count is still
                // added to i so that later sources line up.
                if (source is GH_ClusterInputHook)
                {
                    i += source.VolatileDataCount;
                    continue;
                }

                if (source is MeasurementParameter<TWrapper, TMeasurement, TUnit>)
                {
                    i += source.VolatileDataCount;
                    continue;
                }

                if (source is Param_GenericObject)
                {
                    i += source.VolatileDataCount;
                    continue;
                }

                for (var j = 0; j < source.VolatileDataCount; j++)
                {
                    // The index i advances over the values of every source, skipped or not, so it
                    // assumes the flattened volatile list lists those values in source order.
                    var wrapper = wrappers[i];
                    // A null entry is passed over, and i still advances to the following value.
                    if (wrapper is null)
                    {
                        i++;
                        continue;
                    }

                    var measurementWrapper = (MeasurementWrapper<TMeasurement, TUnit>)wrapper;
                    // A wrapper counts as already typed if it had a unit helper. Its value is read
                    // in system units before the helper is replaced.
                    bool wasExplicitlyTyped = wrapper.UnitHelper is not null;
                    var systemValue = ((TMeasurement)measurementWrapper.Wrapped).Value.InSystemUnits();
                    measurementWrapper.UnitHelper = _unitProto;
                    measurementWrapper.IsUnitizedValueExplicit = false;

                    if (wasExplicitlyTyped)
                    {
                        // Writes the earlier system-unit value back through FromDouble while the
                        // wrapper is non-explicit. The wrapper is marked explicit again only when
                        // scaleValue is false.
                        measurementWrapper.FromDouble(systemValue);
                        if (!scaleValue)
                            wrapper.IsUnitizedValueExplicit = true;
                        wrapper.UnitHelper = _unitProto;
                    }

                    i++;
                }
            }
        }
        else
        {
            // A floating parameter has no source offsets to track, so every non-null value is
            // marked explicit and given the current unit.
            var wrappers = VolatileData.AllData(false).Cast<IMeasurementWrapper>().ToList();
            for (var i = 0; i < wrappers.Count; i++)
            {
                var wrapper = wrappers[i];
                if (wrapper is null)
                    continue;

                wrapper.IsUnitizedValueExplicit = true;
                wrapper.UnitHelper = _unitProto;
            }
        }
    }

    public IMeasurement Convert(double value, bool scale)
    {
        // Starts from a fresh duplicate of the prototype. scale = true makes the value
        // non-explicit before FromDouble reads it, and the unit helper is attached afterwards.
        var wrapper = (MeasurementWrapper<TMeasurement, TUnit>)WrapperPrototype.Duplicate();
        wrapper.IsUnitizedValueExplicit = !scale;
        wrapper.FromDouble(value);
        wrapper.UnitHelper = _unitProto;
        return wrapper.Value;
    }

    public double ConvertBack(double value)
    {
        var wrapper = (MeasurementWrapper<TMeasurement, TUnit>)WrapperPrototype.Duplicate();
        wrapper.IsUnitizedValueExplicit = true;
        wrapper.FromDouble(value);
        wrapper.UnitHelper = _unitProto;
        // The result comes from the current unit prototype converting the original value from
        // system units. The wrapper filled above does not change the number returned.
        return wrapper.UnitHelper.ConvertFromSystemUnitFromInstance(value);
    }

    /// <summary>
    /// Cancelling both prompts means no value can be set by picking.
    /// </summary>
    protected override GH_GetterResult Prompt_Singular(ref TWrapper value) => GH_GetterResult.cancel;

    protected override GH_GetterResult Prompt_Plural(ref List<TWrapper> values) => GH_GetterResult.cancel;


    /// <summary>
    /// Appends the menu items of the parameter to a given menu.
    /// </summary>
    public override bool AppendMenuItems(ToolStripDropDown menu)
    {
        // Name, enable and runtime message items appear only when the parameter stands alone on
        // the canvas rather than inside a component.
        if (Attributes.IsTopLevel)
        {
            Menu_AppendObjectName(menu);
            Menu_AppendEnableItem(menu);
            Menu_AppendSeparator(menu);
            Menu_AppendRuntimeMessages(menu);
        }

        Menu_AppendSeparator(menu);
        Menu_AppendPreviewItem(menu);
        Menu_AppendWireDisplay(menu);

        // The disconnect item is offered only when wires exist.
        if (Sources != null && Sources.Count > 0)
        {
            Menu_AppendDisconnectWires(menu);
            Menu_AppendSeparator(menu);
        }

        Menu_AppendPrincipalParameter(menu);
        Menu_AppendReverseParameter(menu);
        Menu_AppendFlattenParameter(menu);
        Menu_AppendGraftParameter(menu);
        Menu_AppendSimplifyParameter(menu);
        AppendAdditionalMenuItems(menu);

        Menu_AppendSeparator(menu);
        Menu_AppendExtractParameter(menu);
        Menu_AppendSeparator(menu);

        Menu_AppendObjectHelp(menu);
        return true;
    }

    public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
    {
        if (IsUnitSelectionLocked)
            return;
        // Unit Selection
        Menu_AppendSeparator(menu);
        var subMenu = new ToolStripMenuItem("Unit")
        {
            Enabled = true,
            Checked = false,
            Name = "Unit",
            ToolTipText = "Specifies the unit from which this input will be converted.",
        };
        _ = menu.Items.Add(subMenu);

        var units = _units;
        
        for (int i = 0; i < units.Length; i++)
        {
            // The unit and parameter are captured for each iteration, so each menu item's handler
            // selects its own unit.
            var state = new { unit = units[i], parameter = this };
            // A unit instance is built only to read its suffix for the label, name and tooltip.
            var unitPrototype = (IUnitizedValue)New.Instance(state.unit);
            var subItem = new ToolStripMenuItem(unitPrototype.Suffix ?? "", null, (sender, args) => state.parameter.SelectUnit(state.unit))
            {
                Enabled = true,
            };
            // The unit that is currently selected is shown checked.
            subItem.Checked = _selectedUnit == state.unit;
            subItem.Name = unitPrototype.Suffix ?? "";
            subItem.ToolTipText = $"{Name.ApplyStringConvention(StringConvention.Pascal).ToSentenceCase().TrimEnd('.')} expressed in {unitPrototype.Suffix}.";
            subMenu.DropDownItems.Add(subItem);
        }
    }

    protected override void Menu_AppendExtractParameter(ToolStripDropDown menu)
    {
        // Extraction is enabled only while the parameter has no sources.
        Menu_AppendItem(menu, "Extract parameter", OnExtractParameterClicked, SourceCount == 0);
    }

    private void OnExtractParameterClicked(object sender, EventArgs args)
    {
        ParameterHelpers.Extract(this);
    }

    #endregion

    private void SelectUnit(Type unit)
    {
        // Goes through the SelectedUnit setter, so renaming, restamping and redrawing all happen.
        SelectedUnit = unit;
    }

    public override void CreateAttributes()
    {
        // Uses floating attributes even when the parameter belongs to a component.
        Attributes = new GHPA_Floating(this);
    }

    #endregion

    #region Serialization

    /// <summary>
    /// Keys of the extra values written next to the base parameter data.
    /// </summary>
    private const string IsNickNameImpliedKey = "isNickNameImplied";
    private const string UnitKey = "unit";
    private const string LockedKey = "locked";
    private bool _isSerializing;
    private bool _isDeserializing;

    #region Read

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
        bool result;
        try
        {
            // The flag stays set across both the base read and Deserialize, and the finally block
            // clears it even if either one throws.
            _isDeserializing = true;
            var read = base.Read(reader);
            // Runs after the base read, so the stored unit, lock and implied flag are applied on
            // top of the loaded base state.
            Deserialize(reader);
            result = read;
        }
        finally
        {
            _isDeserializing = false;
        }
        return result;
    }

    public override bool ReadFull(GH_IO.Serialization.GH_IReader reader)
    {
        try
        {
            _isDeserializing = true;
            var read = base.ReadFull(reader);
            Deserialize(reader);
            return read;
        }
        finally
        {
            _isDeserializing = false;
        }
    }

    #endregion

    #region Write

    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    {
        try
        {
            _isSerializing = true;
            // The non-short-circuit & makes Serialize run even when the base write returns false.
            return base.Write(writer) & Serialize(writer);
        }
        finally
        {
            _isSerializing = false;
        }
    }

    public override bool WriteFull(GH_IO.Serialization.GH_IWriter writer)
    {
        try
        {
            _isSerializing = true;
            return base.WriteFull(writer) & Serialize(writer);
        }
        finally
        {
            _isSerializing = false;
        }
    }

    #endregion

    protected bool Serialize(GH_IWriter writer)
    {
        // The unit is stored by its simple type name. Deserialize matches it against _units by
        // Name and falls back to DefaultUnit when nothing matches.
        writer.SetString(UnitKey, _selectedUnit.Name);
        writer.SetBoolean(LockedKey, IsUnitSelectionLocked);
        writer.SetBoolean(IsNickNameImpliedKey, IsNickNameImplied);
        return true;
    }

    protected bool Deserialize(GH_IReader reader)
    {
        // Only a top-level parameter has its name and nickname undecorated and re-applied on load.
        if (Attributes is { })
        {
            if(Attributes.IsTopLevel)
            {
                ComponentHelpers.Undecorate(this, out var name, out var nickName);
                Name = name;
                NickName = nickName;
            }
        }

        string unitName = null;
        // When the key is missing, the current unit stays as it is.
        if (reader.TryGetString(UnitKey, ref unitName))
            SelectedUnit = _units.FirstOrDefault(u => u.Name.Equals(unitName)) ?? DefaultUnit;

        var isLocked = false;
        if (reader.TryGetBoolean(LockedKey, ref isLocked))
            IsUnitSelectionLocked = isLocked;

        var isNickNameImplied = false;
        // When the key is missing, IsNickNameImplied keeps its current value.
        if (reader.TryGetBoolean(IsNickNameImpliedKey, ref isNickNameImplied))
            IsNickNameImplied = isNickNameImplied;

        return true;
    }

    #endregion

    #region IDisposible

    public void Dispose()
    {
        // Detaches the handler that the constructor attached to ObjectChanged.
        ObjectChanged -= OnParameterChanged;
    }

    #endregion
}
