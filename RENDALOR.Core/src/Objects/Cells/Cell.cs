using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Communications;
using RENDALOR.Catalogs;
using RENDALOR.Control;
using RENDALOR.Extensibility;
using RENDALOR.Serialization;

namespace RENDALOR.Objects.Cells
{
    [DataContract]
    public class Cell : Extensible, IDisposable, ICataloguable, ICloneable<Cell>
    {
        /// <summary>
        /// The UID of the operation the deserializing needs to execute.
        /// </summary>
        public const string DeserializeCellSet = "{55E2B2CA-C97F-423E-8E71-8247EDBDE45F}";

        /// <summary>
        /// Creates an instance of Cell from the set of provided parameters.
        /// </summary>
        /// <param name="alias">Alias what the created instance of type <see cref="Cell"/> will be called.</param>
        /// <param name="controller">The set of controllers to append to the <see cref="Controllers"/> collection.</param>
        /// <param name="signal">The set of signals to append to the <see cref="Signals"/> collection.</param>
        /// <param name="reference">The set of references to append to the <see cref="References"/> collection.</param>
        /// <param name="part">The set of parts to append to the <see cref="Parts"/> collection.</param>
        /// <param name="mechanism">The set of mechanisms to append to the <see cref="Mechanisms"/> collection.</param>
        /// <param name="procedure">The set of procedures to append to the <see cref="Procedures"/> collection.</param>
        /// <param name="cell">An instance of type <see cref="Cell"/> representing the set of provided parameter values.</param>
        public static void Create([Default("My Cell")] string alias,
            [Default] List<RENDALOR.Control.Controller> controller,
            [Default] List<ElectricSignal> signal,
            [Default] List<Reference> reference,
            [Default] List<Part> part,
            [Default] List<Mechanism> mechanism,
            [Default] List<Procedure> procedure,
            out Cell cell)
        {
            // Graphs are borrowed from the active session, so a cell created with no session has
            // null graphs. Place and GetProperties read their vertices without a null check.
            cell = new Cell(alias);

            cell.ObjectGraph = Session.Current?.ObjectGraph;
            cell.CommunicationGraph = Session.Current?.CommunicationGraph;

            // A null list leaves its collection empty. Items are appended without any check for
            // duplicates.
            if (controller != null) cell.Controllers.AddRange(controller);
            if (signal != null) cell.Signals.AddRange(signal);
            if (reference != null) cell.References.AddRange(reference);
            if (part != null) cell.Parts.AddRange(part);
            if (mechanism != null) cell.Mechanisms.AddRange(mechanism);
            if (procedure != null) cell.Procedures.AddRange(procedure);
        }

