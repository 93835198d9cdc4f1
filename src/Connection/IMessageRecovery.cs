using System.Collections.Concurrent;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    ///     Keeps track of messages for recovery on reconnection.
    /// </summary>
    /// <typeparam name="TMessage">The message type.</typeparam>
    internal interface IMessageRecovery<TMessage>
    {
        /// <summary>
        ///     Gets the number of inbound messages.
        /// </summary>
        int InboundMessageCount { get; }

        /// <summary>
        ///     Gets the number of outbound messages.
        /// </summary>
        int OutboundMessageCount { get; }

        /// <summary>
        ///     Gets the number of the first kept outbound message.
        /// </summary>
        int OutboundMessageStart { get; }

        /// <summary>
        ///     Adds an outbound message.
        /// </summary>
        /// <param name="message">The message.</param>
        void AddOutboundMessage(TMessage message);

        /// <summary>
        ///     Increments the number of inbound messages.
        /// </summary>
        void IncrementInboundMessageCount();

        /// <summary>
        ///     Resets the recovery state.
        /// </summary>
        void Reset();

        /// <summary>
        ///     Copies the outbound messages from the given message onwards.
        /// </summary>
        /// <param name="destination">The destination collection.</param>
        /// <param name="startingMessage">The number of the first message to copy.</param>
        void CopyOutboundMessagesTo(BlockingCollection<TMessage> destination, int startingMessage);
    }
}
