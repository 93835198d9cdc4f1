/*
 * Serialises a send request forwarded to a session. It carries a topic path, content, the session
 * ID, send options, session properties as a string map and a conversation ID. Write and
 * ReadUnchecked walk these six fields in the same order. Each structured field goes through its
 * injected serialiser, and the map uses the base class helpers. The constructor's argument order
 * differs from the wire order, so any change must keep each value matched by meaning rather than
 * position.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Content;
    using EvteNex.ClientInterface.Client.Session;
    using EvteNex.ClientInterface.Client.Types;
    using EvteNex.ClientInterface.Conversation;
    using EvteNex.ClientInterface.Conversation.Conversation;
    using EvteNex.ClientInterface.CommandServices.SessionImpl;
    using EvteNex.ClientInterface.CommandServices.Types;
    using EvteNex.ClientInterface.Content;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;
    using System.IO;

    /// <summary>
    /// Serialiser for ClientForwardSendRequest
    /// </summary>
    internal class ClientForwardSendRequestSerialiser : AbstractSerialiser<ClientForwardSendRequest>
    {
        /// <summary>
        /// Each injected serialiser handles exactly one field of the request, in both directions.
        /// </summary>
        private readonly ContentSerialiser theContentSerialser;
        private readonly SessionIdSerialiser theSessionIdSerialiser;
        private readonly SendOptionsSerialiser theSendOptionsSerialiser;
        private readonly ConversationIdSerialiser theConversationIdSerialiser;

        /// <summary>
        /// Constructor
        /// </summary>
        public ClientForwardSendRequestSerialiser(ContentSerialiser contentSerialiser,
            SessionIdSerialiser sessionIdSerialiser,
            SendOptionsSerialiser sendOptionsSerialiser,
            ConversationIdSerialiser conversationIdSerialiser)
        {
            theContentSerialser = contentSerialiser;
            theSessionIdSerialiser = sessionIdSerialiser;
            theSendOptionsSerialiser = sendOptionsSerialiser;
            theConversationIdSerialiser = conversationIdSerialiser;
        }

        /// <inheritdoc/>
        protected override ClientForwardSendRequest ReadUnchecked(Stream input)
        {
            var path = EncodedDataCodec.ReadString(input);
            var content = theContentSerialser.Read(input);
            var sessionId = theSessionIdSerialiser.Read(input);
            var options = theSendOptionsSerialiser.Read(input);
            // Session properties travel as a string map, paired with WriteStringMap in Write.
            var properties = ReadStringMap(input);
            var conversation = theConversationIdSerialiser.Read(input);
            // Wire order is path, content, session, options, properties, conversation, while the
            // constructor takes the session ID first.
            return new ClientForwardSendRequest(sessionId, path, content, options, properties, conversation);
        }

        /// <inheritdoc/>
        public override void Write(Stream output, ClientForwardSendRequest value)
        {
            EncodedDataCodec.WriteString(output, value.TopicPath);
            theContentSerialser.Write(output, value.Content);
            theSessionIdSerialiser.Write(output, value.Session);
            theSendOptionsSerialiser.Write(output, value.SendOptions);
            WriteStringMap(output, value.SessionProperties);
            // The conversation ID comes from the Context property and closes the record.
            theConversationIdSerialiser.Write(output, value.Context);
        }
    }
}
