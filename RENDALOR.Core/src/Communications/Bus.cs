/*
 * Models a directed, protocol-tagged connection between two sockets, used as an edge of the
 * communication graph. Its settable properties raise a change notification only when the value
 * actually changes. Both constructors refuse socket pairs that are not compatible with each other
 * by throwing a CommunicationAlert. Cloning builds a new bus over the same or different sockets
 * with the same direction and protocol, and copies the extension properties. Equality is left to
 * the base class.
 */
using RENDALOR.Alerts;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Objects;
using RENDALOR.Runtime;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Unity;

namespace RENDALOR.Communications
{
    [DataContract]
    public class Bus :
        Extensible, 
        IGraphConnection<ISocket, Bus>,
        ICommunicationGraphEntity
    {
        /// <summary>
        /// Source, Target and Direction have private setters and are assigned through their fields
        /// in the constructors, so no change notification is raised while a bus is being built.
        /// </summary>
        private ISocket source;
        [DataMember]
        public ISocket Source
        {
            get { return source; }
            private set
            {
                if (!object.Equals(source, value))
                {
                    source = value;
                    OnPropertyChanged(nameof(Source));
                }
            }
        }

        private ISocket target;
        [DataMember]
        public ISocket Target
        {
            get { return target; }
            private set
            {
                if (!object.Equals(target, value))
                {
                    target = value;
                    OnPropertyChanged(nameof(Target));
                }
            }
        }

        private Direction direction;
        [DataMember]
        public Direction Direction
        {
            get { return direction; }
            private set
            {
                if (direction != value)
                {
                    direction = value;
                    OnPropertyChanged(nameof(Direction));
                }
            }
        }


        private Protocol protocol;
        [DataMember]
        public Protocol Protocol
        {
            get { return protocol; }
            set
            {
                if (!object.Equals(protocol, value))
                {
                    protocol = value;
                    OnPropertyChanged(nameof(Protocol));
                }
            }
        }


        /// <summary>
        /// Starts at -1 until a caller assigns an ordinal.
        /// </summary>
        private int ordinal = -1;
        [DataMember]
        public int Ordinal
        {
            get { return ordinal; }
            set
            {
                if (ordinal != value)
                {
                    ordinal = value;
                    OnPropertyChanged(nameof(Ordinal));
                }
            }
        }

        private bool isDefaultRootConnection = false;
        [DataMember]
        public bool IsDefaultRootConnection
        {
            get { return isDefaultRootConnection; }
            set
            {
                if (isDefaultRootConnection != value)
                {
                    isDefaultRootConnection = value;
                    OnPropertyChanged(nameof(IsDefaultRootConnection));
                }
            }
        }

        /// <summary>
        /// New buses start enabled. Deactivate and Activate only flip this flag, so calling either
        /// one twice raises a single notification.
        /// </summary>
        private bool enabled = true;
        [DataMember]
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    OnPropertyChanged(nameof(Enabled));
                }
            }
        }

        public void Deactivate()
        {
            Enabled = false;
        }

        public void Activate()
        {
            Enabled = true;
        }

        /// <summary>
        /// True when at least one of the socket's protocols is compatible with this bus's protocol.
        /// A socket with no protocols gives false.
        /// </summary>
        public bool IsSocketCompatible(ISocket socket)
        {
            return socket.Protocols.Any(p => p.IsCompatibleWith(this.Protocol));
        }

        public Bus(ISocket source, ISocket target, Direction direction, Protocol protocol, Identifier identifier = null) 
            : base(identifier)
        {
            // The check compares the two sockets with each other. The protocol argument is not
            // consulted here.
            if (!CheckSocketsAreCompatible(source, target))
            {
                throw new CommunicationAlert(AlertLevel.Error, "Communication graph error", "The given protocol is not supported by the sockets");
            }

            this.source = source;
            this.target = target;
            this.protocol = protocol;
            this.direction = direction;

            // When no alias was given, one is built from the socket aliases, e.g. "Pump" and
            // "Valve" give "Pump to Valve". If either alias is empty, the alias stays empty.
            if(string.IsNullOrEmpty(this.Identity.Alias))
            {
                if(!string.IsNullOrEmpty(Source.Identity?.Alias)
                    && !string.IsNullOrEmpty(Target.Identity?.Alias))
                {
                    this.Identity.Alias = Source.Identity.Alias + " to " + Target.Identity.Alias;
                }
            }
        }

        /// <summary>
        /// Copies sockets, protocol and direction only. Ordinal, IsDefaultRootConnection and
        /// Enabled keep their defaults of -1, false and true.
        /// </summary>
        protected Bus(Bus clonee) : base(clonee, false)
        {
            if(!CheckSocketsAreCompatible(clonee.Source, clonee.Target))
            {
                throw new CommunicationAlert(AlertLevel.Error, "Communication graph error", "The given protocol is not supported by the sockets");
            }

            source = clonee.Source;
            target = clonee.Target;

            protocol = clonee.Protocol;
            direction = clonee.Direction;
        }

        private bool CheckSocketsAreCompatible(ISocket source, ISocket target)
        {
            return source.IsCompatibleWith(target);
        }


        /// <summary>
        /// Removes this edge from the given graph, or from the current session's graph when none is
        /// passed.
        /// </summary>
        public virtual void RemoveFromSession(ObjectGraph objectGraph = null, CommunicationGraph communicationGraph = null)
        {
            (communicationGraph ?? Session.Current.CommunicationGraph).RemoveEdge(this);
        }

        /// <summary>
        /// Same sockets, and the identity keeps its guid.
        /// </summary>
        public Bus CloneEdge()
        {
            return CloneEdgeTo(this.Source, this.Target, true);
        }

        /// <summary>
        /// Goes through the public constructor, so the compatibility check runs again for the new
        /// sockets. Ordinal, IsDefaultRootConnection and Enabled are not carried over.
        /// </summary>
        public Bus CloneEdgeTo(ISocket source, ISocket target, bool retainGuid = true)
        {
            var res = new Bus(source, target, this.Direction, this.Protocol, this.Identity.Clone(retainGuid));
            this.CloneExtensionPropertiesTo(res);
            return res;
        }

        /// <summary>
        /// A non-Bus argument becomes null before it reaches the typed overload.
        /// </summary>
        public override bool Equals(object other)
        {
            return this.Equals(other as Bus);
        }

        public bool Equals(Bus other)
        {
            return base.Equals(other);
        }
    }
}
