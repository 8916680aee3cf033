/*
 * Builds the column formatters for an executed-procedure export. Each DataFormatter pairs a column
 * title (Alias) with a Render delegate. That delegate reads the ExecutedProcedureExporter's
 * current procedure, sequence, action or sample and returns one text value. The public static
 * Format* methods are factories that return their product through an out parameter and capture
 * their arguments in the delegate closure, so nothing is read until the exporter calls Render.
 * Location factories return a CompositeDataFormatter whose child formatters name the x, y, z and
 * rotation columns, and whose Render joins all those values through exporter.Concatenate in the
 * same order. SetOptions adjusts prefix, suffix and the three run-on flags of a built formatter,
 * and each property setter raises a change notification only when its value actually changes.
 */
using RENDALOR.Extensibility;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units.Absolute;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using RENDALOR.Units.Time;
using System;
using System.Collections.Generic;

namespace RENDALOR.Simulation.Export
{
    /// <summary>
    /// Each factory below creates a fresh instance with the given title and a Render closure.
    /// Settings such as prefix, suffix and the run-on flags are changed afterwards through
    /// SetOptions or the properties.
    /// </summary>
    public class DataFormatter : Extensible
    {
        protected const string UtilityFormattersSet       = "34d0d5c1-d131-466c-87e0-d37648555cfd";
        protected const string TextFormatterSet           = "dd6392eb-1d95-4c57-a0d5-ec8ef3ff9c5b";
        protected const string TimeFormatterSet           = "050a8437-e6ba-4f4e-99d4-e948aba3439a";
        protected const string JointMeasurementFormatterSet      = "f2d2b3e0-a2da-4735-8532-410182e628cf";
        protected const string CartesianMeasurementFormatterSet  = "9703a885-6ac1-4c6c-99d9-2bd886f03ac1";
        #region Nested

        /// <summary>
        /// Selects how RenderLocation writes the rotation part of a frame. The number of rotation
        /// columns per member, four, three, nine and three, must agree between
        /// CreateFrameComponentFormatters and RenderLocation. Both follow the three position
        /// columns.
        /// </summary>
        public enum RotationFormalism
        {
            /// <summary>
            /// Written as columns qR, qX, qY, qZ after x, y, z, giving seven columns in all.
            /// </summary>
            Quaternion,
            AxisAngle,
            /// <summary>
            /// Nine columns named c0r0 through c2r2, column index first, giving twelve columns
            /// together with the position.
            /// </summary>
            MatrixColumnWise,
            /// <summary>
            /// Angles about Z, then Y, then X, written as columns eZ, eY, eX.
            /// </summary>
            EulerZYX
        }
        #endregion



        //DATA
        private string prefix;
        private string suffix;
        /// <summary>
        /// Produces the cell text for the exporter's current state. The constructor leaves it null;
        /// every factory here except CreateFrameComponentFormatters assigns it.
        /// </summary>
        private Func<ExecutedProcedureExporter, String> render;
        /// <summary>
        /// Starts false; set through SetOptions or the RunOnSequenceChange property.
        /// </summary>
        private bool runOnSequenceChange;
        /// <summary>
        /// Starts false, unlike runOnSampleChange, which is declared at the end of the class and
        /// starts true.
        /// </summary>
        private bool runOnActionChange;

        //METHODS

        public static void SetOptions(
                                         DataFormatter formatter
                                        ,[Default(null)] string prefix
                                        ,[Default(null)] string suffix
                                        ,[Default(false)] bool onSequenceChange
                                        ,[Default(false)] bool onActionChange
                                        ,[Default(true)] bool onSampleChange
                                        ,[Signature("Formatter","Formatter" )] out DataFormatter formatter2 )
        {
            // Every option is assigned, so a prefix or suffix left at its null default clears any
            // existing value rather than keeping it. Each setter still skips its notification when
            // the value is unchanged.
            formatter.Prefix              = prefix;
            formatter.Suffix              = suffix;
            formatter.RunOnSequenceChange = onSequenceChange;
            formatter.RunOnActionChange   = onActionChange;
            formatter.RunOnSampleChange   = onSampleChange;

            // Hands back the same instance, not a copy, so the caller's formatter and formatter2
            // refer to one object.
            formatter2 = formatter;
        }
        
