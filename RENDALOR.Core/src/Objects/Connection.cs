/*
 * Defines a graph edge that links a Reference source to a target vertex, with a frame on each side
 * and endpoint and socket flags. Create builds or replaces such an edge in the current session's
 * object graph and returns it through the cached instance. GetProperties reads an edge back into
 * separate outputs. The clone methods rebuild the edge on given ends, carrying over its frames,
 * flags and extension properties.
 */
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR;
using RENDALOR.Runtime;
using RENDALOR.Alerts;
using RENDALOR.Resources;
using RENDALOR.Spatial;
using System.Security.Permissions;
using RENDALOR.Reflection.Attributes;
using Newtonsoft.Json;
namespace RENDALOR.Objects
{
	[DataContract]
	public class Connection : ObjectGraphEdgeBase
	{

		#region Command bindings #########################################################################################

		/// <summary>
		/// With inWorld true, the frame is made relative to the source's world location; a null
		/// frame becomes the identity. Create always marks the edge as a socket and passes no
		/// target frame, so the constructor supplies a new MatrixFrame.
		/// </summary>
		[Function("{6282C41C-3471-4802-A715-894BA43EF32A}", "Connection", "Connection", "", 0, "", false)]
		[FunctionSet("d4430cdd-c617-4efa-9a8c-edb107554a1e", "Connection", "Connection", "Creates a fixed connection between two parts.", 2, "")]
		[FunctionSuite("{95170D8A-703C-46E1-AC7F-3007B6727493}")]
		public static void Create([Hidden, Cached(true)]ref IObjectGraphEdge instance, [Default("Connection")]string alias, Reference from, [Default(null)]Reference to, [Default(null)]MatrixFrame frame,[Default(true)]bool inWorld, [Default(false)]bool isEndpoint, [Rendered]out Connection connection)
		{
			// create service entity
			var serviceEntity = new Identifier(alias);

			// Create the connection object as specified
			if (instance != null) // Re-use this identity and update it if the instance already exists
			{
				// Reusing the old identity keeps the rebuilt edge under the same identifier, while
				// the alias is still updated.
				serviceEntity = instance.Identity;
				serviceEntity.Alias = alias;
			}

			// Move to must be relative to parent
			MatrixFrame localFrame = frame != null
				? (inWorld ? frame.RelativeTo(from.LocationInWorld()) : frame)
				: MatrixFrame.Identity;

			// The actual *connection* between two things (z.B, A to B)
			connection = new Connection(from, to, localFrame, null, serviceEntity, isEndpoint, true);
			// The previous edge is removed before the new one is added, so the graph does not hold
			// two edges with this identity.
			if (instance != null) Session.Current.ObjectGraph.RemoveEdge(instance); // Remove the connection if we have one
			if (to != null) Session.Current.ObjectGraph.ExpireFrom(to);
			Session.Current.ObjectGraph.AddEdge(connection);

			instance = connection;
		}

		#endregion

		public static void GetProperties(Connection connection, out IObjectGraphVertex source, out IObjectGraphVertex target, out MatrixFrame locationOnSource, out MatrixFrame locationOnTarget, out MatrixFrame targetLocationInParent, out bool isDefaultRootConnection, out bool isSocket, out bool isEndpoint)
		{
			source = null;
			target = null;
			locationOnSource = null;
			locationOnTarget = null;
			targetLocationInParent = null;
			isDefaultRootConnection = false;
			isEndpoint = false;
			isSocket = false;
			// A null connection yields null vertices and frames and all flags false.
			if (connection == null) return;
			ObjectGraph.GetEdgeProperties(connection, out source, out target, out locationOnSource, out locationOnTarget, out targetLocationInParent, out isDefaultRootConnection);
			isSocket = connection.IsSocket;
			isEndpoint = connection.IsEndPoint;
		}

		[JsonConstructor]
		public Connection(Reference source, IObjectGraphVertex target, MatrixFrame locationOnSource = null, MatrixFrame locationOnTarget = null, Identifier identifier = null, bool endPoint = false, bool socket = false) : base(identifier)
		{
			Source = source;
			// A null target becomes a Placeholder, so Target is never null afterwards.
			Target = target ?? new Placeholder();
			LocationOnSource = locationOnSource ?? new MatrixFrame();
			LocationOnTarget = locationOnTarget ?? new MatrixFrame();
			// The name is derived only when this edge has no alias and both ends have one, e.g.
			// "Arm" and "Base" give "Arm to Base".
			if (string.IsNullOrEmpty(Identity.Alias) && !string.IsNullOrEmpty(Source.Identity?.Alias) && !string.IsNullOrEmpty(Target.Identity?.Alias)) Identity.Alias = Source.Identity.Alias + " to " + Target.Identity.Alias;
			_endPoint = endPoint;
			_socket = socket;
			// The check compares against the raw target argument, so a null target never trips it.
			if (source == target) throw new ArgumentInvalidAlert(AlertTopics.Modeling, AlertLevel.Error, "Connection made between object and itself.", "An object cannot be connected to itself.");
		}

		private bool _endPoint;
		[DataMember]
		public bool IsEndPoint
		{
			get => _endPoint;
			protected set
			{
				// Setting the same value raises no change notification.
				if (_endPoint == value) return;
				_endPoint = value;

				OnPropertyChanged(nameof(IsEndPoint));
			}
		}

		private bool _socket;

		[DataMember]
		public bool IsSocket
		{
			get => _socket;
			protected set
			{
				if (_socket== value) return;
				_socket = value;

				OnPropertyChanged(nameof(IsSocket));
			}
		}

		public override IObjectGraphEdge CloneEdge()
		{
			// Same ends and the default retainGuid of true, so the clone keeps this identity's
			// guid.
			return CloneEdgeTo(Source, Target);
		}

		public override IObjectGraphEdge CloneEdgeTo(IObjectGraphVertex source, IObjectGraphVertex target, bool retainGuid = true)
		{
			// Only a Reference source is accepted, because the constructor takes the source as a
			// Reference.
			if (source is Reference sourceRef == false) throw new ArgumentInvalidAlert("Connection cloning failed.", nameof(source));
			var clone = new Connection(sourceRef, target, LocationOnSource, LocationOnTarget, Identity.Clone(retainGuid), IsEndPoint, IsSocket);
			CloneExtensionPropertiesTo(clone);
			return clone;
		}
	}
}
