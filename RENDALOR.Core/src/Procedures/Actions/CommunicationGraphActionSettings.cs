/*
 * Holds the parameters of an action on a communication graph: the graph, the operation to apply, a
 * protocol, and the parent and child sockets involved. Each value sits in a private field behind a
 * property whose setter skips unchanged values and raises change notifications, announcing IsValid
 * first whenever a value it reads changes. Instances are built from values, from JSON through the
 * protected parameterless constructor followed by property assignment, or copied through Clone,
 * and they compare and hash over the same members.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Communications;
using RENDALOR.Reflection;
using Newtonsoft.Json;

namespace RENDALOR.Procedures.Actions
{
    /// <inheritdoc />
    /// <summary>
    /// The settings of a communication graph action
    /// </summary>
    [DataContract]
    public class CommunicationGraphActionSettings : SettingsBase, IEquatable<CommunicationGraphActionSettings>
    {
        #region Fields

        /// <summary>
        /// The constructors write these fields directly, so no change notifications are raised
        /// while an instance is being built.
        /// </summary>
        private CommunicationGraph _graph;
        private GraphOperation _graphOperation;
        private ISocket _parent;
        private Protocol _protocol;
        private ISocket[] _children;

        #endregion

        #region Constructors

        /// <inheritdoc />
        /// <summary>
        /// This constructor enables deserialization of previously serialized settings.
        /// </summary>
        [JsonConstructor]
        protected CommunicationGraphActionSettings()
        {
        }

        /// <summary>
        /// Copies the settings of another instance.
        /// </summary>
        /// <param name="clonee"></param>
        protected CommunicationGraphActionSettings(CommunicationGraphActionSettings clonee) : base(clonee, false)
        {
            // The copy reads through the public properties and assigns references, so the Children
            // array is shared with the clonee and changing one of its slots shows through both
            // instances.
            _graph = clonee.Graph;
            _graphOperation = clonee.Operation;
            _protocol = clonee.Protocol;
            _parent = clonee.Parent;
            _children = clonee.Children;
        }

        /// <inheritdoc />
        /// <summary>
        /// Creates the settings from their values.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="operation">The operation.</param>
        /// <param name="protocol"></param>
        /// <param name="parent">The parent.</param>
        /// <param name="children">The children.</param>
        public CommunicationGraphActionSettings(
            CommunicationGraph graph,
            GraphOperation operation,
            Protocol protocol,
            ISocket parent,
            params ISocket[] children)
        {
            // The params array is stored as passed: calling with no children stores an empty
            // array, while passing null explicitly stores null.
            _graph = graph;
            _graphOperation = operation;
            _protocol = protocol;
            _parent = parent;
            _children = children;
        }

        #endregion

        #region Properties, Indexers

        /// <summary>
        /// Gets or sets the graph.
        /// </summary>
        /// <value>
        /// The graph.
        /// </value>
        [DataMember]
        public CommunicationGraph Graph
        {
            get => _graph;
            set
            {
                // The static object.Equals handles null, so assigning null over null, or the same
                // instance again, raises nothing.
                if (Equals(_graph, value)) return;
                _graph = value;
                // IsValid depends on Graph, so listeners are told it may have changed before the
                // Graph notification itself.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(Graph));
            }
        }

        [DataMember]
        public GraphOperation Operation
        {
            get => _graphOperation;
            set
            {
                if (_graphOperation == value) return;
                _graphOperation = value;
                OnPropertyChanged(nameof(Operation));
            }
        }

        [DataMember]
        public ISocket Parent
        {
            get => _parent;
            set
            {
                if (Equals(_parent, value)) return;
                _parent = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(Parent));
            }
        }

        [DataMember]
        public Protocol Protocol
        {
            get => _protocol;
            set
            {
                if (Equals(_protocol, value)) return;
                _protocol = value;
                OnPropertyChanged(nameof(Protocol));
            }
        }

        [DataMember]
        public ISocket[] Children
        {
            get => _children;
            set
            {
                // Arrays compare by reference here, so assigning a new array holding the same
                // sockets still counts as a change and raises both notifications.
                if (Equals(_children, value)) return;
                _children = value;
                // IsValid needs a non-null Graph plus either a Parent or at least one child; for
                // example, a graph with Parent null and an empty Children array is invalid, and
                // adding one socket to Children makes it valid.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(Children));
            }
        }

        /// <inheritdoc />
        public override bool IsValid => !(Graph is null) && (Parent != null || (Children?.Any() ?? false));

        #endregion

        #region Public Methods

        /// <inheritdoc />
        public override SettingsBase Clone() => new CommunicationGraphActionSettings(this);

        #endregion

        #region IEquatable

        /// <inheritdoc />
        public bool Equals(CommunicationGraphActionSettings other)
        {
            // Null is never equal, and the same instance is equal without comparing members.
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Members are compared with the static Equals except Operation, which is compared
            // directly; Children compares by array reference, so two settings holding distinct
            // arrays of the same sockets are unequal.
            return Equals(Identity, other.Identity) && Equals(Graph, other.Graph) &&
                   Operation.Equals(other.Operation) && Equals(Parent, other.Parent) &&
                   Equals(Protocol, other.Protocol) && Equals(Children, other.Children);
        }

        /// <inheritdoc />
        public override bool Equals(object other) => Equals(other as CommunicationGraphActionSettings);

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // Starts from the base hash and folds in each member with the same
                // multiply-by-397-then-XOR step, using Operation's integer value; null members
                // contribute 0, and the unchecked block lets the multiplication wrap instead of
                // throwing on overflow.
                var hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ (Graph != null ? Graph.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int) Operation;
                hashCode = (hashCode * 397) ^ (Parent != null ? Parent.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Protocol != null ? Protocol.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Children != null ? Children.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>Determines if two instances are equal.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>True, if the objects are equal; otherwise, false.</returns>
        public static bool operator ==(CommunicationGraphActionSettings left, CommunicationGraphActionSettings right)
        {
            // object.Equals handles null on either side and otherwise calls the overridden
            // Equals(object), so this operator never calls itself.
            return Equals(left, right);
        }

        /// <summary>Determines if two instances are not equal.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>True, if the objects are not equal; otherwise, false.</returns>
        public static bool operator !=(CommunicationGraphActionSettings left, CommunicationGraphActionSettings right)
        {
            return !Equals(left, right);
        }
        
        #endregion
    }
}
