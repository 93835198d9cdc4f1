/*
 * Supplies the stateless-specific steps to the shared topic details sub-serialiser. Neither
 * ReadSchema nor ReadAttributes consumes any bytes from the stream.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialisation.Common;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    /// <summary>
    /// Sub-serialiser for STATELESS topic details.
    /// </summary>
    internal class StatelessTopicDetailsSubSerialiser : AbstractTopicDetailsSubSerialiser<IStatelessTopicDetails>
    {
        /// <summary>
        /// Basic details singleton.
        /// </summary>
        private static readonly IStatelessTopicDetails BASIC_DETAILS = new StatelessTopicDetailsImpl(null, null);

        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="topicPropertiesSerialiser">Serialiser to use for topic properties.</param>
        public StatelessTopicDetailsSubSerialiser(
            TopicPropertiesSerialiser topicPropertiesSerialiser, BooleanSerialiser booleanSerialiser)
            : base(topicPropertiesSerialiser, booleanSerialiser)
        {
        }

        /// <summary>
        /// Unlike the slave serialiser, this creates a fresh schema object on every read rather
        /// than returning a shared constant.
        /// </summary>
        protected override ITopicDetailsSchema ReadSchema(Stream input)
        {
            return new StatelessTopicDetailsImpl.StatelessTopicDetailsSchema();
        }

        /// <summary>
        /// Wraps the already-decoded base attributes unchanged; the stream is not touched.
        /// </summary>
        protected override ITopicDetailsAttributes ReadAttributes(Stream input, BaseAttributes baseAttributes)
        {
            return new StatelessTopicDetailsAttributes(baseAttributes);
        }

        protected override IStatelessTopicDetails CreateDetails(ITopicDetailsSchema schema, ITopicDetailsAttributes attributes)
        {
            // Pairs the schema and attributes from the two read steps into the result object.
            return new StatelessTopicDetailsImpl(schema, attributes);
        }

        /// <summary>
        /// Returns the same singleton on each call, built with a null schema and null attributes.
        /// </summary>
        protected override IStatelessTopicDetails basicDetails()
        {
            return BASIC_DETAILS;
        }
    }
}
