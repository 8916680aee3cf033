/*
 * Maps signal quantization values to lowercase text and defines a serializable socket state
 * holding one value, which raises change notifications under two property names whenever that
 * value changes.
 */
using RENDALOR.Alerts;
using RENDALOR.Communication;
using RENDALOR.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RENDALOR.Communications
{
	public static class SignalQuantizationDescriptions
	{
		public static string Description( this SignalQuantization enumeration )
		{
			switch ( enumeration )
			{
				case SignalQuantization.Analog: return "analog";
				case SignalQuantization.Digital: return "digital";
                // Any other enum value yields null instead of throwing.
                default: return null;
			}
		}
	}

	[System.Runtime.Serialization.DataContract]
	public class SocketState : StateBase< ISocket >, ISocketState
	{
		public SocketState( ISocket socket, IEnumerable< Alert > notifications = null, DateTime? timestamp = null ) : base( socket, null, notifications, timestamp ) { }

		[System.Runtime.Serialization.DataMember]
		public object Value
		{
			get { return value; }
			protected set
			{
				// Setting an equal value raises no notifications; object.Equals also handles null
				// on either side.
				if ( !object.Equals( this.value, value ) )
				{
					this.value = value;
					OnPropertyChanged( nameof( Value ) );
					// The second name is interface-qualified, matching the explicit
					// ISocketState.Value member below.
					OnPropertyChanged( "RENDALOR.Communications." + nameof( ISocketState ) + "." + nameof( Value ) );
				}
			}
		}
		private object value;

		object ISocketState.Value
		{
			get { return this.Value; }
		}

		ISocket IState<ISocket>.Source
		{
			get { return Source; }
		}

		bool IState<ISocket>.TryAssign( ISocket item )
		{
			return TryAssign( item );
		}

		public override bool TryAssign( ISocket item )
		{
			return true;
		}
    }
}