        /// <summary>
        /// Adds the specified instance of type <see cref="Cell"/> to the state of the active <see cref="Session"/>
        /// </summary>
        /// <param name="instance">The instance of type <see cref="Cell"/> for which to populate the output variables.</param>
        /// <param name="root">The vertex that need to be considered as the root of <see cref="instance"/> in case a new object-graph is requested to be created.</param>
        public static void Place([Hidden][FromCatalog("cell")][Cached] ref Cell instance,
            [Default] Reference root,
            [Rendered] out List<IObjectGraphVertex> objectGraph,
            [Rendered] out List<RENDALOR.Communications.ISocket> communicationGraph,
            [Rendered] out List<ElectricSignal> signal,
            [Rendered] out List<Reference> reference,
            [Rendered] out List<Part> part,
            [Rendered] out List<RENDALOR.Control.Controller> controller,
            [Rendered] out List<Mechanism> mechanism,
            [Rendered] out List<Procedure> procedure)
        {
            if (instance == null) 
                throw new ArgumentMissingAlert(AlertTopics.Argument, AlertLevel.Error,
                    "Cell Instantiation Failed", "No preset is selected.");

            // Detaches the cell's own graphs from whatever session holds them, so the AddSubGraph
            // calls below do not attach them a second time.
            instance.RemoveFromSession();

            // Add its graphs to the session it's being placed in. A graph the cell shares with the
            // session is already there.
            if (instance.ObjectGraph != null && !object.Equals(Session.Current.ObjectGraph, instance.ObjectGraph))
                Session.Current.ObjectGraph.AddSubGraph(instance.ObjectGraph, root ?? Session.Current.ObjectGraph.Root);
            // With no root given, the object graph hangs under the session's root vertex.
            if (instance.CommunicationGraph != null && !object.Equals(Session.Current.CommunicationGraph, instance.CommunicationGraph))
                Session.Current.CommunicationGraph.AddSubGraph(instance.CommunicationGraph);

            controller = instance?.Controllers;
            signal = instance?.Signals;
            reference = instance?.References;
            part = instance?.Parts;
            mechanism = instance?.Mechanisms;
            procedure = instance?.Procedures;

            // Vertices are copied into new lists, so later graph edits do not change these
            // outputs. The item collections above are the cell's live lists.
            objectGraph = instance.ObjectGraph.Vertices.ToList();
            communicationGraph = instance.CommunicationGraph.Vertices.ToList();

            // Trigger status update on procedures if any has been added along.
            if (procedure?.Count > 0)
                foreach (var proc in procedure)
                    proc.UpdateSimulationGraph(false, default(Procedure));

        }

        public static void Read(string path, 
            [Default] Reference root,
            [Default(false)] bool read, out string log,
            [Rendered] out List<IObjectGraphVertex> objectGraph,
            [Rendered] out List<RENDALOR.Communications.ISocket> communicationGraph,
            [Rendered] out List<ElectricSignal> signal,
            [Rendered] out List<Reference> reference,
            [Rendered] out List<Part> part,
            [Rendered] out List<RENDALOR.Control.Controller> controller,
            [Rendered] out List<Mechanism> mechanism,
            [Rendered] out List<Procedure> procedure)
        {
            // Every output is set first, so the method returns cleanly when read is false and
            // nothing is placed.
            log = null;

            objectGraph = null;
            communicationGraph = null;
            signal = null;
            reference = null;
            part = null;
            controller = null;
            mechanism = null;
            procedure = null;

            Cell cell;
            // The result of TryRead is not checked. If reading fails, cell stays unset and Place
            // raises its "No preset is selected" alert.
            Serialization.Helpers.TryRead(path, out cell, out log, true);

            // Reading alone only reports the log. The cell reaches the session only when read is
            // true.
            if (read)
                Place(ref cell, root, out objectGraph, out communicationGraph,
                    out signal, out reference, out part, out controller, out mechanism, out procedure);
        }

        public static void GetProperties(ref Cell instance,
            [Rendered] out List<IObjectGraphVertex> objectGraph,
            [Rendered] out List<RENDALOR.Communications.ISocket> communicationGraph,
            [Rendered] out List<ElectricSignal> signal,
            [Rendered] out List<Reference> reference,
            [Rendered] out List<Part> part,
            [Rendered] out List<RENDALOR.Control.Controller> controller,
            [Rendered] out List<Mechanism> mechanism,
            [Rendered] out List<Procedure> procedure)
        {
            if (instance == null)
                throw new ArgumentMissingAlert(AlertTopics.Argument, AlertLevel.Error,
                    "Cell Instantiation Failed", "No preset is selected.");

            // The graphs are read but not attached to the session here, unlike in Place.
            objectGraph = instance.ObjectGraph.Vertices.ToList();
            communicationGraph = instance.CommunicationGraph.Vertices.ToList();

            controller = instance?.Controllers;
            signal = instance?.Signals;
            reference = instance?.References;
            part = instance?.Parts;
            mechanism = instance?.Mechanisms;

            procedure = instance?.Procedures;
        }

        /// <summary>
        /// Json.NET uses this constructor, so the identity may be null during deserialization.
        /// </summary>
        [JsonConstructor]
        public Cell(Identifier identity = null) : base(identity)
        {

        }

