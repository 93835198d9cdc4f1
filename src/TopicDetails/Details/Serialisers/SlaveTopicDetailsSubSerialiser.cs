/*
 * Supplies the slave-specific steps to the shared topic details sub-serialiser. The schema is a
 * fixed constant, and the only extra attribute on the wire is the master topic path, written and
 * read as one string.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialisation.Common;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    /// <summary>
    /// Sub-serialiser for SLAVE topic details.
    /// </summary>
    internal class SlaveTopicDetailsSubSerialiser : AbstractTopicDetailsSubSerialiser<ISlaveTopicDetails>
    {
        /// <summary>
        /// Basic details singleton.
        /// </summary>
        private static readonly ISlaveTopicDetails BASIC_DETAILS = new SlaveTopicDetails(null, null);

        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="topicPropertiesSerialiser">Serialiser to use for topic properties.</param>
        public SlaveTopicDetailsSubSerialiser(
            TopicPropertiesSerialiser topicPropertiesSerialiser, BooleanSerialiser booleanSerialiser)
            : base(topicPropertiesSerialiser, booleanSerialiser)
        {
        }

        /// <summary>
        /// Reads no bytes; every slave topic gets the same shared SCHEMA object.
        /// </summary>
        protected override ITopicDetailsSchema ReadSchema(Stream input)
        {
            return SlaveTopicDetails.SCHEMA;
        }

        protected override ITopicDetailsAttributes ReadAttributes(Stream input, BaseAttributes baseAttributes)
        {
            // The base attributes arrive already decoded, and this string is the next field in the
            // stream.
            string masterTopic = EncodedDataCodec.ReadString(input);
            return new SlaveTopicDetailsAttributes(baseAttributes, masterTopic);
        }

        protected override void WriteAdditionalAttributes(Stream output, ITopicDetailsAttributes attributes)
        {
            // The cast requires slave attributes; any other attribute type throws
            // InvalidCastException.
            EncodedDataCodec.WriteString(output, ((ISlaveTopicDetailsAttributes)attributes).MasterTopic);
        }

        protected override ISlaveTopicDetails CreateDetails(ITopicDetailsSchema schema, ITopicDetailsAttributes attributes)
        {
            return new SlaveTopicDetails(schema, attributes);
        }

        /// <summary>
        /// Returns the same singleton each time, built with a null schema and null attributes.
        /// </summary>
        protected override ISlaveTopicDetails basicDetails()
        {
            return BASIC_DETAILS;
        }
    }
}
