using System.IO;
using EvteNex.ClientInterface.CommandServices.Types;
using EvteNex.ClientInterface.Content;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Send
{
    /// <summary>
    /// Handles serialisation of <see cref="SendRequest"/> instances.
    /// </summary>
    internal class SendRequestSerialiser
        : AbstractSerialiser<SendRequest>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="SendRequestSerialiser"/>
        /// </summary>
        /// <param name="contentSerialiser">
        /// The content serialiser.
        /// </param>
        /// <param name="sendOptionsSerialiser">
        /// The send options serialiser.
        /// </param>
        public SendRequestSerialiser(ContentSerialiser contentSerialiser,
            SendOptionsSerialiser sendOptionsSerialiser)
        {
            theContentSerialiser = contentSerialiser;
            theSendOptionsSerialiser = sendOptionsSerialiser;
        }
        #region IPushSerialiser implementation

        /// <see cref="AbstractSerialiser{T}.Write"/>
        /// <exception cref="IOException">
        /// If there's a problem writing to the given output.
        /// </exception>
        public override void Write(Stream output, SendRequest value)
        {
            // Order is path, content, then options; each nested serialiser consumes only its own
            // part, so the reader must follow the same sequence.
            EncodedDataCodec.WriteString(output, value.TopicPath);
            theContentSerialiser.Write(output, value.Content);
            theSendOptionsSerialiser.Write(output, value.SendOptions);
        }

        /// <see cref="AbstractSerialiser{T}.ReadUnchecked(Stream)"/>
        /// <exception cref="IOException">
        /// If there's a problem reading from the given input.
        /// </exception>
        protected override SendRequest ReadUnchecked(Stream input)
        {
            // Reads mirror the write order exactly; reordering either side misaligns every later
            // field.
            var path = EncodedDataCodec.ReadString(input);
            var content = theContentSerialiser.Read(input);
            var options = theSendOptionsSerialiser.Read(input);

            return new SendRequest(path, content, options);
        }
        #endregion

        #region Fields

        /// <summary>
        /// The content serialiser.
        /// </summary>
        private readonly ContentSerialiser theContentSerialiser;

        /// <summary>
        /// The send options serialiser.
        /// </summary>
        private readonly SendOptionsSerialiser theSendOptionsSerialiser;
        #endregion
    }
}
