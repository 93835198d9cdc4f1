using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.CommandServices.SessionImpl;
using EvteNex.ClientInterface.CommandServices.Types;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialization;
using static EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Serializer for the <see cref="ClientForwardSendRequest"/> class.
    /// </summary>
    class ClientForwardSendRequestSerializer : AbstractSerializer<ClientForwardSendRequest>
    {
        /// <summary>
        /// Serializer for contents.
        /// </summary>
        private readonly ContentSerializer theContentSerialser;

        /// <summary>
        /// Serializer for session identifiers.
        /// </summary>
        private readonly SessionIdSerializer theSessionIdSerializer;

        /// <summary>
        /// Serializer for send options.
        /// </summary>
        private readonly SendOptionsSerializer theSendOptionsSerializer;

        /// <summary>
        /// Serializer for Conversation Ids.
        /// </summary>
        private readonly ConversationIdSerializer theConversationIdSerializer;

        /// <summary>
        /// Create a serializer instance.
        /// </summary>
        /// <param name="contentSerializer">The content serializer.</param>
        /// <param name="sessionIdSerializer">The serializer for session ids.</param>
        /// <param name="sendOptionsSerializer">Serializer for send options.</param>
        /// <param name="conversationIdSerializer">The serializer for Conversation Ids.</param>
        public ClientForwardSendRequestSerializer(ContentSerializer contentSerializer,
            SessionIdSerializer sessionIdSerializer, SendOptionsSerializer sendOptionsSerializer,
            ConversationIdSerializer conversationIdSerializer)
        {
            theContentSerialser = contentSerializer;
            theSessionIdSerializer = sessionIdSerializer;
            theSendOptionsSerializer = sendOptionsSerializer;
            theConversationIdSerializer = conversationIdSerializer;
        }

        /// <summary>
        /// Performs deserialisation of instances of type <see cref="ClientForwardSendRequest"/>.
        /// </summary>
        /// <param name="input">Stream to read data from.</param>
        /// <returns>A forward send request instance.</returns>
        /// <see cref="AbstractSerializer{T}.Read(Stream)"/>
        protected override ClientForwardSendRequest ReadUnchecked(Stream input)
        {
            // The wire order (path, content, session, options, properties, conversation id)
            // differs from the constructor's parameter order, so the positional argument order
            // matters.
            var topicPath = ReadString(input);
            IContent content = theContentSerialser.Read(input);
            ISessionId sessionId = theSessionIdSerializer.Read(input);
            ITopicSendOptions options = theSendOptionsSerializer.Read(input);
            // The session properties are read as a string map and must not be null, because the
            // constructor throws on null.
            Dictionary<string, string> properties = ReadStringMap(input);
            ConversationId conversationId = theConversationIdSerializer.Read(input);
            // The session id is passed first here, even though it was read third.
            return new ClientForwardSendRequest(sessionId, topicPath, content, options, properties, conversationId);
        }

        /// <see cref="ISerializer.Write"/>
        public override void Write(Stream output, ClientForwardSendRequest value)
        {
            // This write order must stay identical to ReadUnchecked, because there are no field
            // tags.
            WriteString(output, value.TopicPath);
            theContentSerialser.Write(output, value.Content);
            theSessionIdSerializer.Write(output, value.Session);
            theSendOptionsSerializer.Write(output, value.SendOptions);
            WriteStringMap(output, value.SessionProperties);
            theConversationIdSerializer.Write(output, value.ConversationId);
        }
    }
}
