/*
 * Extension methods for Grasshopper parameters: pulling a parameter out into a separate copy wired
 * to it, deriving an implied name for floating parameters, drawing a single input value as a
 * label, and moving parameters or reading their grips. Extract copies a parameter by writing it to
 * a GH_Archive and reading that into a newly emitted object of the same component guid, then adds
 * the copy to the document. Extract uses GetInputGrip, GetOutputGrip and Move to place what it
 * creates. TryGetImpliedName and the unnamed-parameter checks decide whose name a floating
 * parameter should take.
 */
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.System;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.Components.Simulation;
using RENDALOR.TelteRa.Grasshopper1.UI;
using GH_IO;
using GH_IO.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility
{
    public static class ParameterHelpers
    {

        /// <summary>
        /// Resolved by name without throwing; when the type cannot be found this stays null and
        /// IsPlaceholder returns false for every parameter.
        /// </summary>
        static Type _placeholderType = Type.GetType("Grasshopper.Kernel.Components.GH_PlaceholderParameter, Grasshopper", false);
        
        public static IGH_Param Extract(this IGH_Param toExtract)
        {
            // An execution-control input on a GHC_Execute component takes its own path: the
            // component creates the control objects itself instead of the parameter being copied.
            if (toExtract.Kind == GH_ParamKind.input
                && toExtract is Simulation.ExecutionControlParameter ecp
                && ecp.Attributes.GetTopLevel.DocObject is GHC_Execute ghExec)
            {
                var components = new List<IGH_DocumentObject>();
                // EnsureExecutionControl fills the list with the objects it created; if it reports
                // failure, nothing is extracted and null is returned.
                if (!ghExec.EnsureExecutionControl(ref components, null, null))
                {
                    return null;
                }

                var control = components.FirstOrDefault() as IGH_Param;
                // With an empty list, control is null from FirstOrDefault, so this returns null
                // before any layout is touched.
                if (components.Count == 0)
                {
                    return control;
                }

                // Layout is refreshed first so Bounds holds the control's current size for the
                // offsets below.
                control.Attributes.ExpireLayout();
                control.Attributes.PerformLayout();
                var controlPivot = toExtract.GetInputGrip().Value;
                // Places the control to the left of the input grip with a 24-unit gap and centres
                // it vertically. For example, with width 50, height 20 and the grip at (100, 200),
                // the pivot becomes (26, 190).
                var moveX = -1f * (24f + control.Attributes.Bounds.Width);
                var moveY = -0.5f * control.Attributes.Bounds.Height;
                control.Move(new PointF(controlPivot.X + moveX, controlPivot.Y + moveY));

                var controlDoc = toExtract.OnPingDocument();
                // All created objects go into one undo record, and only when a document is found.
                controlDoc?.UndoUtil.RecordAddObjectEvent("Add Execution Control", components);
                ecp.ExpireSolution(true);
                return control;
            }

            // The general path stores the parameter under the key "Parameter" so the same key can
            // restore it into the new instance.
            var archive = new GH_Archive();
            if (!archive.AppendObject((GH_ISerializable)toExtract, "Parameter"))
            {
                Tracing.Assert(new Guid("{96ACE3FC-F716-4b2e-B226-9E2D1F9DA229}"), "Parameter serialization failed.");
                return null;
            }

            // A fresh instance of the same type is emitted from the parameter's component guid; an
            // unknown guid yields null and stops here.
            var emitted = Instances.ComponentServer.EmitObject(toExtract.ComponentGuid);
            if (emitted == null)
            {
                return null;
            }

            var newParam = (IGH_Param)emitted;
            newParam.CreateAttributes();
            // Attributes are created before reading the archive so the restored state has
            // attributes to apply to.
            if (!archive.ExtractObject((GH_ISerializable)newParam, "Parameter"))
            {
                Tracing.Assert(new Guid("{2EA6E057-E390-4fc5-B9AB-1B74A8A17625}"), "Parameter deserialization failed.");
                return null;
            }

            // The copy carries the original's instance guid after deserializing, so it gets a new
            // one before joining the same document.
            newParam.NewInstanceGuid();
            if (newParam is IParameter param)
            {
                // The copy's nickname is marked as implied and recomputed rather than kept from
                // the original.
                param.IsNickNameImplied = true;
                param.UpdateImpliedName();
            }
            newParam.Attributes.ExpireLayout();
            newParam.Attributes.PerformLayout();
            newParam.Attributes.Selected = false;

            // Floating parameters are treated like inputs: the copy becomes their source.
            var isInputParam = toExtract.Kind == GH_ParamKind.input || toExtract.Kind == GH_ParamKind.floating;
            var doc = toExtract.OnPingDocument();
            if (doc == null)
            {
                Tracing.Assert(new Guid("{D74F80C4-CA72-4dbd-8597-450D27098F55}"), "Document could not be located.");
                return null;
            }
            doc.AddObject(newParam, false, int.MaxValue);

            IGH_Param toExpire;
            // Wiring follows data flow: for inputs the copy feeds the original, for outputs the
            // original feeds the copy, and whichever one receives data is the one expired.
            if (isInputParam)
            {
                toExtract.AddSource(newParam);
                toExpire = toExtract;
            }
            else
            {
                newParam.AddSource(toExtract);
                toExpire = newParam;
            }

            var partnerGrip = isInputParam ? toExtract.GetInputGrip() : toExtract.GetOutputGrip();
            var partnerPivot = partnerGrip.Value;
            var order = isInputParam ? -1f : 1f;
            // The copy's centre sits half its width plus 24 units beyond the grip, to the left for
            // inputs and to the right for outputs. For example, with width 40 an input copy lands
            // at grip X minus 44.
            var move = order * (24f + newParam.Attributes.Bounds.Width / 2f);
            newParam.Move(new PointF(partnerPivot.X + move, partnerPivot.Y));
            toExpire.ExpireSolution(true);
            return newParam;
        }
        
        private static bool IsPlaceholder(this IGH_Param param)
        {
            return _placeholderType?.IsAssignableFrom(param.GetType()) == true;
        }

        private static bool IsSpecial(this IGH_Param param)
        {
            return param.GetType().FullName.Contains("Grasshopper.Kernel.Special");
        }

        /// <summary>
        /// Parameters of these kinds are not used as a source of names for their neighbours.
        /// </summary>
        private static bool IsUnnamedParameter(IGH_Param param)
        {
            return param is GH_ButtonObject || param is Param_GenericObject || param is GH_BooleanToggle || param is IGH_ProxyParameter || param.IsPlaceholder() || param.IsSpecial();
        }

        /// <summary>
        /// Only floating parameters get an implied name; otherwise both outputs stay empty and
        /// false is returned.
        /// </summary>
        public static bool TryGetImpliedName(this IGH_Param parameter, out string name, out string nickname)
        {
            name = string.Empty;
            nickname = string.Empty;
            if (parameter.Kind != GH_ParamKind.floating)
            {
                return false;
            }

            var toInspect = parameter;
            var fromRecipient = false;
            if (parameter.Recipients.Count == 1 && !IsUnnamedParameter(parameter.Recipients[0]))
            {
                toInspect = parameter.Recipients[0];
                fromRecipient = true;
            }

            var fromSource = false;
            // This check runs after the recipient check, so a single named source overrides a
            // single named recipient.
            if (parameter.Sources.Count == 1 && !IsUnnamedParameter(parameter.Sources[0]))
            {
                toInspect = parameter.Sources[0];
                fromSource = true;
            }

            // With no usable neighbour, the name comes from the parameter's own type (or its
            // enumeration type for an EnumParameter), and the nickname is Pascal case or
            // concatenated depending on CanvasFullNames.
            if (!fromSource && !fromRecipient)
            {
                var enumParameter = toInspect as EnumParameter;
                name = enumParameter != null ? enumParameter.EnumerationType.Name : toInspect.TypeName;
                nickname = StringHelpers.ApplyStringConvention(name, CentralSettings.CanvasFullNames ? StringConvention.Pascal : StringConvention.Concatenation);
                return true;
            }

            var isNickNameImplied = toInspect is IParameter param && param.IsNickNameImplied;
            // When the neighbour sits on a component, or its own nickname is implied, a single
            // data item wrapping an identifiable object with a non-empty alias supplies both
            // names.
            if (toInspect.Kind != GH_ParamKind.floating || isNickNameImplied)
            {
                if (parameter.VolatileDataCount == 1
                    && parameter.VolatileData.AllData(true).FirstOrDefault() is IWrapper wrapper
                    && wrapper.Wrapped is IIdentifiable identifiable
                    && !string.IsNullOrEmpty(identifiable.Identity.Alias))
                {
                    name = identifiable.Identity.Alias;
                    nickname = identifiable.Identity.Alias;
                    return true;
                }
            }

            // Otherwise the neighbour's decorated name is split; the nickname is the override
            // unless that override is exactly one character long, in which case the name is used,
            // in full or concatenated per CanvasFullNames.
            ComponentHelpers.Undecorate(toInspect, out var unport, out var override_);
            name = StringHelpers.ApplyStringConvention(unport, StringConvention.Pascal);
            nickname = override_.Length == 1 ? (CentralSettings.CanvasFullNames ? name : StringHelpers.ApplyStringConvention(name, StringConvention.Concatenation)) : override_;
            return true;
        }

        public static void RenderInputValue(this IGH_Param param, GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            string text = null;
            // Text is only produced on the Wires channel; on other channels text stays null and
            // nothing is drawn.
            if (channel == GH_CanvasChannel.Wires)
            {
                var parameter = param as IParameter;
                if (parameter != null && parameter.TryGetUniqueValue(out var value))
                {
                    var wrapper = value as IWrapper;
                    if (wrapper != null)
                    {
                        text = wrapper.ToString();
                    }
                    else
                    {
                        // Values that are not wrappers are read dynamically from VolatileData, and
                        // any failure here quietly skips drawing.
                        try
                        {
                            dynamic obj = param;
                            var data = (IGH_Structure)obj.VolatileData;
                            if (data.DataCount == 1)
                            {
                                if (param is Param_Integer integer && integer.HasNamedValues)
                                {
                                    var flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
                                    // Named integer values are read by reflection from a private
                                    // field, and the stored integer is used as an index into that
                                    // list. For example, value 2 selects the third entry and shows
                                    // "value: name".
                                    var list = typeof(Param_Integer).GetField("m_namedValues", flags).GetValue(param) as IList;
                                    if (list != null)
                                    {
                                        var namedValue = list[((GH_Integer)data.AllData(false).First()).Value];
                                        var name = namedValue.GetType().GetField("Name", flags).GetValue(namedValue);
                                        var val = namedValue.GetType().GetField("Value", flags).GetValue(namedValue);
                                        text = $"{val}: {name}";
                                    }
                                }
                                else
                                {
                                    dynamic first = data.AllData(false).First();
                                    text = first.Value?.ToString();
                                }
                            }
                        }
                        catch { return; }
                    }
                }
            }
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            var attributes = param.Attributes;
            var textWidth = GH_FontServer.StringWidth(text, GrasshopperDisplayHelpers.StandardAdjusted);
            // The label sits left of the parameter's bounds with a 15-unit gap for top-level
            // parameters and 17 otherwise; its box is 6 units wider than the text and 20 high.
            var x = attributes.Bounds.Left - textWidth - (attributes.IsTopLevel ? 15 : 17);
            var y = attributes.IsTopLevel ? attributes.Bounds.Top : attributes.Pivot.Y - 11f;
            var area = new RectangleF(x, y, textWidth + 6, 20);
            var graph = GH_Capsule.CreateCapsule(area, GH_Palette.Black);
            graph.Font = GrasshopperDisplayHelpers.StandardAdjusted;
            graph.Text = text;
            graph.Render(graphics, attributes.Selected, param.Locked, true);
        }

        public static void Move(this IGH_Param parameter, PointF destination)
        {
            // Floating parameters are laid out immediately at the new pivot; every parameter then
            // has its layout expired so it is rebuilt.
            parameter.Attributes.Pivot = destination;
            if (parameter.Attributes is GH_FloatingParamAttributes fpa)
            {
                fpa.PerformLayout();
            }
            parameter.Attributes.ExpireLayout();
        }

        public static bool TryGetUniqueValue(this IGH_Param parameter, IGH_Structure persistentData, out object value)
        {
            value = null;
            // A value is unique only when nothing is wired in and there is at most one persistent
            // item; with no items it returns true and a null value.
            if (parameter.SourceCount > 0 || persistentData.DataCount > 1)
            {
                return false;
            }
            value = persistentData.AllData(true).FirstOrDefault();
            return true;
        }

        public static PointF? GetOutputGrip(this IGH_Param parameter)
        {
            var attributes = parameter.Attributes;
            // Returns null rather than a point when the attributes report no output grip.
            return attributes.HasOutputGrip == false ? new PointF?() : attributes.OutputGrip;
        }

        public static PointF? GetInputGrip(this IGH_Param parameter)
        {
            var attributes = parameter.Attributes;
            // Returns null rather than a point when the attributes report no input grip.
            return attributes.HasInputGrip == false ? new PointF?() : attributes.InputGrip;
        }
    }
}