        /// <summary>
        /// Custom Text
        /// </summary>
        public static void FormatText(
                                         [Default("Text")] string title
                                        ,string text
                                        ,out DataFormatter    formatter
        )
        {
            // The text is captured once, and every render returns it unchanged whatever the
            // exporter's state.
            formatter = new DataFormatter(title)
                                        {
                                            Render = exporter => text
                                        };
        }

        /// <summary>
        /// Shared by the identity factories: joins the alias and a GUID text with the separator, in
        /// that order. A null object or null Identity yields an empty string. Example: alias Weld1,
        /// includeGuid with length 8 and separator " " gives "Weld1 " followed by the first eight
        /// GUID characters.
        /// </summary>
        private static string FormatIdentity(     IIdentifiable @object
                                                 ,bool          includeAlias
                                                 ,bool          includeGuid
                                                 ,int?          guidLength
                                                 ,string        separator)
        {
            var names = new List<string>();

            if( @object == null )
                return "";

            var id = @object.Identity;

            if( id == null )
                return "";

            // A null alias is still added. String.Join treats it as empty, so with both parts
            // requested the result then starts with the separator.
            if( includeAlias )
                names.Add(id.Alias);

            if( includeGuid )
            {
                // Guid.ToString() gives the 36-character hyphenated form, so a length of 8 keeps
                // exactly the first hex group.
                var guid = (id.GUID).ToString();
                // A null or non-positive guidLength keeps the full text, because the lifted
                // comparison is false for null. A value above 36 makes Substring throw
                // ArgumentOutOfRangeException.
                if( guidLength > 0 )
                    guid = guid.Substring(0, guidLength.Value);
                names.Add(guid);
            }

            // With neither part requested the list is empty, and the joined result is an empty
            // string.
            return String.Join(separator, names) ?? "";
        }

        /// <summary>
        /// Action Id
        /// </summary>
        public static void FormatActionIdentity(
                                                 [Default("Action.Id")] string title
                                                ,[Default(true)]        bool   includeAlias
                                                ,[Default(true)]        bool   includeGuid
                                                ,[Default(8)]           int    guidLength
                                                ,[Default(" ")] string separator

                                                ,out DataFormatter    formatter
        )
        {
            // Reads exporter.CurrentAction at render time, so the value follows whichever action
            // the exporter is on when the formatter runs.
            formatter = new DataFormatter(title)
                                        {
                                            Render = exporter =>
                                                {
                                                    return FormatIdentity(
                                                                          exporter.CurrentAction
                                                                          , includeAlias
                                                                          , includeGuid
                                                                          , guidLength
                                                                          , separator);
                                                }
                                        };
        }
        //----------------------------------------------------------------------------------------------------------	
        /// <summary>
        /// Reference Id
        /// </summary>
        public static void FormatReferenceIdentity(
                                                 [Default("Reference.Id")] string title
                                                ,[Default(true)]        bool   includeAlias
                                                ,[Default(true)]        bool   includeGuid
                                                ,[Default(8)]           int    guidLength
                                                ,[Default(" ")] string separator

                                                ,out DataFormatter    formatter
        )
        {
            formatter = new DataFormatter(title)
                        {
                            Render = exporter =>
                                {
                                    // The null-conditional yields null when there is no current
                                    // sample, which FormatIdentity turns into an empty string.
                                    IIdentifiable toWrite = exporter.CurrentSample?.Reference;
                                    return FormatIdentity(
                                                          toWrite
                                                          , includeAlias
                                                          , includeGuid
                                                          , guidLength
                                                          , separator);
                                }
                        };
        }
        //----------------------------------------------------------------------------------------------------------	
        /// <summary>
        /// Endpoint Id
        /// </summary>
        public static void FormatEndpointIdentity(
                                                 [Default("Endpoint.Id")] string title
                                                ,[Default(true)]        bool   includeAlias
                                                ,[Default(true)]        bool   includeGuid
                                                ,[Default(8)]           int    guidLength
                                                ,[Default(" ")] string separator

                                                ,out DataFormatter    formatter
        )
        {
            formatter = new DataFormatter(title)
                        {
                            Render = exporter =>
                                {
                                    // Takes the active end point of the current sample's kinematic
                                    // actor; only the sample itself is null-checked here.
                                    IIdentifiable toWrite = exporter.CurrentSample?.KinematicActor.ActiveEndPoint;
                                    return FormatIdentity(
                                                          toWrite
                                                          , includeAlias
                                                          , includeGuid
                                                          , guidLength
                                                          , separator);
                                }
                        };
        }
        
