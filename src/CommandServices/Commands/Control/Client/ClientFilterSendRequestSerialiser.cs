/*
 * Serialises a request to send content to the sessions matched by a filter. The fields go out in a
 * fixed order: filter string, topic path, content and send options. ReadUnchecked mirrors Write
 * field for field, using the injected content and options serialisers for the two non-string
 * parts. It rebuilds the request through its four-argument constructor.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Content;
    using EvteNex.ClientInterface.Client.Types;
    using EvteNex.ClientInterface.CommandServices.Types;
    using EvteNex.ClientInterface.Content;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;
    using System.IO;

    /// <summary>
    /// Serialiser for ClientFilterSendRequests.
    /// </summary>
    internal class ClientFilterSendRequestSerialiser
        : AbstractSerialiser<ClientFilterSendRequest>
    {
        private readonly ContentSerialiser theContentSerialiser;
        private readonly SendOptionsSerialiser theSendOptionsSerialiser;

        /// <summary>
        /// Constructor
        /// </summary>
        public ClientFilterSendRequestSerialiser(
            ContentSerialiser contentSerialiser, SendOptionsSerialiser optionsSerialiser)
        {
            theContentSerialiser = contentSerialiser;
            theSendOptionsSerialiser = optionsSerialiser;
        }

        /// <inheritdoc/>
        protected override ClientFilterSendRequest ReadUnchecked(Stream input)
        {
            // Order here must match Write exactly: filter, path, content, options; swapping any
            // two would misalign every later field.
            var sessionFilter = EncodedDataCodec.ReadString(input);
            var topicPath = EncodedDataCodec.ReadString(input);
            var content = theContentSerialiser.Read(input);
            var options = theSendOptionsSerialiser.Read(input);

            return new ClientFilterSendRequest(sessionFilter, topicPath, content, options);
        }

        /// <inheritdoc/>
        public override void Write(Stream output, ClientFilterSendRequest value)
        {
            EncodedDataCodec.WriteString(output, value.SessionFilter);
            EncodedDataCodec.WriteString(output, value.TopicPath);
            theContentSerialiser.Write(output, value.Content);
            // Options are the last field, so nothing belonging to this request follows them in the
            // stream.
            theSendOptionsSerialiser.Write(output, value.SendOptions);
        }
    }
}
