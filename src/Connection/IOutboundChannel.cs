using System;
using EvteNex.ClientInterface.Messaging;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    ///     A channel for outbound messages.
    /// </summary>
    internal interface IOutboundChannel : IDisposable
    {
        /// <summary>
        ///     Adds a message to be sent.
        /// </summary>
        /// <param name="message">The message.</param>
        void AddMessage(IMessage message);

        /// <summary>
        ///     Drops the queued messages and sends this one last.
        /// </summary>
        void DropQueueAndSendLast(IMessage message);
    }
}