        /// <summary>
        /// Sync Id
        /// </summary>
        public static void FormatSyncIdentity(
                                                 [Default("Sync.Id")] string title
                                                ,[Default(true)]      bool   includeAlias
                                                ,[Default(true)]      bool   includeGuid
                                                ,[Default(8)]         int    guidLength
                                                ,[Default(" ")]       string separator

                                                ,out DataFormatter    formatter
        )
        {
            formatter = new DataFormatter(title)
                                        {
                                            Render = exporter =>
                                                {
                                                    // Only motion actions carry a Sync. For any other
                                                    // action, or no current action, this returns null
                                                    // rather than the empty string the other identity
                                                    // formatters give.
                                                    if( !(exporter.CurrentAction is MotionAction motionAction) )
                                                        return null;

                                                    return FormatIdentity(
                                                                          motionAction.Sync
                                                                          , includeAlias
                                                                          , includeGuid
                                                                          , guidLength
                                                                          , separator);
                                                }
                                        };
        }
        
        /// <summary>
        /// Time Step
        /// </summary>
        public static void FormatTimeStep(
                                         [Default("Time")] string title
                                        ,[Default(@"hh\:mm\:ss\.fff")] string timeFormat

                                        ,out DataFormatter    formatter
        )
        {
            // CurrentVisitTime.Value is treated as seconds. In the default format the escaped
            // colons and dot are literals, so 3725.5 s renders as 01:02:05.500. Because hh is only
            // the hours component, 90000 s (one day and one hour) renders as 01:00:00.000.
            formatter = new DataFormatter(title)
                                              {
                                                  Render = exporter => TimeSpan
                                                                       .FromSeconds(exporter.Procedure.Executor.CurrentVisitTime.Value)
                                                                       .ToString(timeFormat)
                                              };
        }
        
        /// <summary>
        /// Action Duration
        /// </summary>
        public static void FormatActionDuration(
                                         [Default("Action.Duration")] string title
                                        ,[Default(@"hh\:mm\:ss\.fff")] string timeFormat

                                        ,out DataFormatter    formatter
        )
        {
            formatter = new DataFormatter(title)
                                              {
                                                  Render = exporter =>
                                                      {
                                                          double       time;
                                                          // Actions that do not report a known duration render
                                                          // as zero, which is 00:00:00.000 with the default
                                                          // format.
                                                          if( !(exporter.CurrentAction is IKnownDurationAction timedAction) )
                                                          {
                                                              time = 0;
                                                          }
                                                          else
                                                          {
                                                              // The duration's Value is what TimeSpan.FromSeconds
                                                              // receives below.
                                                              s duration = timedAction.Duration;
                                                              time = duration.Value;
                                                          }
                                                          // Same formatting rules as FormatTimeStep: hh drops
                                                          // whole days from the text.
                                                          var       timeFormatted = TimeSpan.FromSeconds(time);

                                                          return timeFormatted.ToString(timeFormat);
                                                      }
                                              };
        }
        
        /// <summary>
        /// Sequence Duration
        /// </summary>
        public static void FormatSequenceDuration(
                                         [Default("Sequence.Duration")] string title
                                        ,[Default(@"hh\:mm\:ss\.fff")] string timeFormat

                                        ,out DataFormatter    formatter
        )
        {
            formatter = new DataFormatter(title)
                                          {
                                              Render = exporter =>
                                                  {
                                                      // Uses the duration of the exporter's current
                                                      // sequence, read again at each render.
                                                      return TimeSpan
                                                             .FromSeconds(exporter.CurrentSequence.Duration.Value)
                                                             .ToString(timeFormat);
                                                  }
                                          };
        }
        
