/*
 * Writes a get-topic-view result as a flag byte, 0 for no view and 1 for a view, and after a 1 the
 * view's name, specification and roles as plain strings. Reading mirrors that order and rebuilds a
 * TopicView from the three fields.
 */
using System.IO;
using System.Linq;
using EvteNex.DiffusionCore.Serialization;
using static EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// Serializes/deserializes a <see cref="GetTopicViewResult" />.
    /// </summary>
    internal sealed class GetTopicViewResultSerializer : AbstractSerializer<GetTopicViewResult>
    {
        /// <inheritdoc />
        public override void Write(Stream output, GetTopicViewResult value)
        {
            // Only the shared NO_SUCH_VIEW instance is written as 0, and reading 0 hands that same
            // instance back, so this reference test still holds after a round trip.
            if (ReferenceEquals(value, GetTopicViewResult.NO_SUCH_VIEW))
            {
                WriteByte(output, 0);
            }
            else
            {
                var view = value.View;
                WriteByte(output, 1);

                WriteString(output, view.Name);
                WriteString(output, view.Specification);

                WriteStrings(output, view.Roles.ToList());
            }
        }

        protected override GetTopicViewResult ReadUnchecked(Stream input)
        {
            var nullOption = ReadByte(input);
            switch (nullOption)
            {
                case 1:
                    return new GetTopicViewResult(ReadView(input));

                case 0:
                    return GetTopicViewResult.NO_SUCH_VIEW;

                default:
                    // Any flag other than 0 or 1 is rejected with an IOException that names the
                    // byte read.
                    throw new IOException("Invalid option byte " + nullOption);
            }
        }

        private TopicView ReadView(Stream input)
        {
            var name = ReadString(input);
            var specification = ReadString(input);
            var roles = ReadStrings(input);
            return new TopicView(name, specification, roles);
        }
    }
}
