using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Runtime;
using RENDALOR.Spatial;

namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Settings of an <see cref="ObjectGraphAction"/>.
    /// </summary>
    [DataContract]
    public class ObjectGraphActionSettings : SettingsBase, IEquatable<ObjectGraphActionSettings>
    {
        private ObjectGraph graph;
        private GraphOperation operation;
        private MatrixFrame offset;
        /// <summary>
        /// The parent is either this reference or the mechanism below, and each public constructor
        /// fills exactly one of them.
        /// </summary>
        private Reference parent;
        private Mechanism mechanism;
        private IObjectGraphVertex[] children;
        private bool mirrored;

        /// <summary>
        /// Initialize a null instance of settings (only used in deserialization).
        /// </summary>
        [JsonConstructor]
        protected ObjectGraphActionSettings() { }

        /// <summary>
        /// Initialize a clone of another settings.
        /// </summary>
        /// <param name="clonee">The settings to clone.</param>
        protected ObjectGraphActionSettings(ObjectGraphActionSettings clonee) : base(clonee, false)
        {
            graph = clonee.Graph;
            operation = clonee.Operation;
            parent = clonee.Parent;
            children = clonee.Children;
            mechanism = clonee.Mechanism;
            mirrored = clonee.Mirrored;
            // Only the offset is copied; graph, parent, mechanism and the children array are
            // shared with the clonee, so changing an element of Children affects both. A null
            // Offset stays null.
            offset = clonee.Offset?.Clone();
        }

        /// <summary>
        /// Initialize the settings of an <see cref="ObjectGraphAction"/>.
        /// </summary>
        /// <param name="graph">The object graph in which object is to add to or remove from.</param>
        /// <param name="operation">The operation to perform on the graph.</param>
        /// <param name="parent">The reference to the object which is the parent of the object to add or the object to remove.</param>
        /// <param name="mirrored">Whether the side of the reference to the parent object should be mirrored.</param>
        /// <param name="offset">The relative transformation to insert object to.</param>
        /// <param name="children">The children of the object to insert if operation is insert.</param>
        public ObjectGraphActionSettings(ObjectGraph graph, GraphOperation operation, Reference parent, bool mirrored,
            MatrixFrame offset, params IObjectGraphVertex[] children) : this(graph, operation, mirrored, offset, children)
        {
            // Only the parent reference is set; Mechanism stays null. IsValid needs one of the
            // two.
            this.parent = parent;
        }

        /// <summary>
        /// Initialize the settings of an <see cref="ObjectGraphAction"/>.
        /// </summary>
        /// <param name="graph">The object graph in which object is to add to or remove from.</param>
        /// <param name="operation">The operation to perform on the graph.</param>
        /// <param name="parent">The reference to the mechanism which is the parent of the object to add or the object to remove.</param>
        /// <param name="mirrored">Whether the side of the reference to the parent mechanism should be mirrored.</param>
        /// <param name="offset">The relative transformation to insert object to.</param>
        /// <param name="children">The children of the object to insert if operation is insert.</param>
        public ObjectGraphActionSettings(ObjectGraph graph, GraphOperation operation, Mechanism parent, bool mirrored, MatrixFrame offset,
            params IObjectGraphVertex[] children) : this(graph, operation, mirrored, offset, children)
        {
            // Only the mechanism is set; Parent stays null.
            this.mechanism = parent;
        }

        /// <summary>
        /// Initialize the settings of an <see cref="ObjectGraphAction"/>.
        /// </summary>
        /// <param name="graph">The object graph in which object is to add to or remove from.</param>
        /// <param name="operation">The operation to perform on the graph.</param>
        /// <param name="mirrored">Whether the side of the reference to the parent object should be mirrored.</param>
        /// <param name="offset">The relative transformation to insert object to.</param>
        /// <param name="children">The children of the object to insert if operation is insert.</param>
        private ObjectGraphActionSettings(ObjectGraph graph, GraphOperation operation, bool mirrored, MatrixFrame offset,
            params IObjectGraphVertex[] children)
        {
            // The session's current graph is stored as null, so Graph reads null both when no
            // graph was given and when that graph was passed.
            this.graph = ReferenceEquals(graph, Session.Current.ObjectGraph) ? null : graph;
            this.operation = operation;
            // When no children are passed, params gives an empty array, which IsValid rejects.
            this.children = children;
            this.mirrored = mirrored;
            // The caller's offset instance is kept as given, not copied.
            this.offset = offset;
        }

        /// <inheritdoc/>
        [DataMember]
        public ObjectGraph Graph
        {
            get { return graph; }
            set
            {
                // Setters return early on an unchanged value so that no change notification is
                // raised.
                if (Equals(graph, value))
                    return;
                graph = value;

                OnPropertyChanged();
            }
        }

        /// <inheritdoc/>
        [DataMember]
        public GraphOperation Operation
        {
            get { return operation; }
            set
            {
                if (operation == value)
                    return;
                operation = value;

                OnPropertyChanged();
            }
        }

        /// <inheritdoc/>
        [DataMember]
        public MatrixFrame Offset
        {
            get { return offset; }
            set
            {
                if (offset == value)
                    return;
                offset = value;

                OnPropertyChanged();
            }
        }

        /// <inheritdoc/>
        [DataMember]
        public Reference Parent
        {
            get { return parent; }
            set
            {
                if (Equals(parent, value))
                    return;
                parent = value;

                // IsValid depends on Parent, so its change is announced as well.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        /// <inheritdoc/>
        [DataMember]
        public Mechanism Mechanism
        {
            get { return mechanism; }
            set
            {
                if (Equals(mechanism, value))
                    return;
                mechanism = value;

                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        /// <inheritdoc/>
        [DataMember]
        public IObjectGraphVertex[] Children
        {
            get { return children; }
            set
            {
                if (Equals(children, value))
                    return;
                children = value;

                // IsValid depends on Children, so its change is announced as well.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        /// <inheritdoc/>
        [DataMember]
        public bool Mirrored
        {
            get { return mirrored; }
            set
            {
                if (mirrored == value)
                    return;
                mirrored = value;

                OnPropertyChanged();
            }
        }

        /// <inheritdoc />
        public override bool IsValid => (Parent != null || Mechanism != null) && Children != null && Children.Length > 0;

        /// <summary>
        /// Create a copy of the settings.
        /// </summary>
        /// <returns>A deep copy of the settings.</returns>
        public override SettingsBase Clone()
        {
            return new ObjectGraphActionSettings(this);
        }

        #region Equality members

        public bool Equals(ObjectGraphActionSettings other)
        {
            if (other is null)
                return false;
            // Children are compared by array reference, so equal contents in separate arrays
            // compare unequal. Offset and Mirrored do not take part, and Identity does.
            return ReferenceEquals(this, other) ||
                   Equals(Graph, other.Graph) && Operation == other.Operation &&
                   Parent == other.Parent && Mechanism == other.Mechanism &&
                   Identity.Equals(other.Identity) && Equals(Children, other.Children);
        }

        public override bool Equals(object other)
        {
            // Any object that is not of this type becomes null and so compares unequal.
            return Equals(other as ObjectGraphActionSettings);
        }

        public override int GetHashCode()
        {
            // Overflow wraps here rather than throwing. Each step multiplies by the odd constant
            // 397 and mixes in the next field, e.g. a running value of 1 with a null Graph gives
            // 397.
            unchecked
            {
                int hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ (Graph?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (int)Operation;
                hashCode = (hashCode * 397) ^ (Parent?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Mechanism?.GetHashCode() ?? 0);
                // Array hashing is by reference, which keeps the hash consistent with the
                // reference comparison of Children in Equals.
                hashCode = (hashCode * 397) ^ (Children?.GetHashCode() ?? 0);
                return hashCode;
            }
        }

        /// <summary>
        /// The static object.Equals returns true when both sides are null, false when only one is,
        /// and otherwise calls the overridden Equals.
        /// </summary>
        public static bool operator ==(ObjectGraphActionSettings left, ObjectGraphActionSettings right) => Equals(left, right);

        public static bool operator !=(ObjectGraphActionSettings left, ObjectGraphActionSettings right) => !Equals(left, right);

        #endregion
    }
}
