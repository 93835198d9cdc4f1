/*
 * Encodes a session properties event as an optional conversation id, the session id, a type marker
 * byte and a body that depends on the type. Marker 0 is an open event with its new properties.
 * Marker 1 is an update with an update type byte, then the old properties, then the new
 * properties. Marker 2 is a close event with a close reason code, then the old properties. Only
 * the choice of constructor decides whether a conversation id is present, so the writing side and
 * the reading side must be built the same way. An unknown event type or marker raises an
 * IOException.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.SessionImpl;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// A serialiser for a SessionPropertiesEvent.
    /// </summary>
    internal class SessionPropertiesEventSerialiser : AbstractSerialiser<SessionPropertiesEvent>
    {
        private readonly SessionIdSerialiser _sessionIdSerialiser;
        /// <summary>
        /// Null when built with the single-argument constructor; then no conversation id is
        /// written, and events that are read get a null conversation id.
        /// </summary>
        private readonly ConversationIdSerialiser _conversationIdSerialiser;

        public SessionPropertiesEventSerialiser(
            SessionIdSerialiser sessionIdSerialiser,
            ConversationIdSerialiser conversationIdSerialiser)
        {
            _sessionIdSerialiser = sessionIdSerialiser;
            _conversationIdSerialiser = conversationIdSerialiser;
        }

        public SessionPropertiesEventSerialiser(SessionIdSerialiser sessionIdSerialiser)
            : this(sessionIdSerialiser, null)
        {
        }

        public override void Write(Stream output, SessionPropertiesEvent value)
        {
            if (_conversationIdSerialiser != null)
            {
                _conversationIdSerialiser.Write(output, value.Context);
            }
            // The session id always follows the optional conversation id, whatever the event type.
            _sessionIdSerialiser.Write(output, value.SessionId);

            switch (value.EventType)
            {
                case SessionPropertiesEvent.Type.Open:
                    EncodedDataCodec.WriteByte(output, 0x00); // type marker
                    WriteStringMap(output, value.NewProperties);
                    break;
                case SessionPropertiesEvent.Type.Update:
                    EncodedDataCodec.WriteByte(output, 0x01); // type marker
                    // The update type byte is written even when it is NONE, because the reader
                    // always reads it.
                    EncodedDataCodec.WriteByte(output, (byte) value.UpdateType);
                    // Old properties come before new properties; the reader passes them to
                    // CreateUpdateEvent in that same order.
                    WriteStringMap(output, value.OldProperties);
                    WriteStringMap(output, value.NewProperties);
                    break;
                case SessionPropertiesEvent.Type.Close:
                    EncodedDataCodec.WriteByte(output, 0x02); // type marker
                    // The close reason's byte code comes before the old properties map.
                    EncodedDataCodec.WriteByte(output, value.CloseReason.Code);
                    WriteStringMap(output, value.OldProperties);
                    break;
                default:
                    // Thrown for any EventType other than Open, Update or Close, after the
                    // conversation id and session id have already been written.
                    throw new IOException("Invalid event type.");
            }
        }

        protected override SessionPropertiesEvent ReadUnchecked(Stream input)
        {
            var conversationId = _conversationIdSerialiser != null
                                   ? _conversationIdSerialiser.Read(input)
                                   : null;
            var sessionId = _sessionIdSerialiser.Read(input);

            switch (EncodedDataCodec.ReadByte(input))
            {
                case 0x00:
                    return SessionPropertiesEvent.CreateOpenEvent(
                        conversationId,
                        (IInternalSessionId)sessionId,
                        ReadStringMap(input));
                case 0x01:
                    // C# evaluates arguments left to right, so the update type byte, the old map
                    // and then the new map are read in Write's order. The byte is widened to int
                    // and then cast, so its value becomes the enum's numeric value.
                    return SessionPropertiesEvent.CreateUpdateEvent(
                        conversationId,
                        (IInternalSessionId)sessionId,
                        (SessionPropertiesListenerEventType)
                        (int)EncodedDataCodec.ReadByte(input),
                        ReadStringMap(input),
                        ReadStringMap(input));
                case 0x02:
                    // The close reason is decoded from its byte code before the old properties map
                    // is read.
                    return SessionPropertiesEvent.CreateCloseEvent(
                        conversationId,
                        (IInternalSessionId)sessionId,
                        CodeEnum<CloseReason, byte>.FromCode(
                            EncodedDataCodec.ReadByte(input)),
                        ReadStringMap(input));
                default:
                    // Thrown for any marker other than 0, 1 or 2.
                    throw new IOException("Invalid option.");
            }
        }
    }
}
