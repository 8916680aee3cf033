using RENDALOR.Alerts;
using RENDALOR.Communications;
using RENDALOR.Reflection.Attributes;
using System.Threading.Tasks;

namespace RENDALOR.Communications
{
    /// <summary>
    /// WHAT: Defines a software message that can be transmitted to and from a controller.
    /// </summary>
    public interface ICommunicationMessage
    {
        #region Properties

        /// <summary>
        /// WHAT: The payload of the message.
        /// </summary>
        object Payload { get;  }

        #endregion Properties

        #region Methods

        /// <summary>
        /// WHAT: Sends the message to the recipients (effector sockets) using the communication mechanism defined by the protocol.
        /// </summary>
        /// <remarks>
        /// HOW: This method brings the state (values) of the board to the output according to the matching metadata in nodes and edges.
        /// This method sends a message from an input socket of a board, committing its value to output sockets on the same board.
        /// </remarks>
        /// <param name="graph">The communication graph the message travels on.</param>
        /// <param name="from">The socket sending the message.</param>
        Task SendAsync(CommunicationGraph graph, ISocket from);

        #endregion //Methods
    }
}