        public Cell(string alias) : this(new Identifier(alias))
        {

        }

        #region Properties

        /// <summary>
        /// Order -4 and -3 write the two graphs ahead of the other members, with the object graph
        /// first.
        /// </summary>
        private ObjectGraph objectGraph;
        /// <summary>
        /// Gets the object-graph associated with this instance of type <see cref="Cell"/>.
        /// </summary>
        [JsonProperty(Order = -4)]
        public ObjectGraph ObjectGraph
        {
            get { return objectGraph;}
            private set
            {
                // Assigning the same graph again raises no change notification. This rule holds
                // for every setter below.
                if(object.Equals(objectGraph, value)) return;
                objectGraph = value;
                OnPropertyChanged(nameof(ObjectGraph));
            }
        }

        private CommunicationGraph communicationGraph;
        /// <summary>
        /// Gets the communication-graph associated with this instance of type <see cref="Cell"/>.
        /// </summary>
        [JsonProperty(Order = -3)]
        public CommunicationGraph CommunicationGraph
        {
            get { return communicationGraph; }
            private set
            {
                if (object.Equals(communicationGraph, value)) return;
                communicationGraph = value;
                OnPropertyChanged(nameof(CommunicationGraph));
            }
        }

        private List<RENDALOR.Control.Controller> controllers = new List<RENDALOR.Control.Controller>();
        /// <summary>
        /// Gets the collection of controllers that are associated with this instance of type <see cref="Cell"/>.
        /// </summary>
        [DataMember]
        public List<RENDALOR.Control.Controller> Controllers
        {
            get { return controllers; }
            private set
            {
                if (object.Equals(controllers, value)) return;
                controllers = value;
                OnPropertyChanged(nameof(Controllers));
            }
        }

        private List<ElectricSignal> signals = new List<ElectricSignal>();
        /// <summary>
        /// Gets the collection of signals that are associated with this instance of type <see cref="Cell"/>.
        /// </summary>
        [DataMember]
        public List<ElectricSignal> Signals
        {
            get { return signals; }
            private set
            {
                if (object.Equals(signals, value)) return;
                signals = value;
                OnPropertyChanged(nameof(Signals));
            }
        }

        private List<Reference> references = new List<Reference>();
        /// <summary>
        /// Gets the collection of references that are associated with this instance of type <see cref="Cell"/>.
        /// </summary>
        [DataMember]
        public List<Reference> References
        {
            get { return references; }
            private set
            {
                if (object.Equals(references, value)) return;
                references = value;
                OnPropertyChanged(nameof(References));
            }
        }

        private List<Part> parts = new List<Part>();
        /// <summary>
        /// Gets the collection of parts that are associated with this instance of type <see cref="Cell"/>.
        /// </summary>
        [DataMember]
        public List<Part> Parts
        {
            get { return parts; }
            private set
            {
                if (object.Equals(parts, value)) return;
                parts = value;
                OnPropertyChanged(nameof(Parts));
            }
        }

        private List<Mechanism> mechanisms = new List<Mechanism>();
        /// <summary>
        /// Gets the collection of mechanisms that are associated with this instance of type <see cref="Cell"/>.
        /// </summary>
        [DataMember]
        public List<Mechanism> Mechanisms
        {
            get { return mechanisms; }
            private set
            {
                if (object.Equals(mechanisms, value)) return;
                mechanisms = value;
                OnPropertyChanged(nameof(Mechanisms));
            }
        }

