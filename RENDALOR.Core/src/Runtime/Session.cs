using System;
using System.Runtime.Serialization;
using RENDALOR.Communications;
using RENDALOR.Control;
using RENDALOR.Objects;
using RENDALOR.Timing;
using Unity;

namespace RENDALOR.Runtime
{
    /// <summary>
    /// One working context of the <see cref="Client"/>: the object graph, the communication graph
    /// and the controllers being worked on, with their settings and a running clock.
    /// <see cref="Current"/> is the client's active session.
    /// </summary>
    [DataContract]
    public class Session : Identified, IDisposable
    {
        #region Fields

        private ObjectGraph _objectGraph;
        private CommunicationGraph _communicationGraph;
        private ControlGroup _controlGroup;
        private SessionSettings _settings;
        private bool _isDisposed;

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor the container uses.
        /// </summary>
        [InjectionConstructor]
        public Session()
            : this(string.Empty)
        {
        }

        public Session(string alias)
            : base(alias)
        {
            _objectGraph = new ObjectGraph(null);
            _communicationGraph = new CommunicationGraph();
            _controlGroup = new ControlGroup();
            _settings = Client.Instance?.Container.Resolve<SessionSettings>();
            Timer.Start();
        }

        /// <summary>
        /// Copies the session with its identity; the graphs, controllers and settings are the
        /// same instances as the source's.
        /// </summary>
        protected Session(Session clonee)
            : base(clonee, true)
        {
            _objectGraph = clonee.ObjectGraph;
            _communicationGraph = clonee.CommunicationGraph;
            _controlGroup = clonee.ControlGroup;
            _settings = clonee.Settings;
            Timer.Start();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The active session of the running client, if any.
        /// </summary>
        public static Session Current => Client.Instance?.ActiveSession;

        [DataMember]
        public ObjectGraph ObjectGraph
        {
            get => _objectGraph;
            private set
            {
                if (Equals(_objectGraph, value))
                    return;
                _objectGraph = value;
                OnPropertyChanged(nameof(ObjectGraph));
            }
        }

        [DataMember]
        public CommunicationGraph CommunicationGraph
        {
            get => _communicationGraph;
            private set
            {
                if (Equals(_communicationGraph, value))
                    return;
                _communicationGraph = value;
                OnPropertyChanged(nameof(CommunicationGraph));
            }
        }

        [DataMember]
        public ControlGroup ControlGroup
        {
            get => _controlGroup;
            private set
            {
                if (Equals(_controlGroup, value))
                    return;
                _controlGroup = value;
                OnPropertyChanged(nameof(ControlGroup));
            }
        }

        [DataMember]
        public SessionSettings Settings
        {
            get => _settings;
            set
            {
                if (Equals(_settings, value))
                    return;
                _settings = value;
                OnPropertyChanged(nameof(Settings));
            }
        }

        /// <summary>
        /// Runs from the creation of the session; clocks read the session time from it.
        /// </summary>
        internal RENDALOR_Stopwatch Timer { get; } = new RENDALOR_Stopwatch();

        /// <summary>
        /// A plain session always holds real content.
        /// </summary>
        public virtual bool IsPlaceholder => false;

        #endregion

        #region Methods

        /// <summary>
        /// Called by the client when this session becomes the active one.
        /// </summary>
        public virtual void Activate()
        {
            if (!Timer.IsRunning)
                Timer.Start();
        }

        /// <summary>
        /// Called by the client when another session replaces this one as active.
        /// </summary>
        public virtual void Deactivate()
        {
        }

        public virtual Session Clone()
        {
            return new Session(this);
        }

        public void Dispose()
        {
            if (_isDisposed)
                return;

            _isDisposed = true;

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposeManagedResources)
        {
            if (!disposeManagedResources)
                return;

            _controlGroup?.Dispose();
            Timer.Dispose();
        }

        #endregion
    }
}
