using System.IO;

using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.CommandServices.Types;
using EvteNex.DiffusionCore.Serialization;
using static EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Serializer for the <see cref="ClientFilterSendRequest"/> class.
    /// </summary>
    class ClientFilterSendRequestSerializer : AbstractSerializer<ClientFilterSendRequest>
    {
        /// <summary>
        /// Serializer for contents.
        /// </summary>
        private readonly ContentSerializer theContentSerializer;

        /// <summary>
        /// Serializer for send options.
        /// </summary>
        private readonly SendOptionsSerializer theSendOptionsSerializer;

        /// <summary>
        /// Create a serializer instance.
        /// </summary>
        /// <param name="contentSerializer">The content serializer.</param>
        /// <param name="optionsSerializer">Serializer for send options.</param>
        public ClientFilterSendRequestSerializer(ContentSerializer contentSerializer,
            SendOptionsSerializer optionsSerializer)
        {
            theContentSerializer = contentSerializer;
            theSendOptionsSerializer = optionsSerializer;
        }

        /// <summary>
        /// Performs deserialisation of instances of type <see cref="ClientFilterSendRequest"/>.
        /// </summary>
        /// <param name="input">Stream to read data from.</param>
        /// <returns>Filter send request instance</returns>
        /// <see cref="AbstractSerializer{T}.Read(Stream)"/>
        protected override ClientFilterSendRequest ReadUnchecked(Stream input)
        {
            // The read order (filter, path, content, options) mirrors Write, because the fields
            // are positional.
            var filter = ReadString(input);
            var topicPath = ReadString(input);
            // The content and options are decoded by their own serializers, so their formats are
            // defined elsewhere.
            IContent content = theContentSerializer.Read(input);
            ITopicSendOptions options = theSendOptionsSerializer.Read(input);
            return new ClientFilterSendRequest(filter, topicPath, content, options);
        }

        /// <see cref="ISerializer.Write"/>
        public override void Write(Stream output, ClientFilterSendRequest value)
        {
            // Any change to this order must be made in ReadUnchecked as well, or the decoding will
            // misalign.
            WriteString(output, value.SessionFilter);
            WriteString(output, value.TopicPath);
            theContentSerializer.Write(output, value.Content);
            theSendOptionsSerializer.Write(output, value.SendOptions);
        }
    }
}
