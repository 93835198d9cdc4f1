/*
 * Serialises a request to send content to one session as topic path, content, target session ID
 * and send options. Write and ReadUnchecked handle the four fields in the same order through the
 * injected content, session ID and options serialisers. The constructor receives the session ID
 * first even though the path leads on the wire. Unlike the filter send request there is no filter
 * string. Unlike the forwarded send there is no property map or conversation ID.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Content;
    using EvteNex.ClientInterface.Client.Session;
    using EvteNex.ClientInterface.Client.Types;
    using EvteNex.ClientInterface.CommandServices.SessionImpl;
    using EvteNex.ClientInterface.CommandServices.Types;
    using EvteNex.ClientInterface.Content;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;
    using System.IO;

    /// <summary>
    /// Serialiser for ClientSendRequest
    /// </summary>
    internal class ClientSendRequestSerialiser : AbstractSerialiser<ClientSendRequest>
    {
        private readonly ContentSerialiser theContentSerialiser;
        private readonly SessionIdSerialiser theSessionIdSerialiser;
        private readonly SendOptionsSerialiser theSendOptionsSerialiser;

        /// <summary>
        /// Constructor
        /// </summary>
        public ClientSendRequestSerialiser(ContentSerialiser contentSerialiser,
                                           SessionIdSerialiser sessionSerialiser,
                                           SendOptionsSerialiser optionsSerialiser)
        {
            theContentSerialiser = contentSerialiser;
            theSessionIdSerialiser = sessionSerialiser;
            theSendOptionsSerialiser = optionsSerialiser;
        }

        /// <inheritdoc/>
        public override void Write(Stream output, ClientSendRequest value)
        {
            EncodedDataCodec.WriteString(output, value.TopicPath);
            theContentSerialiser.Write(output, value.Content);
            // The session ID sits between content and options, and ReadUnchecked reads it in the
            // same slot.
            theSessionIdSerialiser.Write(output, value.Session);
            theSendOptionsSerialiser.Write(output, value.SendOptions);
        }

        /// <inheritdoc/>
        protected override ClientSendRequest ReadUnchecked(Stream input)
        {
            var path = EncodedDataCodec.ReadString(input);
            var content = theContentSerialiser.Read(input);
            var sessionId = theSessionIdSerialiser.Read(input);
            var options = theSendOptionsSerialiser.Read(input);
            return new ClientSendRequest(sessionId, path, content, options);
        }
    }
}
