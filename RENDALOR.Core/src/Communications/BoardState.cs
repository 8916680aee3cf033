using System;
using System.Linq;
using System.Runtime.Serialization;

using RENDALOR.Alerts;
using RENDALOR.Communications;
using RENDALOR.Communications.Protocols;
using RENDALOR.Objects;
using RENDALOR.Runtime;

using Newtonsoft.Json;

namespace RENDALOR.Communications
{
    /// <summary>
    /// Snapshot of the states of the sockets connected to a board.
    /// </summary>
    public class BoardState : StateBase<Board>, IBoardState
    {
        #region Fields & Accessors
        private ISocketState[] _childStates;
        #endregion

        #region Constructors
        public BoardState(Board board, System.Collections.Generic.IEnumerable<Alert> notifications = null, System.DateTime? timestamp = null)
            : this(board, null, notifications, timestamp)
        {
        }

        /// <summary>
        /// When the board is in the session graph, the given child states are ignored and
        /// recomputed from the graph.
        /// </summary>
        [JsonConstructor]
        private BoardState(Board source, ISocketState[] childStates, System.Collections.Generic.IEnumerable<Alert> notifications = null, System.DateTime? timestamp = null)
            : base(source, null, notifications, timestamp)
        {
            // Get the current state of control signals on the board's active child nodes.
            _childStates = Source is null || !Session.Current.CommunicationGraph.ContainsVertex(Source)
                ? childStates
                : Session.Current.CommunicationGraph.GetAllBuses(Source)
                        .Where(t => t.Target != Source && !t.Protocol.IsCompatibleWith(InternalProtocol.Instance))
                        .Select(b => b.Target.GetSocketState())
                        .Union(
                            Session.Current.CommunicationGraph.GetAllBuses(Source)
                                .Where(t => t.Source != Source && !t.Protocol.IsCompatibleWith(InternalProtocol.Instance))
                                .Select(b => b.Source.GetSocketState())
                        ).GroupBy(p => ((IState<ISocket>)p).Source)
                        .Select(g => g.First())
                        .ToArray();
        }
        #endregion

        #region IState<Board> Members

        ISocket IState<ISocket>.Source => this.Source;

        #endregion


        #region ISocketState Members

        [DataMember]
        public ISocketState[] ChildStates
        {
            get
            {
                return _childStates;
            }

            set
            {
                // Compares by reference, so an array with equal contents still raises the change
                // notifications.
                if (Equals(_childStates, value)) return;

                _childStates = value;

                // Raised under the explicit interface member's full name so listeners bound to
                // ISocketState.Value are notified as well.
                OnPropertyChanged("RENDALOR.Communications.ISocketState.Value");

                OnPropertyChanged(nameof(IsValid));

                OnPropertyChanged(nameof(ChildStates));
            }
        }

        object ISocketState.Value => ChildStates;

        public override bool IsValid => !(ChildStates is null);

        bool IState<ISocket>.IsValid => IsValid;

        #endregion

        #region Methods

        #region IState<Board> methods
        /// <summary>
        /// Used by the <see cref="CommunicationGraph"/> to determine if a <see cref="Board"/> can be assigned to this state.
        /// 
        /// This may be slow.
        /// </summary>
        /// <param name="item">The item to assign to state.</param>
        /// <returns>True when compatible assignment exists. Otherwise, false.</returns>
        public override bool TryAssign(Board item)
        {
            return TryAssign(item, Session.Current.CommunicationGraph);
        }

        /// <summary>
        /// Succeeds when the board is in the graph and has no known child states, or when every
        /// connected target accepts the child state at the same index.
        /// </summary>
        public bool TryAssign(Board item, CommunicationGraph graph)
        {
            var noIssues = true;

            if (item is null) return false;

            graph = graph ?? Session.Current.CommunicationGraph;

            if (!graph.ContainsVertex(item)) return false;

            if (this.ChildStates is null) return noIssues;

            // Get the list of known state values.
            var commState = this.ChildStates.ToList();

            // Pairs child states with connected sockets by position, so the result depends on the graph
            // returning buses in the same order as when the state was built.
            var externalNodes = graph.GetAllBuses(item)
                                     .Where(t => t.Target != item && !t.Protocol.IsCompatibleWith(InternalProtocol.Instance))
                                     .Select(b => b.Target)
                                     .Union(
                                         graph.GetAllBuses(item)
                                              .Where(t => t.Source != item && !t.Protocol.IsCompatibleWith(InternalProtocol.Instance))
                                              .Select(b => b.Source)
                                     )
                                     .ToList();

            if (externalNodes is null) return false;

            // If the sizes don't match, don't try.
            if (commState.Count != externalNodes.Count) return false;

            // Attempt to assign the current known term values to each known state.
            noIssues = externalNodes.Select((t, i) => ((IState<ISocket>)commState[i]).TryAssign(t)).Aggregate(noIssues, (current, good) => current && good);

            // noIssues is true if there are no issues (all true).
            return noIssues;
        }

        /// <summary>
        /// Used by the <see cref="CommunicationGraph"/> to determine if a <see cref="ISocket"/> can be assigned to this state.
        /// 
        /// This may be slow.
        /// </summary>
        /// <param name="item">The item to assign to state.</param>
        /// <returns>True when compatible assignment exists. Otherwise, false.</returns>
        bool IState<ISocket>.TryAssign(ISocket item)
        {
            // A socket that is not a Board becomes null and fails the assignment.
            return TryAssign(item as Board);
        }

        /// <summary>
        /// Used by the <see cref="CommunicationGraph"/> to determine if an item can be assigned to this state.
        /// 
        /// This may be slow.
        /// </summary>
        /// <param name="item">The item to assign to state.</param>
        /// <returns>True when compatible assignment exists. Otherwise, false.</returns>
        bool IState.TryAssign(object item)
        {
            return TryAssign(item as Board);
        }
        #endregion

        #endregion
    }
}
