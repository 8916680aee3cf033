using RENDALOR.Communications;
using System;
using System.Collections.Generic;

namespace RENDALOR.Communications
{
    /// <summary>
    /// WHAT: Defines a generic message.
    /// </summary>
    public interface IMessageHeader
    {
        #region Properties

        /// <summary>
        /// WHAT: The sockets that forwarded this message.
        /// </summary>
        List<ISocket> Forwarders { get; set; }

        /// <summary>
        /// WHAT: The time of generation of the message.
        /// </summary>
        DateTime Timestamp { get;  }

        /// <summary>
        /// WHAT: The Protocol that was followed to deliver this message.
        /// </summary>
        Protocol Protocol { get;  }

        #endregion //Properties
    }

    /// <summary>
    /// WHAT: Defines a generic message.
    /// </summary>
    public interface IMessageHeader<TIdentity>: IMessageHeader where TIdentity: Identifier
    {
        /// <summary>
        /// WHAT: The recipient(s) of this message.
        /// </summary>
        TIdentity Recipient { get; }

    }

    /// <summary>
    /// WHAT: Defines a message containing a payload.
    /// </summary>
    public interface IMessage<THeader>: ICommunicationMessage where THeader : IMessageHeader
    {
        /// <summary>
        /// WHAT: The header of the message.
        /// </summary>
        THeader Header { get; }

    }
}