        /// <summary>
        /// Procedure Duration
        /// </summary>
        public static void FormatProcedureDuration(
                                         [Default("Procedure.Duration")] string title
                                        ,[Default(@"hh\:mm\:ss\.fff")] string timeFormat

                                        ,out DataFormatter    formatter
        )
        {
            // Built in a local and then assigned to the out parameter; the effect is the same as
            // assigning directly as the other factories do.
            DataFormatter category = new DataFormatter(title)
                                          {
                                              Render = exporter =>
                                                  {
                                                      return TimeSpan
                                                             .FromSeconds(exporter.Procedure.Duration.Value)
                                                             .ToString(timeFormat);
                                                  }
                                          };

            formatter = category;
        }


        /// <summary>
        /// Joint Position
        /// </summary>
        public static void FormatJointPosition(
                                         [Default(null)] string title
                                        ,Joint joint

                                        ,out DataFormatter    formatter
        )
        {
            // Without a title, the joint's ToString text names the column; a joint printing as J1
            // gives J1.Position.
            title     = title ?? $"{joint}.Position";
            formatter = new DataFormatter(title)
                        {
                            Render = exporter =>
                                {
                                    // joint.Position is read when Render runs, not when the
                                    // formatter is built, so each sample sees the joint's state at
                                    // that moment. The scaled value's ToString is the cell text.
                                    var value = exporter.ScaleMeasurement(joint.Position);
                                    return value.ToString();
                                }
                        };
        }
        //----------------------------------------------------------------------------------------------------------	
        /// <summary>
        /// Joint Speed
        /// </summary>
        public static void FormatJointSpeed(
                                         [Default(null)] string title
                                        ,Joint joint

                                        ,out DataFormatter    formatter
        )
        {
            // Default title follows the same pattern as the position formatter, ending in .Speed.
            title     = title ?? $"{joint}.Speed";
            formatter = new DataFormatter(title)
                        {
                            Render = exporter =>
                                {
                                    // Speed is read at each render and passed through the
                                    // exporter's scaling like the position.
                                    var value = exporter.ScaleMeasurement(joint.Speed);
                                    return value.ToString();
                                }
                        };
        }
        //----------------------------------------------------------------------------------------------------------	
        /// <summary>
        /// Joint Acceleration
        /// </summary>
        public static void FormatJointAcceleration(
                                         [Default(null)] string title
                                        ,Joint joint

                                        ,out DataFormatter    formatter
        )
        {
            // Default title follows the same pattern, ending in .Acceleration.
            title     = title ?? $"{joint}.Acceleration";
            formatter = new DataFormatter(title)
                        {
                            Render = exporter =>
                                {
                                    // Acceleration is read at each render and passed through the
                                    // exporter's scaling like the position.
                                    var value = exporter.ScaleMeasurement(joint.Acceleration);
                                    return value.ToString();
                                }
                        };
        }


        /// <summary>
        /// Object Position
        /// </summary>
        protected static List<DataFormatter> CreateFrameComponentFormatters(
                                                                         RotationFormalism formalism
                                                                        ,out List<string>  components
                                                                        ,out int           rotationComponentOffset)
        {
            // Builds the column names, x, y, z first and then the rotation names for the chosen
            // formalism, plus one child DataFormatter per name carrying only an alias. Quaternion
            // gives 7 names, AxisAngle 6, MatrixColumnWise 12 and EulerZYX 6.
            List<DataFormatter> formatters;
            components = new List<string>
                            {
                                "x"
                                , "y"
                                , "z"
                            };

            // Recorded before any rotation name is added, so it is always 3. It marks where
            // rotation columns begin, and RenderLocation uses it as the number of position values
            // to write.
            rotationComponentOffset = components.Count;

            switch( formalism )
            {
                case RotationFormalism.Quaternion:
                    components.AddRange(new[]{"qR", "qX", "qY", "qZ"});
                    break;
                case RotationFormalism.AxisAngle:
                    components.AddRange(new[]{"rX", "rY", "rZ"});
                    break;
                case RotationFormalism.MatrixColumnWise:
                    components.AddRange(new[]
                                        {
                                            "c0r0"
                                            , "c0r1"
                                            , "c0r2"
                                            , "c1r0"
                                            , "c1r1"
                                            , "c1r2"
                                            , "c2r0"
                                            , "c2r1"
                                            , "c2r2"
                                        });
                    break;
                case RotationFormalism.EulerZYX:
                    components.AddRange(new[]{"eZ", "eY", "eX"});
                    break;
                default:
                    // Reached only by a value outside the declared members, such as an integer
                    // cast to the enum.
                    throw new Exception($"Unsupported formalism: {formalism}");
            }

            formatters = new List<DataFormatter>();

            foreach( var component in components )
            {
                formatters.Add(new DataFormatter(component));
            }

            return formatters;
        }

