using System.IO;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Serialisers
{
    /// <summary>
    /// Handles serialisation of <see cref="ITopicSelector"/> instances.
    /// </summary>
    internal class TopicSelectorSerialiser
        : AbstractSerialiser<IInternalTopicSelector>
    {
        /// <summary>
        /// The TopicSelector parser used to creation selector instances.
        /// </summary>
        private readonly ITopicSelectorParser theParser;

        /// <summary>
        /// Constructs a new instance of <see cref="TopicSelectorSerialiser"/>
        /// </summary>
        /// <param name="parser">
        /// A topic selector parser.
        /// </param>
        public TopicSelectorSerialiser(ITopicSelectorParser parser)
        {
            theParser = parser;
        }

        /// <inheritdoc />
        public override void Write(Stream output, IInternalTopicSelector value)
        {
            /*
             * We serialise only the selector string, allowing the recipient to apply their
             * own parsing rules to it.
             */
            // Only the expression text goes on the wire, so any state held by the selector object
            // beyond its expression is lost on a round trip and rebuilt by the parser on read.
            EncodedDataCodec.WriteString(output, value.Expression);
        }

        /// <inheritdoc />
        protected override IInternalTopicSelector ReadUnchecked(Stream input)
        {
            // We just reconstruct the selector expression. The other components will expand it against the
            // topic tree if that is necessary
            return theParser.Parse(EncodedDataCodec.ReadString(input));
        }
    }
}
