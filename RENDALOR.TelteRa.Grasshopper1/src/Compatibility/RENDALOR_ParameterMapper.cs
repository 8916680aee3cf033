/*
 * Maps .NET value types and Grasshopper goo types to Grasshopper parameter types, and builds
 * configured parameter instances from signatures. Registration adds custom parameter types to Map
 * and registers a proxy for each. PublishParameters then stores one prototype per mapped or
 * discovered parameter type. CreateParameterInstance resolves a type to a parameter type, then
 * emits a fresh object through the component server using the prototype's ComponentGuid, so
 * publishing has to happen before mapped types are created, because reading Prototypes for a
 * missing key throws. Unmapped types fall back to the generic object parameter, and defaults are
 * applied either as persistent data or through IParameter.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using RENDALOR.Control;
using RENDALOR.Display;
using RENDALOR.Helpers;
using RENDALOR.Reflection;
using RENDALOR.TelteRa.Grasshopper1.Reflection;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Display;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.System;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility.Display;
using RENDALOR.Numerics;
using RENDALOR.Spatial;
using RENDALOR.Units;
using static Grasshopper.Instances;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility
{
    /// <summary>
    /// State lives per instance: Map and RegisteredParameterTypes fill at registration, Prototypes
    /// fills at publishing and on fallback, and the generic prototype is built lazily on first use.
    /// </summary>
    internal sealed class RENDALOR_ParameterMapper
    {
        /// <summary>
        /// Stays null until GenericProto is first read.
        /// </summary>
        private IGH_Param _genericProto;

        /// <summary>
        /// Keys the parameter by both its goo wrapper type and the wrapped value type, so a lookup
        /// for either resolves to this parameter.
        /// </summary>
        public bool RegisterParameter<TWrapper,TWrapped>( Parameter<TWrapper, TWrapped> parameter )
            where TWrapper : GH_Goo<TWrapped>, IWrapper, new()
        {
            return RegisterParameter(parameter, typeof(TWrapper), typeof(TWrapped));
        }

        /// <summary>
        /// Keys by the measurement type rather than the unit type, so values of TMeasurement map to
        /// this parameter.
        /// </summary>
        public bool RegisterMeasurementParameter<TWrapper, TMeasurement, TUnit>( MeasurementParameter<TWrapper, TMeasurement, TUnit> parameter)
            where TWrapper : MeasurementWrapper<TMeasurement, TUnit>, new()
            where TMeasurement : Measurement<TUnit,TMeasurement>, new()
            where TUnit : struct, IUnitizedValue
        {
            return RegisterParameter( parameter, typeof(TWrapper), typeof(TMeasurement) );
        }

        private bool RegisterParameter( IGH_DocumentObject parameter, Type wrapperType, Type wrappedType )
        {
            var type = parameter.GetType();
            // Map keys are written only the first time a parameter type is seen, while the proxy
            // is registered on every call. These writes can overwrite built-in entries:
            // registering a parameter that wraps double would replace the Param_Number mapping.
            if ( RegisteredParameterTypes.Add( type ) )
            {
                Map[wrapperType] = type;
                Map[wrappedType] = type;
            }
            return GrasshopperContentManager.RegisterProxy( parameter );
        }

        public void PublishParameters()
        {
            // Map.Values repeats parameter types (several keys lead to Param_Number), so the same
            // type may be published more than once; each later write just replaces the earlier
            // prototype.
            var types = new List<Type>( Map.Count + DiscoveredParameterTypes.Count );
            types.AddRange( Map.Values );
            types.AddRange( DiscoveredParameterTypes );

            foreach ( var type in types )
                PublishParameter(type);
        }

        public void PublishParameter( Type parameterType )
        {
            // Replaces any earlier prototype for this type. The prototype is only ever read for
            // its ComponentGuid.
            Prototypes[parameterType] = (IGH_Param)New.Instance( parameterType );
        }

        /// <summary>
        /// Checks the exact type and then each base class before any interface, so a mapped base
        /// class wins over a mapped interface. Interfaces are tried in GetInterfaces order, and
        /// null comes back when nothing matches. For example, a NurbsCurve finds no entry of its
        /// own, walks up to Rhino.Geometry.Curve, and resolves to Param_Curve.
        /// </summary>
        private Type GetParameterType( Type type )
        {
            // Interfaces are captured up front because the loop below reassigns type along the
            // base chain until it becomes null.
            var interfaces = type.GetInterfaces();
            var i          = 0;
            var success    = false;
            Type parameterType = null;
            while ( type != null )
            {
                success = Map.TryGetValue( type, out parameterType );
                if ( success )
                    break;
                type = type.BaseType;
            }

            if ( !success )
            {
                i = 0;
                while ( i < interfaces.Length )
                {
                    var iType = interfaces[i];
                    success   = Map.TryGetValue( iType, out parameterType );
                    if ( success )
                        break;
                    i++;
                }
            }

            return parameterType;
        }

        /// <summary>
        /// Branch order matters: enum first, then tree structures, then non-dictionary collections,
        /// then single items. For example, a List&lt;int&gt; with ElementType int gives
        /// Param_Integer with list access, and GH_Structure&lt;GH_Number&gt; gives Param_Number
        /// with tree access. A dictionary skips the list branch and is resolved as a single item by
        /// its own type. The enum branch leaves Access at the EnumParameter's own setting.
        /// </summary>
        public IGH_Param CreateParameterInstance( ParameterSignature signature )
        {
            IGH_Param result;
            if ( signature.IsEnum )
            {
                result = new EnumParameter( signature.Type );
            }
            else if ( typeof(IGH_Structure).IsAssignableFrom( signature.Type ) || typeof(IGH_DataTree).IsAssignableFrom( signature.Type ) )
            {
                // The element type of a tree comes from its first generic argument.
                result        = CreateParameterInstance( signature.Type.GenericTypeArguments.FirstOrDefault() );
                result.Access = GH_ParamAccess.tree;
            }
            else if ( signature.IsCollection && !typeof(IDictionary).IsAssignableFrom( signature.Type ) )
            {
                // Falls back to the collection type itself when the signature gives no element
                // type.
                result        = CreateParameterInstance( signature.ElementType ?? signature.Type );
                result.Access = GH_ParamAccess.list;
            }
            else
            {
                result        = CreateParameterInstance( signature.Type );
                result.Access = GH_ParamAccess.item;
            }

            // These values overwrite the type-based name, nickname and description that
            // EmitDefaultParameter sets for unmapped types.
            result.Name        = signature.Name;
            result.NickName    = signature.CondensedName;
            result.Description = signature.Description;
            // A parameter is optional exactly when the signature has a default, and only then is a
            // default applied.
            result.Optional    = signature.HasDefault;
            if ( result.Optional )
                SetDefaultValue( result, signature.Default );

            return result;
        }

        /// <summary>
        /// Null gives null and enums get a new EnumParameter. Unmapped types get the generic
        /// fallback, and mapped types are emitted by the prototype's ComponentGuid, so each call
        /// returns a new object rather than the shared prototype.
        /// </summary>
        private IGH_Param CreateParameterInstance( Type type )
        {
            if ( type == null )
                return null;
            if ( type.IsEnum )
                return new EnumParameter( type );

            var parameterType = GetParameterType( type );
            if ( parameterType == null ) return EmitDefaultParameter( type );

            IGH_Param proto;

            // The generic parameter type is served from the lazily built GenericProto, so it works
            // even when Param_GenericObject was never published.
            if ( parameterType == _defaultParameterType )
                proto = GenericProto;
            else
                proto = Prototypes[parameterType];

            return (IGH_Param)ComponentServer.EmitObject( proto.ComponentGuid );
        }


        private IGH_Param EmitDefaultParameter( Type type )
        {
            // Records the generic prototype under the value type itself, so Prototypes holds keys
            // of both parameter types and value types.
            Prototypes[type] = GenericProto;
            var param = (IGH_Param)ComponentServer.EmitObject( GenericProto.ComponentGuid );
            param.Name = type.Name;
            param.NickName = param.Name;
            // The description is read from the XML documentation of the unmapped type.
            param.Description = DocumentationHelpers.GetXmlDocumentation( type );
            return param;
        }

        private IGH_Param GenericProto => _genericProto ??
                                          (_genericProto = (IGH_Param)New.Instance( _defaultParameterType ));

        /// <summary>
        /// Keys are matched by exact type first; subclasses and interface implementations are
        /// resolved by walking up in GetParameterType. Raw values and their goo wrappers share an
        /// entry, and library types are sent to the nearest built-in parameter, e.g. MatrixFrame,
        /// QuaternionFrame and EulerFrame all become Param_Plane.
        /// </summary>
        internal Dictionary<Type, Type> Map { get; } = new Dictionary<Type, Type>
        {
            { typeof( bool ), typeof( Param_Boolean ) },
            { typeof( GH_Boolean ), typeof( Param_Boolean ) },
            { typeof( DateTime ), typeof( Param_Time ) },
            { typeof( GH_Time ), typeof( Param_Time ) },
            { typeof( Guid ), typeof( Param_Guid ) },
            { typeof( GH_Guid ), typeof( Param_Guid ) },
            { typeof( int ), typeof( Param_Integer ) },
            { typeof( GH_Integer ), typeof( Param_Integer ) },
            { typeof( double ), typeof( Param_Number ) },
            { typeof( GH_Number ), typeof( Param_Number ) },
            { typeof( string ), typeof( Param_String ) },
            { typeof( GH_String ), typeof( Param_String ) },
            { typeof( Rhino.Geometry.Arc ), typeof( Param_Arc ) },
            { typeof( GH_Arc ), typeof( Param_Arc ) },
            { typeof( Rhino.Geometry.Box ), typeof( Param_Box ) },
            { typeof( GH_Box ), typeof( Param_Box ) },
            { typeof( Rhino.Geometry.Brep ), typeof( Param_Brep ) },
            { typeof( GH_Brep ), typeof( Param_Brep ) },
            { typeof( Rhino.Geometry.Circle ), typeof( Param_Circle ) },
            { typeof( GH_Circle ), typeof( Param_Circle ) },
            { typeof( Rhino.Geometry.Curve ), typeof( Param_Curve ) },
            { typeof( GH_Curve ), typeof( Param_Curve ) },
            { typeof( Rhino.Geometry.Polyline ), typeof( Param_Curve ) },
            { typeof( Rhino.Geometry.Plane ), typeof( Param_Plane ) },
            { typeof( GH_Plane ), typeof( Param_Plane ) },
            { typeof( MatrixFrame ), typeof( Param_Plane ) },
            { typeof( QuaternionFrame ), typeof( Param_Plane ) },
            { typeof( EulerFrame ), typeof( Param_Plane ) },
            { typeof( Rhino.Geometry.Line ), typeof( Param_Line ) },
            { typeof( GH_Line ), typeof( Param_Line ) },
            { typeof( Rhino.Geometry.Mesh ), typeof( Param_Mesh ) },
            { typeof( GH_Mesh ), typeof( Param_Mesh ) },
            { typeof( RENDALOR.Spatial.Mesh ), typeof( Param_Mesh ) },
            { typeof( Rhino.Geometry.MeshFace ), typeof( Param_MeshFace ) },
            { typeof( GH_MeshFace ), typeof( Param_MeshFace ) },
            { typeof( RENDALOR.Spatial.MeshFace ), typeof( Param_MeshFace ) },
            { typeof( Rhino.Geometry.Point3d ), typeof( Param_Point ) },
            { typeof( GH_Point ), typeof( Param_Point ) },
            { typeof( Rectangle ), typeof( Param_Rectangle ) },
            { typeof( GH_Rectangle ), typeof( Param_Rectangle ) },
            { typeof( Rhino.Geometry.Surface ), typeof( Param_Surface ) },
            { typeof( GH_Surface ), typeof( Param_Surface ) },
            { typeof( Rhino.Geometry.Vector3d ), typeof( Param_Vector ) },
            { typeof( GH_Vector ), typeof( Param_Vector ) },
            { typeof( Vector3D ), typeof( ScalableVectorParameter ) },
            { typeof( Rhino.Geometry.Interval ), typeof( Param_Interval ) },
            { typeof( GH_Interval ), typeof( Param_Interval ) },
            { typeof( AbsoluteInterval ), typeof( Param_Interval ) },
            { typeof( GH_Matrix ), typeof( Param_Matrix ) },
            { typeof( Rhino.Geometry.Transform ), typeof( Param_Transform ) },
            { typeof( GH_Transform ), typeof( Param_Transform ) },
            { typeof( Color ), typeof( Param_Colour ) },
            { typeof( GH_Colour ), typeof( Param_Colour ) },
            { typeof( Rhino.Display.DisplayMaterial ), typeof( Param_OGLShader ) },
            { typeof( GH_Material ), typeof( Param_OGLShader ) },
            { typeof( MeshDisplayStyle ), typeof( Param_OGLShader ) },
            { typeof( Controller ), typeof( ControllerParameter ) }
        };

        /// <summary>
        /// Types added here are published alongside Map's values. The concurrent bag lets them be
        /// added from several threads.
        /// </summary>
        internal ConcurrentBag<Type> DiscoveredParameterTypes { get; } = new ConcurrentBag<Type>();
        /// <summary>
        /// Lets each parameter type write its Map keys once, however many times it is registered.
        /// </summary>
        private HashSet<Type> RegisteredParameterTypes { get; } = new HashSet<Type>();

        private Dictionary<Type, IGH_Param> Prototypes { get; } = new Dictionary<Type, IGH_Param>();

        /// <summary>
        /// Fallback for any type that neither GetParameterType nor an enum check can resolve.
        /// </summary>
        private readonly Type _defaultParameterType = typeof( Param_GenericObject );

        /// <summary>
        /// A null value leaves the parameter untouched. Every exception, including failed casts, is
        /// swallowed, so a bad default leaves the parameter without a default, or with its
        /// persistent data already cleared.
        /// </summary>
        internal void SetDefaultValue( IGH_Param parameter, object value )
        {
            try
            {
                if ( value == null ) return;
                var signatureParam = parameter as IParameter;

                // List and tree access, and parameters without the signature interface, store the
                // default as persistent data; other item access stores it through the signature
                // interface further down.
                if ( parameter.Access != GH_ParamAccess.item || signatureParam == null )
                {
                    if ( parameter is Param_String stringParam )
                    {
                        // Clearing first makes the default replace any existing persistent data
                        // rather than add to it.
                        stringParam.Script_ClearPersistentData();
                        stringParam.SetPersistentData( (string)value );
                    }
                    else if ( parameter is Param_Integer intParam )
                    {
                        intParam.Script_ClearPersistentData();
                        // Unboxing needs a boxed int exactly; a long or double throws here and is
                        // swallowed below.
                        intParam.SetPersistentData( (int)value );
                    }
                    else if ( parameter is Param_Number numberParam )
                    {
                        numberParam.Script_ClearPersistentData();
                        numberParam.SetPersistentData(Convert.ToDouble( value ) );
                    }
                    else if ( parameter is Param_Boolean boolParam )
                    {
                        boolParam.Script_ClearPersistentData();
                        boolParam.SetPersistentData( (bool)value );
                    }
                    else if ( parameter is Param_Plane planeParam )
                    {
                        planeParam.Script_ClearPersistentData();
                        planeParam.SetPersistentData( (Rhino.Geometry.Plane)value );
                    }
                    else
                    {
                        // Other parameter types are reached through dynamic binding, which throws
                        // if the type lacks these members or does not accept the value.
                        dynamic p = parameter;
                        p.Script_ClearPersistentData();
                        p.SetPersistentData( value );
                    }
                    return;
                }

                object result;
                if (parameter is EnumParameter eP)
                {
                    // Enum values are wrapped in an EnumWrapper of the parameter's enumeration
                    // type; the cast throws if value is not an enum.
                    result = new EnumWrapper( eP.EnumerationType ) { Value = ( Enum )value };
                }
                else
                {
                    result = value;
                }
                // Only parameters that implement IParameter reach here.
                signatureParam.SetDefaultValue( result );
            }
            catch ( Exception )
            {
            }
        }
    }
}
