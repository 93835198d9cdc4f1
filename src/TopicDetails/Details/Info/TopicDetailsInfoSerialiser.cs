/*
 * Writes a topic info entry as a 32-bit topic id, then the path string, then the topic details
 * produced by the injected TopicDetailsSerialiser, and reads them back in that same order.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using EvteNex.ClientInterface.TopicDetails.Details.Serialisers;

namespace EvteNex.ClientInterface.TopicDetails.Details.Info
{
    /// <summary>
    ///     Serialiser for the TopicDetailsInfo object type.
    /// </summary>
    internal sealed class TopicDetailsInfoSerialiser : AbstractSerialiser<TopicDetailsInfo>
    {
        private readonly TopicDetailsSerialiser theTopicDetailsSerialiser;

        public TopicDetailsInfoSerialiser(TopicDetailsSerialiser detailsSerialiser)
        {
            theTopicDetailsSerialiser = detailsSerialiser;
        }

        public override void Write(Stream output, TopicDetailsInfo value)
        {
            EncodedDataCodec.WriteInt32(output, value.TopicId);
            EncodedDataCodec.WriteString(output, value.Path);
            theTopicDetailsSerialiser.Write(output, value.Details);
        }

        protected override TopicDetailsInfo ReadUnchecked(Stream input)
        {
            // C# evaluates constructor arguments left to right, so id, path and details are read
            // in exactly the order Write emitted them. Reordering these arguments would misalign
            // the stream.
            return new TopicDetailsInfo(EncodedDataCodec.ReadInt32(input),
                EncodedDataCodec.ReadString(input),
                theTopicDetailsSerialiser.Read(input));
        }
    }
}
