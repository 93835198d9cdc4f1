/*
 * Serializes a ClientSendRequest by passing its parts to injected content, session id and send
 * options serializers. The wire order is topic path, content, session id, options, which differs
 * from the constructor's argument order. ReadUnchecked reads in exactly that order and then
 * rebuilds the request.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.CommandServices.SessionImpl;
using EvteNex.ClientInterface.CommandServices.Types;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal class ClientSendRequestSerializer : AbstractSerializer<ClientSendRequest>
    {
        /// <summary>
        /// Supplied once by the constructor and used by both Write and ReadUnchecked, so each part
        /// is encoded and decoded by the same serializer.
        /// </summary>
        private readonly ContentSerializer theContentSerializer;
        private readonly SessionIdSerializer theSessionIdSerializer;
        private readonly SendOptionsSerializer theSendOptionsSerializer;

        public ClientSendRequestSerializer(ContentSerializer contentSerializer, SessionIdSerializer sessionSerializer, SendOptionsSerializer optionsSerializer)
        {
            theContentSerializer = contentSerializer;
            theSessionIdSerializer = sessionSerializer;
            theSendOptionsSerializer = optionsSerializer;
        }

        public override void Write(Stream output, ClientSendRequest value)
        {
            // Topic first, then content, session, options; changing this order breaks agreement
            // with ReadUnchecked.
            EncodedDataCodec.WriteString(output, value.TopicPath);
            theContentSerializer.Write(output, value.Content);
            theSessionIdSerializer.Write(output, value.Session);
            theSendOptionsSerializer.Write(output, value.SendOptions);
        }

        protected override ClientSendRequest ReadUnchecked(Stream input)
        {
            var topic = EncodedDataCodec.ReadString(input);
            IContent content = theContentSerializer.Read(input);
            ISessionId sessionId = theSessionIdSerializer.Read(input);
            ITopicSendOptions options = theSendOptionsSerializer.Read(input);
            // The constructor takes the session first, so the locals are passed in a different
            // order from the one in which they were read.
            return new ClientSendRequest(sessionId, topic, content, options);
        }
    }
}
