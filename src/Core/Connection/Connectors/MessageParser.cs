/*
 * Turns one incoming message into an IMessage by reading its type from the leading type byte and
 * handing the remaining buffer to the parser for that type; unknown types raise
 * ParseMessageException.
 */
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Messaging.Control;
using EvteNex.ClientInterface.Messaging.Service;
using EvteNex.ClientInterface.Messaging.Topic;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.ClientInterface.Core.Connection.Connectors
{
    /// <summary>
    /// A message parser entity.
    /// </summary>
    /// <since>5.6</since>
    internal sealed class MessageParser : IMessageParser
    {
        /// <inheritdoc />
        public IMessage ParseMessage(byte messageType, ByteBuffer source)
        {
            // Encoding and type are both taken from the same byte; within this method the encoding
            // is passed on only to topic messages.
            var encoding = MessageEncodingConverter.FromByte(messageType);
            var type = MessageTypeConverter.FromByte(messageType);

            switch (type)
            {
                case MessageType.TOPIC_VALUE:
                case MessageType.TOPIC_DELTA:
                    return TopicMessage.Parse(type, encoding, source);

                case MessageType.SERVICE_REQUEST:
                    return ServiceMessage.ParseRequest(source);

                case MessageType.SERVICE_RESPONSE:
                    return ServiceMessage.ParseResponse(source);

                case MessageType.SERVICE_ERROR:
                    return ServiceMessage.ParseError(source);

                case MessageType.FETCH_REPLY:
                    return FetchMessage.Parse(source);

                case MessageType.ABORT:
                    // Abort carries no body, so the source is not read and one shared instance is
                    // returned.
                    return AbortNotificationMessage.INSTANCE;

                default:

                    // Any type not listed above ends up here.
                    throw new ParseMessageException(string.Format("Unrecognised message type {0}.", type));
            }
        }
    }
}
