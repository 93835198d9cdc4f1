using System.IO;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Implementation of <see cref="ISerialiser{T}"/> which serialises
    /// a <see cref="SessionDetailsEvent"/> to/from an I/O stream.
    /// </summary>
    /// <since>5.5</since>
    internal class SessionDetailsEventSerialiser : AbstractSerialiser<SessionDetailsEvent>
    {
        /// <summary>
        /// The code byte used when writing out an update event.
        /// </summary>
        /// <since>5.5</since>
        private const byte UpdateCode = (byte)127;

        /// <summary>
        /// The code byte used when writing out an open event.
        /// </summary>
        /// <since>5.5</since>
        private const byte OpenCode = (byte)126;

        /// <summary>
        /// The session id codec.
        /// </summary>
        /// <since>5.5</since>
        private readonly ISerialiser<ISessionId> theIdSerialiser;

        /// <summary>
        /// The client details serialiser.
        /// </summary>
        /// <since>5.5</since>
        private readonly SessionDetailsSerialiser theSessionDetailsSerialiser;

        /// <summary>
        /// The conversation ID serialiser.
        /// </summary>
        /// <since>5.5</since>
        private readonly EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser theConversationIdSerialiser;

        /// <summary>
        /// Create a serialiser for session messages.
        /// </summary>
        /// <param name="idSerialiser">the id serialiser.</param>
        /// <param name="detailsSerialiser">the client details serialiser.</param>
        /// <param name="conversationIdSerialiser">the conversation id serialiser.</param>
        public SessionDetailsEventSerialiser(ISerialiser<ISessionId> idSerialiser, SessionDetailsSerialiser detailsSerialiser, EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser)
        {
            theIdSerialiser = idSerialiser;
            theSessionDetailsSerialiser = detailsSerialiser;
            theConversationIdSerialiser = conversationIdSerialiser;
        }

        /// <inheritdoc />
        public override void Write(Stream output, SessionDetailsEvent value)
        {
            // One byte carries the event type. 126 means open, 127 means update, and any other
            // value is a close reason code, so close codes must never be 126 or 127.
            byte code;
            switch(value.Type)
            {
                case SessionDetailsEvent.EventType.OPEN:
                    code = OpenCode;
                    break;
                case SessionDetailsEvent.EventType.UPDATE:
                    code = UpdateCode;
                    break;
                case SessionDetailsEvent.EventType.CLOSE:
                    code = value.CloseReason.Code;
                    break;
                // Any other type is written the same way as CLOSE and reads back as CLOSE. It
                // needs a non-null CloseReason, otherwise this throws.
                default:
                    code = value.CloseReason.Code;
                    break;
            }

            // Layout after the code byte: session ID, session details, conversation ID.
            EncodedDataCodec.WriteByte (output, code);
            theIdSerialiser.Write(output, value.SessionId);
            theSessionDetailsSerialiser.Write(output, value.SessionDetails);
            theConversationIdSerialiser.Write(output, value.Context);
        }

        /// <inheritdoc />
        protected override SessionDetailsEvent ReadUnchecked(Stream input)
        {
            var code = EncodedDataCodec.ReadByte(input);
            SessionDetailsEvent.EventType type;
            CloseReason closeReason = null;
            switch (code)
            {
                case OpenCode:
                    type = SessionDetailsEvent.EventType.OPEN;
                    break;
                case UpdateCode:
                    type = SessionDetailsEvent.EventType.UPDATE;
                    break;
                // Any byte other than the open and update codes is read as a close, and its reason
                // is resolved from the code.
                default:
                    type = SessionDetailsEvent.EventType.CLOSE;
                    closeReason = CodeEnum<CloseReason, byte>.FromCode(code);
                    break;
            }

            var sessionId = theIdSerialiser.Read(input);
            var clientDetails = theSessionDetailsSerialiser.Read(input);
            var conversationId = theConversationIdSerialiser.Read(input);

            return new SessionDetailsEvent(type, sessionId, clientDetails, closeReason, conversationId);
        }
    }
}
