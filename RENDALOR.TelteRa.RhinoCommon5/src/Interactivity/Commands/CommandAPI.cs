using Rhino;
using Rhino.Collections;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Commands
{
    public static class CommandAPI
    {
        #region Constants

        #region GUIDs

        private const string CommandSuite = "f1a9f539-a1fd-4c73-b327-70b038d3a2f0",
                             GetterSet = "7b7248c0-adc0-4948-875c-ae45d88b16ae";

        #endregion // GUIDs

        #endregion // Constants

        #region Getters

        /// <summary>
        /// Builds a GetObject picker from the arguments and, only when run is true, runs it. When
        /// run is false, selection stays null and both results are Nothing. When run is true,
        /// selection is filled only if the command result is Success.
        /// </summary>
        public static void CreateGetter(
            [Reflection.Attributes.Default(null)]
            string prompt,

            [Reflection.Attributes.Default(", then validate with <Enter>, <Space> or <Right Click>")]
            string finalizationPrompt,

            [Reflection.Attributes.Default(true)]
            bool canUndo,

            [Reflection.Attributes.Default(true)]
            bool highlight,

            [Reflection.Attributes.Default(ObjectType.AnyObject)]
            List<ObjectType> geometry,

            [Reflection.Attributes.Default(GeometryAttributeFilter.AcceptAllAttributes)]
            List<GeometryAttributeFilter> feature,

            [Reflection.Attributes.Default(null)]
            Func<RhinoObject, GeometryBase, ComponentIndex, bool> customFilter,

            [Reflection.Attributes.Default(true)]
            bool acceptReselection,

            [Reflection.Attributes.Default(true)]
            bool acceptEditedObjects,

            [Reflection.Attributes.Default(false)]
            bool acceptNothing,

            [Reflection.Attributes.Default(false)]
            bool acceptColor,

            [Reflection.Attributes.Default(false)]
            bool acceptGroup,

            [Reflection.Attributes.Default(false)]
            bool acceptNumber,

            [Reflection.Attributes.Default(false)]
            bool acceptPoint,

            [Reflection.Attributes.Default(false)]
            bool acceptString,

            [Reflection.Attributes.Default(1)]
            int min,

            [Reflection.Attributes.Default(0)]
            int max,

            [Reflection.Attributes.Default(true)]
            bool clearOnEntry,

            [Reflection.Attributes.Default(true)]
            bool enablePreSelection,

            [Reflection.Attributes.Default(true)]
            bool enablePostSelection,

            [Reflection.Attributes.Default(true)]
            bool clearOnExit,

            [Reflection.Attributes.Default(false)]
            bool enableNestedCommands,

            bool run,

            out GetObject getter,

            out Result result,

            out GetResult selectionResult,

            out List<ObjRef> selection
        )
        {
            #region Documentation

            /// <summary>
            /// Creates a getter from the given arguments, where each unspecified argument will be default.
            /// </summary>
            /// <param name="prompt"></param>
            /// <param name="finalizationPrompt"></param>
            /// <param name="canUndo"></param>
            /// <param name="highlight"></param>
            /// <param name="geometry"></param>
            /// <param name="feature"></param>
            /// <param name="customFilter"></param>
            /// <param name="acceptReselection"></param>
            /// <param name="acceptEditedObjects"></param>
            /// <param name="acceptNothing"></param>
            /// <param name="acceptColor"></param>
            /// <param name="acceptGroup"></param>
            /// <param name="acceptNumber"></param>
            /// <param name="acceptPoint"></param>
            /// <param name="acceptString"></param>
            /// <param name="min"></param>
            /// <param name="max"></param>
            /// <param name="clearOnEntry"></param>
            /// <param name="enablePreSelection"></param>
            /// <param name="enablePostSelection"></param>
            /// <param name="clearOnExit"></param>
            /// <param name="enableNestedCommands"></param>
            /// <param name="run"></param>
            /// <param name="getter"></param>
            /// <param name="result"></param>
            /// <param name="selectionResult"></param>
            /// <param name="selection"></param>
            #endregion // Documentation

            #region Getter initialization

            selection = null;

            // Picking order, group handling and sub-object picking are fixed here. The caller
            // controls only reselection and group selection.
            getter = new GetObject
            {
                // Whether or not to accept selection re-selection as a valid selection
                AlreadySelectedObjectSelect = acceptReselection,

                // Whether or not to prioritize bottom-up picking
                BottomObjectPreference = false,

                ChooseOneQuestion = true,

                // Whether or not to deselect all objects before post-selecting
                DeselectAllBeforePostSelect = false,

                // Whether or not to select the first recognized group when encountering a members
                GroupSelect = acceptGroup,

                // Whether or not to accept one-by-one post-selection
                OneByOnePostSelect = false,

                // Whether or not to enable subobject selection
                SubObjectSelect = true
            };

            #endregion // Getter initialization

            #region Selection options

            ObjectType type = ObjectType.AnyObject;

            if (geometry is object)
            {
                // Joining the flag names with commas lets Enum.TryParse combine them, so Curve and
                // Surface become Curve|Surface. If parsing fails, for example on an empty list,
                // type is set to the enum default.
                Enum.TryParse(string.Join(",", geometry.Select(g => g.ToString())), out type);
            }

            // Object types
            getter.GeometryFilter = type;

            GeometryAttributeFilter filter = GeometryAttributeFilter.AcceptAllAttributes;

            if (feature is object)
            {
                // The attribute filters are combined the same way. A failed parse leaves filter at
                // the enum's default value rather than AcceptAllAttributes.
                Enum.TryParse(string.Join(",", feature.Select(f => f.ToString())), out filter);
            }

            // Set geometry filter
            getter.GeometryAttributeFilter = filter;

            #endregion // Selection options

            #region Prompts creation

            if (string.IsNullOrEmpty(prompt))
            {
                // For example, min 1 and max 0 give "Select 1 or more objects of type AnyObject".
                // Min 2 and max 5 give "Select 2 to 5 objects of type …". When geometry is null,
                // the single combined type name is used instead of the listed names.
                prompt = string.Format(

                    /* Format */
                    "Select {0}{1} object{2} of type {3}",

                    /* Format arguments */
                    min,

                    max > 0
                        ? $" to {max}"
                        : " or more",

                    min > 0 || max >= 0
                        ? "s"
                        : string.Empty,

                    string.Join(", ", geometry?.Select(g => g.ToString()) ?? new[] { type.ToString() })
                );
            }

            getter.SetCommandPrompt(prompt);

            // Whether or not to clear the selection when the getter starts
            getter.EnableClearObjectsOnEntry(clearOnEntry);

            // Whether or not to highlight the selected objects
            getter.EnableHighlight(highlight);

            // Whether or not to ignore grips
            getter.EnableIgnoreGrips(acceptEditedObjects);

            // Accept number argument of the method as acceptable input
            getter.AcceptNumber(acceptNumber, true);

            // Accept an empty input
            getter.AcceptNothing(acceptNothing);

            // Accept point arguments
            getter.AcceptPoint(acceptPoint);

            // Accept color arguments
            getter.AcceptColor(acceptColor);

            // The caller's delegate is wrapped so it receives the same object, geometry and
            // component index for each candidate.
            if (customFilter is object)
            {
                // Apply the given custom filter to the getter
                getter.SetCustomGeometryFilter(
                                (rhinoObject, geometryBase, componentIndex) => customFilter(rhinoObject, geometryBase, componentIndex)
                            );
            }

            getter.AcceptUndo(canUndo);

            // Accept string arguments
            getter.AcceptString(acceptString);

            // Pre- and post-selection options
            getter.EnablePreSelect(enablePreSelection, true);
            getter.EnablePostSelect(enablePostSelection);

            // Whether or not to accept pass-over commands during the operation
            getter.EnableTransparentCommands(enableNestedCommands);

            // Create the finalization prompt
            getter.SetPressEnterWhenDonePrompt(finalizationPrompt);

            #endregion // Prompts creation

            #region Selection prompts execution

            // The getter is returned fully configured, so the caller can run it later.
            if (!run)
            {
                selectionResult = GetResult.Nothing;
                result = Result.Nothing;

                return;
            }

            // Clearing the document selection before GetMultiple discards any preselected objects.
            // The redraw makes the cleared highlight visible before prompting.
            if (clearOnEntry && !enablePreSelection)
            {
                // Unselect all objects
                RhinoDoc.ActiveDoc?.Objects.UnselectAll();

                // Redraw viewports
                RhinoDoc.ActiveDoc?.Views.Redraw();
            }

            // Following GetMultiple's convention, a max of 0 leaves the upper count unbounded.
            selectionResult = getter.GetMultiple(min, max);
            result = getter.CommandResult();

            // On cancel or any non-success result, selection stays null rather than empty.
            if (result != Result.Success)
            {
                return;
            }

            #endregion // Selection prompts execution

            #region Selection post-processing

            // The picked references are copied into a new list before any document change.
            selection = getter.Objects().ToList();

            #region Selected objects feedback

            // Picked objects are selected again only when the selection should outlive the picker.
            if (!clearOnExit && selection?.Count > 0)
            {
                // Select all
                RhinoDoc.ActiveDoc?.Objects.Select(selection, false);
            }

            #endregion // Selected objects feedback

            #endregion // Selection post-processing
        }

        #endregion // Getters
    }
}