        /// <summary>
        /// Object Position
        /// </summary>
        protected static string RenderLocation(ExecutedProcedureExporter exporter
                                              ,IObjectGraphVertex         vertex
                                              ,IObjectGraphVertex         refVertex
                                              ,MatrixFrame                relativeOffset
                                              ,RotationFormalism          formalism
                                              ,List<string>               components
                                              ,int                        rotationComponentOffset)
        {
            // Without a reference vertex the location is taken relative to the root of the current
            // session's object graph. Session.Current is read at each render.
            var    location = vertex.LocationWithRespectTo(refVertex ?? Session.Current.ObjectGraph.Root, Session.Current.ObjectGraph, false);
            // The capacity matches the column names. Values must be added in the same order as
            // those names for each cell to line up with its column.
            var    values = new List<string>(components.Count);

            // An optional extra frame is applied through Relocate from the identity frame. When it
            // is null the location is used as computed.
            if( relativeOffset != null )
                location = relativeOffset.Relocate(MatrixFrame.Identity, location);

            //Position
            for( var i = 0; i < rotationComponentOffset; i++ )
            {
                // Writes the first rotationComponentOffset (three) position values, each wrapped
                // as a Length before scaling.
                var value = exporter.ScaleMeasurement(new Length(location.Position.Values[i]));
                values.Add(value.ToString());
            }

            //Rotation
            switch (formalism)
            {
                case RotationFormalism.Quaternion:
                {
                    // Each quaternion component is wrapped as Absolute before scaling, filling qR,
                    // qX, qY, qZ in order.
                    var quaternion = new Quaternion(location.Rotation);
                    
                    for( var i = 0; i < quaternion.Components.Length; i++ )
                    {
                        var value = exporter.ScaleMeasurement(new Absolute(quaternion.Components[i]));
                        values.Add(value.ToString());
                    }
                    break;
                }
                case RotationFormalism.AxisAngle:
                {
                    var matrix = location.Rotation;
                    // The rotation matrix is turned into a Vector3D whose values are each wrapped
                    // as an Angle, for columns rX, rY, rZ.
                    var rotation = new Vector3D(matrix);
                    
                    for( var i = 0; i < rotation.Values.Count; i++ )
                    {
                        var value = exporter.ScaleMeasurement(new Angle(rotation.Values[i]));
                        values.Add(value.ToString());
                    }
                    break;
                }
                case RotationFormalism.MatrixColumnWise:
                {
                    var matrix = location.Rotation;
                    // The flattened matrix supplies the values for c0r0 through c2r2 in array
                    // order, each wrapped as Absolute.
                    var flat   = matrix.ToArray();

                    for( var i = 0; i < flat.Length; i++ )
                    {
                        var value = exporter.ScaleMeasurement(new Absolute(flat[i]));
                        values.Add(value.ToString());
                    }
                    break;
                }
                case RotationFormalism.EulerZYX:
                {
                    // Decomposes in Z, Y, X order so that the first, second and third angles line
                    // up with columns eZ, eY, eX.
                    var euler = new EulerRotation(
                                                  location.Rotation
                                                  , Axis.Z
                                                  , Axis.Y
                                                  , Axis.X);

                    var angles = new rad[] {euler.FirstAngle, euler.SecondAngle, euler.ThirdAngle};

                    for( var i = 0; i < angles.Length; i++ )
                    {
                        var value = exporter.ScaleMeasurement(new Angle(angles[i]));
                        values.Add(value.ToString());
                    }
                    break;
                }
                default:
                    // Mirrors the default branch in CreateFrameComponentFormatters for values
                    // outside the enum.
                    throw new Exception($"Unsupported formalism: {formalism}");
            }

            // The exporter joins all values into one string, which is the composite formatter's
            // output for this sample.
            var result = exporter.Concatenate(values);
            return result;
        }
        
