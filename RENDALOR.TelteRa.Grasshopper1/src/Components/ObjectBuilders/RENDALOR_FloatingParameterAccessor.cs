/*
 * Turns one Grasshopper parameter or canvas object into a uniform getter/setter pair, chosen once
 * in the constructor from the parameter's kind, so callers can read and write its value through
 * GetValue and SetValue. Geometry parameters build a RhinoSelector from the parameter's collected
 * data when first read, and write selections back as persistent data. Both directions rebuild the
 * shared set of referenced Rhino object ids, which RegisterReferencedRhinoObjects later adds to a
 * document Guid table. Measurement parameters get no getter or setter; they become modifiers whose
 * Modify converts numbers, which ApplyVisualConstraints uses to bound measurements from sliders
 * and dial knobs.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.GUI.Base;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Interactivity.Selections;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;
using Rhino;
using Rhino.DocObjects;

#endregion

namespace RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders
{
    /// <summary>
    /// Holds the chosen getter/setter pair for one parameter, plus the selector state and metadata
    /// it needs for geometry parameters.
    /// </summary>
    internal class RENDALOR_FloatingParameterAccessor
    {
        /// <summary>
        /// Looked up by reflection on the first SetRhinoSelection call and cached; later calls
        /// reuse it without looking it up again.
        /// </summary>
        private MethodInfo _recordPersistentDataEventMethod;

        /// <summary>
        /// Geometry-based selectables are wrapped directly; any other selectable becomes a point
        /// that refers to its document object by id.
        /// </summary>
        private static Func<IRhinoSelectable, IGH_GeometricGoo> _wrapPoint = selectable =>
        {
            if (selectable is IGeometryBased geometryBased)
                return new PointOnWrapper(geometryBased);

            return new GH_Point(selectable.ReferencedDocumentObjectId.Value);
        };

        /// <summary>
        /// No fallback by id exists for frames, so a selectable that is not geometry-based yields
        /// null and SetRhinoSelection skips it.
        /// </summary>
        private static Func<IRhinoSelectable, IGH_GeometricGoo> _wrapFrame = selectable =>
        {
            if (selectable is IGeometryBased geometryBased)
                return new FrameOnWrapper(geometryBased);

            return null;
        };

        private static Func<IRhinoSelectable, IGH_GeometricGoo> _wrapCurve = selectable =>
        {
            if (selectable is IGeometryBased geometryBased)
                return new CurveOnWrapper(geometryBased);

            return new GH_Curve(selectable.ReferencedDocumentObjectId.Value);
        };

        private static Func<IRhinoSelectable, IGH_GeometricGoo> _wrapSurface = selectable =>
        {
            if (selectable is IGeometryBased geometryBased)
                return new SurfaceOnWrapper(geometryBased);

            return new GH_Surface(selectable.ReferencedDocumentObjectId.Value);
        };

        /// <summary>
        /// Breps and meshes are always wrapped by document id, even for geometry-based selectables.
        /// </summary>
        private static Func<IRhinoSelectable, IGH_GeometricGoo> _wrapBrep = selectable =>
        {
            return new GH_Brep(selectable.ReferencedDocumentObjectId.Value);
        };

        private static Func<IRhinoSelectable, IGH_GeometricGoo> _wrapMesh = selectable =>
        {
            return new GH_Mesh(selectable.ReferencedDocumentObjectId.Value);
        };

        /// <summary>
        /// Key under which TryGetSelector stores the list of geometry-based values in the metadata
        /// dictionary.
        /// </summary>
        private const string GeometryBasedMetadataId = "GeometryBased";

        /// <summary>
        /// Ids of the Rhino objects behind the current selection. TryGetSelector,
        /// ReplaceSelectedGeometryData and SetRhinoSelection each clear and refill it;
        /// RegisterReferencedRhinoObjects reads it.
        /// </summary>
        private HashSet<Guid> _selectedRhinoObjectsIds = new HashSet<Guid>();

        /// <summary>
        /// Maps a selectable type to its wrapper function. Nothing, and any other unlisted value,
        /// leaves wrap null and returns false.
        /// </summary>
        private static bool TryGetWrapperFunction(SelectableRhinoType type,
            out Func<IRhinoSelectable, IGH_GeometricGoo> wrap)
        {
            wrap = null;

            switch (type)
            {
                case SelectableRhinoType.Point:
                    wrap = _wrapPoint;
                    break;
                case SelectableRhinoType.Frame:
                    wrap = _wrapFrame;
                    break;
                case SelectableRhinoType.Curve:
                    wrap = _wrapCurve;
                    break;
                case SelectableRhinoType.Surface:
                    wrap = _wrapSurface;
                    break;
                case SelectableRhinoType.Volume:
                    wrap = _wrapBrep;
                    break;
                case SelectableRhinoType.Mesh:
                    wrap = _wrapMesh;
                    break;
                case SelectableRhinoType.Anything:
                    // Anything cannot pick a wrapper up front, so it returns a function that
                    // chooses one per object from its document object type.
                    wrap = selectable =>
                    {
                        // For example, a mesh vertex is wrapped as a point and an extrusion as a
                        // brep; object types not listed give null, and such objects are skipped.
                        switch (selectable.ReferencedDocumentObjectType)
                        {
                            case ObjectType.Point:
                            case ObjectType.MeshVertex:
                                return _wrapPoint(selectable);
                            case ObjectType.Curve:
                            case ObjectType.BrepLoop:
                            case ObjectType.EdgeFilter:
                            case ObjectType.PolyedgeFilter:
                                return _wrapCurve(selectable);
                            case ObjectType.Surface:
                                return _wrapSurface(selectable);
                            case ObjectType.Brep:
                            case ObjectType.PolysrfFilter:
                            case ObjectType.Extrusion:
                                return _wrapBrep(selectable);
                            case ObjectType.Mesh:
                                return _wrapMesh(selectable);
                        }

                        return null;
                    };
                    break;
            }

            return wrap != null;
        }

        #region Getter/setter registration

        /// <summary>
        /// Special canvas objects are read and written through their own values; a file path
        /// parameter through its path; a measurement parameter becomes a modifier that turns numbers
        /// into its unit and back; a geometry parameter goes through a Rhino selection of its kind;
        /// any other persistent parameter through its persistent data.
        /// </summary>
        public RENDALOR_FloatingParameterAccessor(IGH_Param parameter, GHC_Metadata metadata)
        {
            Parameter = parameter;
            Metadata = metadata;
            // Starts from the parameter's own data type; the checks below override it for canvas
            // objects whose edited value differs from what they output.
            EditedType = parameter.Type;

            if (parameter is GH_BooleanToggle || parameter is GH_ButtonObject)
                EditedType = typeof(bool);
            else if (parameter is GH_ColourSwatch || parameter is GH_ColourPickerObject)
                EditedType = typeof(Color);
            else if (parameter is GH_ImageSampler)
                EditedType = typeof(string);
            else if (parameter is GH_ValueList)
                EditedType = typeof(Choice);

            // These objects are read and written through their own properties rather than through
            // persistent data.
            if (parameter is GH_BooleanToggle || parameter is GH_ButtonObject || parameter is GH_ColourSwatch || parameter is GH_ColourPickerObject
                || parameter is GH_ImageSampler || parameter is GH_ValueList || parameter is GH_NumberSlider || parameter is GH_DialKnob)
            {
                FromSpecialParameter(parameter);
            }
            else if (parameter is Param_FilePath)
            {
                EditedType = typeof(FileInfo);
                Getter = GetFilePath;
                Setter = SetFilePath;
            }
            else if (parameter is IMeasurementParameter)
            {
                // No Getter or Setter is set here, so a measurement parameter ends up not eligible
                // and only serves as a modifier for other accessors.
                IsConverter = true;
                Modify = ConvertMeasurement;
            }
            else if (TryGetSelectableType(parameter, out var selectableType))
            {
                // The selector accepts only the one kind of geometry this parameter holds;
                // SetRhinoSelection reads it back as EligibleTypes[0].
                var eligibleTypes = new ObservableCollection<SelectableRhinoType> { selectableType };
                EditedType = typeof(RhinoSelection);
                Getter = param => GetRhinoSelection(eligibleTypes, param);
                // The runtime type is passed so that the hidden undo method can be found on the
                // concrete parameter class.
                Setter = (param, value) => SetRhinoSelection(param.GetType(), param, value);
            }
            else if (parameter.GetType().GetProperties().Any(IsPersistentDataProperty))
            {
                Getter = CollectValue;
                Setter = SetPersistentValue;
            }

            // Eligible only when both directions exist; GetRhinoSelection may change this later.
            IsEligible = Getter != null && Setter != null;
        }

        private static bool TryGetSelectableType(IGH_Param parameter, out SelectableRhinoType type)
        {
            switch (parameter)
            {
                case Param_Point _: type = SelectableRhinoType.Point; return true;
                case Param_Plane _: type = SelectableRhinoType.Frame; return true;
                case Param_Curve _: type = SelectableRhinoType.Curve; return true;
                case Param_Surface _: type = SelectableRhinoType.Surface; return true;
                case Param_Brep _: type = SelectableRhinoType.Volume; return true;
                case Param_Mesh _: type = SelectableRhinoType.Mesh; return true;
                default: type = SelectableRhinoType.Nothing; return false;
            }
        }

        /// <summary>
        /// Works in two passes: first the setter for each kind is assigned, then the getter, with
        /// an early return once the matching kind is handled. The toggle is handled completely in
        /// its first block.
        /// </summary>
        private void FromSpecialParameter(IGH_Param parameter)
        {
            if (parameter is GH_BooleanToggle)
            {
                Getter = param => ((GH_BooleanToggle)param).Value;
                Setter = (param, value) =>
                {
                    var toggle = (GH_BooleanToggle)param;
                    // Any value that is not a boolean true switches the toggle off.
                    toggle.Value = value is bool b && b;
                };

                return;
            }

            var slider = parameter as GH_NumberSlider;

            if (parameter is GH_ValueList)
            {
                Setter = (param, value) =>
                {
                    // A null value leaves the current selection unchanged; a non-null value must
                    // implement IChoice, or the cast throws.
                    if (value == null)
                        return;

                    var valueList = (GH_ValueList)param;
                    valueList.SelectItem(((IChoice)value).GetSelectedOptionIndex());
                };
            }

            if (parameter is GH_ButtonObject)
            {
                Setter = (param, value) =>
                {
                    var button = (GH_ButtonObject)param;
                    button.ButtonDown = value is bool b && b;
                };
            }

            if (parameter is GH_ColourSwatch)
            {
                Setter = (param, value) =>
                {
                    var swatch = (GH_ColourSwatch)param;
                    // A non-Color value resets the swatch to the default, empty Color.
                    swatch.SwatchColour = value is Color c ? c : default(Color);
                };
            }

            if (parameter is GH_ColourPickerObject)
            {
                Setter = (param, value) =>
                {
                    var picker = (GH_ColourPickerObject)param;
                    picker.Colour = value is Color c ? c : default(Color);
                };
            }

            if (parameter is GH_ImageSampler)
            {
                Setter = (param, value) =>
                {
                    var sampler = (GH_ImageSampler)param;
                    sampler.ImageFilePath = value as string;
                };
            }

            if (slider != null)
            {
                Getter = param => (double)((GH_NumberSlider)param).CurrentValue;
                // Float accuracy is edited as an Absolute; every other accuracy is edited as an
                // int.
                EditedType = slider.Slider.Type == GH_SliderAccuracy.Float ? typeof(Units.Absolute.Absolute) : typeof(int);
                Setter = (param, value) =>
                {
                    var numberSlider = (GH_NumberSlider)param;
                    numberSlider.SetSliderValue(ToDecimal(value));
                };
                return;
            }

            if (parameter is GH_DialKnob)
            {
                EditedType = typeof(Units.Absolute.Absolute);
                Getter = param => (double)((GH_DialKnob)param).Value;
                Setter = (param, value) =>
                {
                    var knob = (GH_DialKnob)param;
                    knob.Value = ToDecimal(value);
                };
                return;
            }

            if (parameter is GH_ImageSampler)
            {
                Getter = param => ((GH_ImageSampler)param).ImageFilePath;
                return;
            }

            if (parameter is GH_ColourSwatch)
            {
                Getter = param => ((GH_ColourSwatch)param).SwatchColour;
                return;
            }

            if (parameter is GH_ColourPickerObject)
            {
                Getter = param => ((GH_ColourPickerObject)param).Colour;
                return;
            }

            if (parameter is GH_ButtonObject)
            {
                Getter = param => ((GH_ButtonObject)param).ButtonDown;
                return;
            }

            if (parameter is GH_ValueList)
            {
                // Builds a Choice whose keys and values are both item names, so duplicate names
                // collapse into one entry. The selection is the name of the last selected item, or
                // null if none is selected.
                Getter = param =>
                {
                    var list = (GH_ValueList)param;
                    var items = new Dictionary<object, object>();
                    string selection = null;

                    foreach (var item in list.ListItems)
                    {
                        items[item.Name] = item.Name;

                        if (item.Selected)
                            selection = item.Name;
                    }

                    return new Choice(items, selection);
                };
            }
        }
        
        private decimal ToDecimal(object value)
        {
            var measurement = value as IMeasurement;
            
            if (measurement != null)
                return (decimal)measurement.ToDouble();
            
            if (PrimitiveTypesHelpers.TryConvertToDouble(value, out var number))
                return (decimal) number;
                
            return Convert.ToDecimal(value);
        }

        /// <summary>
        /// Collects first so that VolatileData reflects the current inputs and persistent data
        /// before it is unwrapped.
        /// </summary>
        private object CollectValue(IGH_Param param)
        {
            param.CollectData();
            return UnwrapCollectedData(param.VolatileData);
        }

        /// <summary>
        /// Only the first item across all branches is used, and only a GH_String becomes a
        /// FileInfo; anything else, or no data, gives null.
        /// </summary>
        private static object GetFilePath(IGH_Param param)
        {
            param.CollectData();

            var first = param.VolatileData.DataCount > 0
                ? param.VolatileData.AllData(true).ToList().FirstOrDefault()
                : null;

            if (first is GH_String path)
                return new FileInfo(path.Value);

            return null;
        }

        /// <summary>
        /// Clears the path first, so a null or non-FileInfo value leaves the parameter without
        /// persistent data.
        /// </summary>
        private static void SetFilePath(IGH_Param param, object value)
        {
            var filePathParameter = (Param_FilePath)param;
            var file = value as FileInfo;

            filePathParameter.Script_ClearPersistentData();

            if (file != null)
                filePathParameter.SetPersistentData(new object[] { file.FullName });
        }

        /// <summary>
        /// Works in both directions: a measurement is turned back into a plain number through
        /// ConvertBack, and a plain number becomes a converted value through Convert. Any other
        /// value passes through unchanged.
        /// </summary>
        private static object ConvertMeasurement(IGH_Param param, object value)
        {
            if (value is IMeasurement measurement)
                return ((IMeasurementParameter)param).ConvertBack(measurement.ToDouble());

            if (PrimitiveTypesHelpers.TryConvertToDouble(value, out var number))
                return ((IMeasurementParameter)param).Convert(number, true);

            return value;
        }

        /// <summary>
        /// Matches by name only; the property's type is not checked.
        /// </summary>
        private static bool IsPersistentDataProperty(PropertyInfo property)
        {
            return property.Name.Equals("PersistentData");
        }

        /// <summary>
        /// Resolved at run time through dynamic binding, so a parameter lacking these members
        /// throws when called. A null value just leaves the persistent data cleared.
        /// </summary>
        private static void SetPersistentValue(IGH_Param param, object value)
        {
            dynamic persistentParam = param;
            persistentParam.Script_ClearPersistentData();

            if (value != null)
                persistentParam.SetPersistentData(value);
        }

        /// <summary>
        /// GetValue and SetValue call these without a null check, so both require an eligible
        /// accessor.
        /// </summary>
        private Func<IGH_Param, object> Getter { get; set; }
        private Action<IGH_Param, object> Setter { get; set; }
        internal Func<IGH_Param, object, object> Modify { get; private set; }
        public bool IsModifier => Modify != null;
        public bool IsConverter { get; }

        #endregion

        public IGH_Param Parameter { get; }
        public System.Type EditedType { get; internal set; }

        #region Geometry selection overwritting

        /// <summary>
        /// True only once GetRhinoSelection has built a selector successfully.
        /// </summary>
        public bool IsGeometrySelector => Selector != null;

        public RhinoSelector Selector { get; private set; }
        
        /// <summary>
        /// Builds a selector from the parameter's collected data. When loadMetadata is set, it
        /// first re-wraps plain geometry using stored geometry-based values and rewrites the data
        /// if any item changed. Referenced geometry then becomes a RhinoSelectable and each wrapper
        /// adds its geometry-based value. Any other geometric item makes the whole call fail with a
        /// null selector. On success the geometry-based values are stored back in the metadata.
        /// </summary>
        private bool TryGetSelector(ObservableCollection<SelectableRhinoType> eligibleTypes, IGH_Param parameter,
            out RhinoSelector selector, bool loadMetadata)
        {
            selector = new RhinoSelector(eligibleTypes);

            if (selector.CurrentSelection == null)
                selector.CurrentSelection = new List<ISelectable>();

            parameter.CollectData();
            _selectedRhinoObjectsIds.Clear();

            var geometryBasedValues = new List<IGeometryBased>();

            // Restore geometry-based values stored in the metadata
            if (loadMetadata && Metadata != null && Metadata.Data.TryGetValue(GeometryBasedMetadataId, out var metaBasedToRefresh))
            {
                // The cast relies on this key holding only the list written at the end of this
                // method.
                var storedValues = (List<IGeometryBased>)metaBasedToRefresh;

                // Restoring pairs items by position, so it runs only when counts match, for
                // example 3 stored values with 3 collected items; otherwise the stored values are
                // ignored.
                if (storedValues.Count == parameter.VolatileDataCount)
                {
                    var allWrapped = true;
                    var wrappers = new List<IGH_GeometryBasedWrapper>();
                    var wrapperIndex = 0;
                    var volatileData = parameter.VolatileData.AllData(true).OfType<IGH_GeometricGoo>().ToList();

                    foreach (var gooItem in volatileData)
                    {
                        if (gooItem is IGH_GeometryBasedWrapper basedWrapper)
                        {
                            wrappers.Add(basedWrapper);
                        }
                        else
                        {
                            var value = storedValues[wrapperIndex];
                            // An item that is not yet a wrapper is rebuilt around the stored value
                            // at the same position.
                            IGH_GeometryBasedWrapper wrapper = ReWrapGeometryBased(gooItem, value);
                            wrappers.Add(wrapper);
                            allWrapped = false;
                        }

                        wrapperIndex++;
                    }

                    if (!allWrapped)
                    {
                        // Replace data for updated versions
                        ReplaceSelectedGeometryData(parameter, wrappers);
                        // Clearing and collecting again refreshes the volatile data from the
                        // persistent data just rewritten, so the loop below sees the new wrappers.
                        parameter.ClearData();
                        parameter.CollectData();
                    }
                }
            }

            // Checking again needed here since previous calculations can modify parameter data
            foreach (var goo in parameter.VolatileData.AllData(true).ToList())
            {
                // Non-geometric items are skipped and do not stop the selector from being built.
                if (!(goo is IGH_GeometricGoo geometric))
                    continue;

                if (geometric.IsReferencedGeometry)
                {
                    var rObject = RhinoDoc.ActiveDoc.Objects.Find(geometric.ReferenceID);
                    selector.CurrentSelection.Add(new RhinoSelectable(rObject, true, false, false));
                    _selectedRhinoObjectsIds.Add(geometric.ReferenceID);
                    continue;
                }

                var geometry = geometric as IGH_GeometryBasedWrapper;

                if (geometry == null)
                {
                    selector = null;
                    return false;
                }

                selector.CurrentSelection.Add((ISelectable)geometry.GeometryBasedValue);
                geometryBasedValues.Add(geometry.GeometryBasedValue);
            }

            // Metadata is overwritten even with an empty list, which replaces whatever the restore
            // step read.
            if (Metadata != null)
            {
                Metadata.Data[GeometryBasedMetadataId] = geometryBasedValues;
            }

            return true;
        }

        /// <summary>
        /// Rewrites the parameter's persistent data from the given wrappers, loading each one's
        /// geometry if needed and recording its referenced object id. It then clears the document's
        /// reference table.
        /// </summary>
        private void ReplaceSelectedGeometryData(IGH_Param param, IEnumerable<IGH_GeometryBasedWrapper> selection)
        {
            dynamic persistentParam = param;
            persistentParam.PersistentData.Clear();
            _selectedRhinoObjectsIds.Clear();

            foreach (var wrapper in selection)
            {
                if (!wrapper.IsGeometryLoaded)
                {
                    wrapper.LoadBasedGeometry();
                }

                _selectedRhinoObjectsIds.Add(((IRhinoSelectable)wrapper.GeometryBasedValue).ReferencedDocumentObjectId.Value);
                wrapper.AppendToStructure(persistentParam.PersistentData);
            }

            param.OnPingDocument()?.ClearReferenceTable();
        }

        /// <summary>
        /// Only points, surfaces, planes and curves can be re-wrapped; any other goo gives null.
        /// </summary>
        private IGH_GeometryBasedWrapper ReWrapGeometryBased(IGH_GeometricGoo geometric,
            IGeometryBased deserializedGeometryBased)
        {
            switch (geometric)
            {
                case GH_Point _:
                    return new PointOnWrapper(deserializedGeometryBased);
                case GH_Surface _:
                    return new SurfaceOnWrapper(deserializedGeometryBased);
                case GH_Plane _:
                    return new FrameOnWrapper(deserializedGeometryBased);
                case GH_Curve _:
                    return new CurveOnWrapper(deserializedGeometryBased);
            }

            return null;
        }

        /// <summary>
        /// Records an undo event through the hidden method, if one is found, before any data is
        /// changed. It then replaces the persistent data with one wrapped goo per selected Rhino
        /// object, raises a persistent-data change and expires the solution with a recompute.
        /// </summary>
        private void SetRhinoSelection(System.Type parameterType, IGH_Param param, object value)
        {
            var selection = (RhinoSelection)value;
            dynamic persistentParam = param;

            if (_recordPersistentDataEventMethod == null)
                _recordPersistentDataEventMethod = ReflectionHelpers.GetHiddenMethod(parameterType, "RecordPersistentDataEvent", param);

            if (_recordPersistentDataEventMethod != null)
                _recordPersistentDataEventMethod.Invoke(param, new object[] { "Change data" });

            // The data is cleared before the wrapper lookup, so if no wrapper exists the parameter
            // is left empty and no change event is raised.
            persistentParam.PersistentData.Clear();

            // Parameters built by the constructor have a single eligible type; for example a curve
            // parameter gives Curve here.
            if (!TryGetWrapperFunction(((RhinoSelector)selection.ActiveSelector).EligibleTypes[0], out var wrap))
                return;

            _selectedRhinoObjectsIds.Clear();

            foreach (var selectable in selection.OfType<IRhinoSelectable>())
            {
                // The wrapper result is dynamic; objects that have no wrapper are skipped.
                dynamic goo = wrap(selectable);

                if (goo == null)
                    continue;
                var wrapper = goo as IGH_GeometryBasedWrapper;

                if (wrapper != null)
                    wrapper.LoadBasedGeometry();

                if (!goo.IsGeometryLoaded)
                    goo.LoadGeometry();

                _selectedRhinoObjectsIds.Add(selectable.ReferencedDocumentObjectId.Value);
                // Every selected object is appended to the single branch {0}, in selection order.
                persistentParam.PersistentData.Append(goo, new GH_Path(0));
            }

            persistentParam.OnObjectChanged(GH_ObjectEventType.PersistentData);
            param.OnPingDocument()?.ClearReferenceTable();
            param.ExpireSolution(true);
        }

        /// <summary>
        /// Builds the selector on the first call only and reuses it afterwards, so TryGetSelector
        /// does not run again. Building with loadMetadata false skips the restore step. A
        /// successful build sets IsEligible to false and a failed one sets it to true.
        /// </summary>
        private object GetRhinoSelection(ObservableCollection<SelectableRhinoType> eligibleTypes, IGH_Param param)
        {
            if (Selector == null)
            {
                if (TryGetSelector(eligibleTypes, param, out var selector, false))
                    Selector = selector;

                IsEligible = !IsGeometrySelector;
            }

            if (Selector == null)
                return null;

            // A new RhinoSelection is returned on each call, but all of them wrap the same cached
            // Selector.
            return new RhinoSelection(Selector, null);
        }

        #endregion

        public bool IsEligible { get; set; }
        public GHC_Metadata Metadata { get; internal set; }

        public override string ToString()
        {
            return $"{Parameter.GetType().Name}: {Parameter.NickName} ({Parameter.InstanceGuid})";
        }

        public object GetValue(IGH_Param parameter)
        {
            return Getter(parameter);
        }

        /// <summary>
        /// Gives null for no data, empty data or more than one branch. A single item returns its
        /// goo Value, or the item itself if it is not goo. For a branch such as {GH_Number 1,
        /// GH_Number 2} it returns the list {1.0, 2.0}, but returns the raw branch if any entry is
        /// not goo.
        /// </summary>
        private object UnwrapCollectedData(IGH_Structure data)
        {
            if (data is null)
                return null;

            if (data.DataCount < 1)
                return null;

            if (data.PathCount != 1)
                return null;

            if (data.DataCount == 1)
            {
                var item = data.get_Branch(0)[0];

                if (item is IGH_Goo goo)
                    return ((dynamic)goo).Value;

                return item;
            }

            var branch = data.get_Branch(0);
            var values = new List<object>();
            var considerAsList = false;

            foreach (var entry in branch)
            {
                var entryGoo = entry as IGH_Goo;

                if (entryGoo is null)
                {
                    considerAsList = true;
                    break;
                }

                values.Add(((dynamic)entryGoo).Value);
            }

            if (considerAsList)
                return branch;

            return values;
        }

        /// <summary>
        /// Only measurements coming from a slider or dial knob are changed; the same measurement
        /// instance gets a range and is returned. For example, a slider from 0 to 10 with no
        /// modifier gets CreateRange(0, 10). With a modifier, both bounds are passed through its
        /// Modify first.
        /// </summary>
        public object ApplyVisualConstraints(IGH_Param parameter, object value,
            RENDALOR_FloatingParameterAccessor modifier = null)
        {
            var requiresModification = modifier != null;
            var measurement = value as IMeasurement;

            if (measurement != null)
            {
                var boundedMeasurement = measurement;

                if (parameter is GH_NumberSlider slider)
                {
                    var lower = (double)slider.Slider.Minimum;
                    var upper = (double)slider.Slider.Maximum;

                    if (requiresModification)
                    {
                        // A double takes the Convert branch of ConvertMeasurement; the cast
                        // assumes the modifier's parameter returns an IMeasurement.
                        var @base = (IMeasurement)modifier.Modify(modifier.Parameter, lower);
                        var extended = (IMeasurement)modifier.Modify(modifier.Parameter, upper);
                        boundedMeasurement.Range = boundedMeasurement.CreateRange(@base.Value, extended.Value);
                        return boundedMeasurement;
                    }

                    boundedMeasurement.Range = boundedMeasurement.CreateRange(lower, upper);
                    return boundedMeasurement;
                }
                if (parameter is GH_DialKnob knob)
                {
                    var lower = (double)knob.Minimum;
                    var upper = (double)knob.Maximum;
                    
                    if (requiresModification)
                    {
                        var @base = (IMeasurement)modifier.Modify(modifier.Parameter, lower);
                        var extended = (IMeasurement)modifier.Modify(modifier.Parameter, upper);
                        boundedMeasurement.Range = boundedMeasurement.CreateRange(@base.Value, extended.Value);
                        return boundedMeasurement;
                    }
                    
                    boundedMeasurement.Range = boundedMeasurement.CreateRange(lower, upper);
                    return boundedMeasurement;
                }
            }

            return value;
        }

        public void SetValue(IGH_Param parameter, object value)
        {
            Setter(parameter, value);
        }

        #region Persistence and binding

        /// <summary>
        /// Adds an entry for each Rhino object id behind the current selection, with the builder as
        /// the active object; nothing is added unless a selector has been built. The builder must
        /// implement IGH_ActiveObject, or the cast throws.
        /// </summary>
        internal void RegisterReferencedRhinoObjects(GH_GuidTable table, IGH_ObjectBuilder builder)
        {
            if (IsGeometrySelector)
            {
                foreach (var referencedId in _selectedRhinoObjectsIds)
                {
                    table.Add(referencedId, (IGH_ActiveObject)builder);
                }
            }
        }

        #endregion
    }
}
