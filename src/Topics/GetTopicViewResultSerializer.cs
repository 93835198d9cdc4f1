namespace EvteNex.ClientInterface.Topics
{
    using System.IO;
    using System.Linq;
    using EvteNex.DiffusionCore.Serialization;
    using EvteNex.DiffusionCore.Serialization.Encoding;

    /// <summary>
    /// Serializer for <see cref="GetTopicViewResult"/>.
    /// </summary>
    internal sealed class GetTopicViewResultSerializer : AbstractSerializer<GetTopicViewResult>
    {
        /// <summary>
        /// Option byte written when there is no matching view.
        /// </summary>
        private const byte NO_SUCH_VIEW_OPTION = 0;

        /// <summary>
        /// Option byte written when a view follows.
        /// </summary>
        private const byte VIEW_PRESENT_OPTION = 1;

        /// <inheritdoc />
        public override void Write(Stream output, GetTopicViewResult value)
        {
            // This comparison is by reference. Only the NO_SUCH_VIEW instance itself writes the
            // absent option, so any other instance reaching this point has its View dereferenced.
            if (value != GetTopicViewResult.NO_SUCH_VIEW)
            {
                var view = value.View;
                // The layout is option 1, then name, specification and the roles as a string list.
                // ReadView reads them back in the same order.
                EncodedDataCodec.WriteByte(output, VIEW_PRESENT_OPTION);
                EncodedDataCodec.WriteString(output, view.Name);
                EncodedDataCodec.WriteString(output, view.Specification);
                WriteStrings(output, view.Roles.ToList());
            }
            else
            {
                // The absent case is a single 0 byte with nothing after it.
                EncodedDataCodec.WriteByte(output, NO_SUCH_VIEW_OPTION);
            }
        }

        /// <inheritdoc />
        protected override GetTopicViewResult ReadUnchecked(Stream input)
        {
            // Only the bytes 0 and 1 are accepted. Any other value fails with an IOException
            // instead of being guessed at.
            var option = EncodedDataCodec.ReadByte(input);
            if (option == VIEW_PRESENT_OPTION)
            {
                return new GetTopicViewResult(ReadView(input));
            }
            if (option == NO_SUCH_VIEW_OPTION)
            {
                // Returning the shared instance means that writing the result again takes the
                // reference-equal branch in Write.
                return GetTopicViewResult.NO_SUCH_VIEW;
            }

            throw new IOException("Invalid option byte " + option);
        }

        /// <summary>
        /// Read a view from the stream.
        /// </summary>
        /// <param name="input">
        /// The stream.
        /// </param>
        /// <returns>
        /// The view.
        /// </returns>
        private TopicView ReadView(Stream input)
        {
            // The order must match Write, because all three fields are strings and a mismatch
            // would not be detected.
            var name = EncodedDataCodec.ReadString(input);
            var specification = EncodedDataCodec.ReadString(input);
            var roles = ReadStrings(input);
            return new TopicView(name, specification, roles);
        }
    }
}