        /// <summary>
        /// Object Position
        /// </summary>
        public static void FormatLocation(
                                         [Default(null)] string title
                                        ,IObjectGraphEntity @object
                                        ,[Default(null)]    MatrixFrame      relativeOffset
                                        ,[Default(null)]    IObjectGraphEntity reference
                                        ,[Default(RotationFormalism.Quaternion)] RotationFormalism      formalism
                                        ,out CompositeDataFormatter    formatter
        )
        {
            // The default title uses the object's ToString text, for example Base.Location for an
            // object printing as Base.
            title = title ?? $"{@object}.Location";

            // The names list and offset are captured by the closure below, so RenderLocation
            // writes values in the same order as the child formatters.
            var componentFormatters = CreateFrameComponentFormatters(formalism, out var components, out var rotationComponentOffset);

            var category = new CompositeDataFormatter(title, componentFormatters);

            category.Render = exporter =>
                {
                    // The entity is mapped to a graph vertex at each render. A part is its own
                    // vertex, a connection uses its target and a joint its source; any other kind
                    // leaves vertex null.
                    IObjectGraphVertex vertex = null;
                    switch( @object )
                    {
                        case Part part:
                            vertex = part;
                            break;
                        case Connection connection:
                            vertex = connection.Target;
                            break;
                        case Joint joint:
                            vertex = joint.Source;
                            break;
                    }

                    IObjectGraphVertex relVertex = null;
                    // Same mapping for the reference. A null or unmatched reference leaves
                    // relVertex null, which RenderLocation replaces with the graph root.
                    switch( reference )
                    {
                        case Part part:
                            relVertex = part;
                            break;
                        case Connection connection:
                            relVertex = connection.Target;
                            break;
                        case Joint joint:
                            relVertex = joint.Source;
                            break;
                    }

                    return RenderLocation(exporter, vertex, relVertex, relativeOffset, formalism, components, rotationComponentOffset);
                };

            formatter = category;
        }
        
        /// <summary>
        /// Object Position
        /// </summary>
        public static void FormatTCPLocation(
                                         [Default(null)] string title
                                        ,Mechanism mechanism
                                        ,[Default(null)]    MatrixFrame      relativeOffset
                                        ,[Default(null)]    IObjectGraphEntity reference
                                        ,[Default(RotationFormalism.Quaternion)] RotationFormalism      formalism
                                        ,out CompositeDataFormatter    formatter
        )
        {
            // The default title appends .TCP.Location to the mechanism's ToString text.
            title = title ?? $"{mechanism}.TCP.Location";

            var componentFormatters = CreateFrameComponentFormatters(formalism, out var components, out var rotationComponentOffset);

            var category = new CompositeDataFormatter(title, componentFormatters);

            category.Render = exporter =>
                {
                    // The mechanism's active end point is looked up at each render, so the columns
                    // follow whichever end point is active at that sample.
                    IObjectGraphVertex vertex = mechanism.ActiveEndPoint.Target;
                    IObjectGraphVertex relVertex = null;
                    // Same part, connection and joint mapping as FormatLocation; a null reference
                    // falls back to the graph root inside RenderLocation.
                    switch( reference )
                    {
                        case Part part:
                            relVertex = part;
                            break;
                        case Connection connection:
                            relVertex = connection.Target;
                            break;
                        case Joint joint:
                            relVertex = joint.Source;
                            break;
                    }
                    return RenderLocation(exporter, vertex, relVertex, relativeOffset, formalism, components, rotationComponentOffset);
                };

            formatter = category;
        }

