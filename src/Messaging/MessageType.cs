namespace EvteNex.ClientInterface.Messaging
{
    /// <summary>
    /// The type of a message, carried in the low six bits (mask 0x3F) of the first byte of the
    /// message. The top two bits carry the <see cref="MessageEncoding"/>.
    /// </summary>
    /// <remarks>
    /// Every value lies from 1 to 63, so it never touches the encoding bits. Zero is left unused,
    /// so that a zero byte is never read as a valid message.
    /// </remarks>
    internal enum MessageType : byte
    {
        /// <summary>
        /// A topic value, sent from the server to the client.
        /// </summary>
        TOPIC_VALUE = 1,

        /// <summary>
        /// A delta to the value of a topic, sent from the server to the client.
        /// </summary>
        TOPIC_DELTA = 2,

        /// <summary>
        /// A request to a service, sent by either side.
        /// </summary>
        SERVICE_REQUEST = 3,

        /// <summary>
        /// The response to a service request, sent by either side.
        /// </summary>
        SERVICE_RESPONSE = 4,

        /// <summary>
        /// The failure of a service request, sent by either side.
        /// </summary>
        SERVICE_ERROR = 5,

        /// <summary>
        /// The reply to a legacy fetch, sent from the server to the client.
        /// </summary>
        FETCH_REPLY = 6,

        /// <summary>
        /// Tells the other side that no further messages will be sent.
        /// </summary>
        ABORT = 7,

        /// <summary>
        /// A request to close the connection.
        /// </summary>
        CLOSE = 8
    }
}
