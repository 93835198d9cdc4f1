/*
 * Writes a topic selector as its expression string alone. On reading, the selector is rebuilt by
 * passing that string to the injected parser.
 */
using System.IO;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Serializers
{
    internal class TopicSelectorSerializer : AbstractSerializer<IInternalTopicSelector>
    {
        private readonly ITopicSelectorParser theParser;

        public TopicSelectorSerializer(ITopicSelectorParser parser)
        {
            theParser = parser;
        }

        public override void Write(Stream output, IInternalTopicSelector value)
        {
            EncodedDataCodec.WriteString(output, value.Expression);
        }

        protected override IInternalTopicSelector ReadUnchecked(Stream input)
        {
            // The selector returned is whatever the parser builds from the expression.
            return theParser.Parse(EncodedDataCodec.ReadString(input));
        }
    }
}