        /// <summary>
        /// Distance Between Objects
        /// </summary>
        public static void FormatDistance(
                                         [Default(null)]    string title
                                        ,IObjectGraphEntity from
                                        ,IObjectGraphEntity to

                                        ,out DataFormatter    formatter
        )
        {
            // Unlike the location factories, both vertices are resolved once, when the formatter
            // is built, using the same part, connection and joint mapping. Later renders reuse
            // those vertices.
            IObjectGraphVertex fromVertex = null;
            switch( from )
            {
                case Part part:
                    fromVertex = part;
                    break;
                case Connection connection:
                    fromVertex = connection.Target;
                    break;
                case Joint joint:
                    fromVertex = joint.Source;
                    break;
            }

            IObjectGraphVertex toVertex = null;
            switch( to )
            {
                case Part part:
                    toVertex = part;
                    break;
                case Connection connection:
                    toVertex = connection.Target;
                    break;
                case Joint joint:
                    toVertex = joint.Source;
                    break;
            }

            // The default title joins both entities' ToString text, for example A-B.Distance.
            title = title ?? $"{from}-{to}.Distance";
            formatter = new DataFormatter(title)
                        {
                            Render = exporter =>
                                {
                                    // Both positions are taken in world coordinates, so no
                                    // reference frame applies. DistanceTo's result is wrapped as a
                                    // Length before scaling.
                                    var fromLocation = fromVertex.LocationInWorld(false).Position;
                                    var toLocation = toVertex.LocationInWorld(false).Position;
                                    var distance = exporter.ScaleMeasurement(new Length(fromLocation.DistanceTo(toLocation)));
                                    return distance.ToString();
                                    
                                }
                        };
        }
        #region Construction and Destruction

        /// <summary>
        /// Alias is fixed here and has only a getter, so a formatter's column title never changes
        /// after construction.
        /// </summary>
        public DataFormatter(string alias)
        {
            Alias = alias;
        }

        #endregion


        //DATA
        public string Alias { get; }

        public string Prefix
        {
            get => prefix;
            set
            {
                // Ordinal comparison means a value differing only by case counts as a change and
                // notifies, while setting null over null does not.
                if( String.Equals(prefix, value, StringComparison.Ordinal) )
                    return;

                prefix = value;
                OnPropertyChanged();
            }
        }

        public string Suffix
        {
            get => suffix;
            set
            {
                // Same ordinal rule as Prefix.
                if( String.Equals(suffix, value, StringComparison.Ordinal) )
                    return;

                suffix = value;
                OnPropertyChanged();
            }
        }

        public Func<ExecutedProcedureExporter, String> Render
        {
            get => render;
            set
            {
                // Delegate equality: assigning the same delegate instance again is ignored, while
                // a newly created lambda normally compares unequal and notifies.
                if( Equals(render, value) )
                    return;

                render = value;
                OnPropertyChanged();
            }
        }

        public bool RunOnSequenceChange
        {
            get => runOnSequenceChange;
            set
            {
                // Notifies only on an actual change from the current flag.
                if( runOnSequenceChange == value )
                    return;

                runOnSequenceChange = value;
                OnPropertyChanged();
            }
        }

        public bool RunOnActionChange
        {
            get => runOnActionChange;
            set
            {
                if( runOnActionChange == value )
                    return;

                runOnActionChange = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Backed by a field initialized to true, so a new formatter runs on sample changes unless
        /// SetOptions or this setter turns it off.
        /// </summary>
        public bool RunOnSampleChange
        {
            get => runOnSampleChange;
            set
            {
                if( runOnSampleChange == value )
                    return;

                runOnSampleChange = value;
                OnPropertyChanged();
            }
        }

        public override string ToString()
        {
            // Each flag shows as x when set. For example, alias Time with only sample change on
            // gives "Time - Seq [ ] Act [ ] Smp [x]".
            string x = RunOnSequenceChange ? "x" : " ";
            string y = RunOnActionChange ? "x" : " ";
            string z = RunOnSampleChange ? "x" : " ";
            return Alias + " - Seq [" + x + "] Act [" + y + "] Smp [" + z + "]";
        }

        /// <summary>
        /// Initialized to true, unlike the other two flags, matching the true default for
        /// onSampleChange in SetOptions.
        /// </summary>
        private bool runOnSampleChange = true;
    }
}