        private List<Procedures.Procedure> procedures = new List<Procedure>();
        /// <summary>
        /// Gets the collection of procedures that are associated with this instance of type <see cref="Cell"/>.
        /// </summary>
        [DataMember]
        public List<Procedure> Procedures
        {
            get { return procedures; }
            private set
            {
                if (object.Equals(procedures, value)) return;
                procedures = value;
                OnPropertyChanged(nameof(Procedures));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Makes a deep copy by round-tripping the cell through compressed JSON in a temp file.
        /// Each clone gets its own graphs and items, and the serialization hooks below run during
        /// the write.
        /// </summary>
        public new Cell Clone()
        {
            Cell clone;

            string serialization = System.IO.Path.GetTempFileName();

            try
            {
                System.IO.File.WriteAllBytes(serialization, SerializationHelpers.SerializeJsonAndCompress(this));
                clone = SerializationHelpers.DeserializeCompressedJson<Cell>(serialization);
            }
            finally
            {
                // The temp file is deleted even when serialization or deserialization throws.
                System.IO.File.Delete(serialization);
            }

            return clone;
        }
        ICataloguable ICloneable<ICataloguable>.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Every mechanism's MaintainSessionGraph is switched off while the cell is written, and
        /// its earlier value is kept per mechanism.
        /// </summary>
        [OnSerializing]
        private void PrepareSerialization(StreamingContext context)
        {
            if (Mechanisms?.Count > 0)
            {
                _maintainedSessionGraph = new Dictionary<Mechanism, bool>();

                foreach (var mechanism in Mechanisms)
                {
                    _maintainedSessionGraph[mechanism] = mechanism.MaintainSessionGraph;
                    // Turning the flag off keeps serialization from touching the session graph
                    // through the mechanism.
                    mechanism.MaintainSessionGraph = false;
                }
            }
        }

        /// <summary>
        /// Restores each flag saved by PrepareSerialization. The lookup throws if a mechanism was
        /// added to Mechanisms between the two hooks, because that mechanism has no saved entry.
        /// </summary>
        [OnSerialized]
        private void TerminateSerialization(StreamingContext context)
        {
            if(Mechanisms?.Count > 0)
            {
                foreach (var mechanism in Mechanisms)
                    mechanism.MaintainSessionGraph = _maintainedSessionGraph[mechanism];

                // The map is cleared so that mechanism references are not held between
                // serializations.
                _maintainedSessionGraph = null;
            }
        }

        private Dictionary<Mechanism, bool> _maintainedSessionGraph;

        public virtual void RemoveFromSession(ObjectGraph objectGraph = null, CommunicationGraph communicationGraph = null)
        {
            // Without an active session there is nothing to detach from.
            if (Session.Current == null) return;

            // A cell may share the session's own graph. That graph is left alone so the session is
            // never removed from itself.
            if (!object.Equals(Session.Current.ObjectGraph, this.ObjectGraph))
                this.ObjectGraph?.RemoveFromSession();
            if (!object.Equals(Session.Current.CommunicationGraph, this.CommunicationGraph))
                this.CommunicationGraph?.RemoveFromSession();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected bool IsBeingDisposed = false;
        /// <summary>
        /// The flag only marks that disposal is underway. Nothing here stops a second call from
        /// disposing the graphs again.
        /// </summary>
        protected void Dispose(bool disposeManagedResources)
        {
            if (!disposeManagedResources) return;

            IsBeingDisposed = true;

            // A cell created in a session shares the session's graphs and owns none of their
            // content, so the session is left as it is.
            if (object.Equals(Session.Current?.ObjectGraph, this.ObjectGraph)) return;

            // Mechanisms leave the session before their graphs are torn down.
            foreach (var mechanism in this.Mechanisms)
                mechanism.RemoveFromSession();

            // The ownership flag is set before vertices are removed, so the graph treats what it
            // removes as its own content.
            this.ObjectGraph.DisposesOfContent = true;

            // The controllers are copied into a list because RemoveVertex changes Vertices while
            // the loop runs.
            foreach (var control in this.ObjectGraph.Vertices.OfType<IController>().ToList())
                this.ObjectGraph.RemoveVertex((IObjectGraphVertex)control);

            this.CommunicationGraph.DisposesOfContent = true;
            // The communication graph is disposed before the object graph that its sockets were
            // placed with.
            this.CommunicationGraph.Dispose();
            this.ObjectGraph.Dispose();
        }

        #endregion
    }
}
