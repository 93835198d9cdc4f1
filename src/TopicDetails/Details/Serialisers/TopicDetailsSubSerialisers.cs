/*
 * Holds one process-wide table from each topic type to the sub-serialiser for that type's details.
 * The static constructor fills it once and wires every sub-serialiser to one shared topic
 * properties serialiser and one boolean serialiser. It also gives the record and single-value
 * sub-serialisers schema serialisers that share one metadata factory. Instances carry no state of
 * their own; they only read the static table.
 */
using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Content.Metadata.Record;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Common;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    internal sealed class TopicDetailsSubSerialisers
    {
        /// <summary>
        /// Written only by the static constructor; afterwards it is only read, through
        /// GetSerialisers and GetSubSerialiser.
        /// </summary>
        private static readonly Dictionary<TopicType, ISerialiser> SERIALISERS =
            new Dictionary<TopicType, ISerialiser>();

        public TopicDetailsSubSerialisers()
        {
        }

        /// <summary>
        /// Runs once before the type is first used, so the table is complete before any lookup.
        /// </summary>
        static TopicDetailsSubSerialisers()
        {
            var factory = new MetadataFactory();
            var topicPropertiesSerialiser = new TopicPropertiesSerialiser();
            var booleanSerialiser = new BooleanSerialiser();

            var recordSchemaSerialiser = new RecordTopicSchemaSubSerialiser(factory);
            var singleValueSchemaSerialiser = new SingleValueTopicSchemaSerialiser(factory);

            AddSerialiser(TopicType.ROUTING,
                new RoutingTopicDetailsSubSerialiser(topicPropertiesSerialiser, booleanSerialiser));
            AddSerialiser(TopicType.SLAVE,
                new SlaveTopicDetailsSubSerialiser(topicPropertiesSerialiser, booleanSerialiser));
            AddSerialiser(TopicType.STATELESS,
                new StatelessTopicDetailsSubSerialiser(topicPropertiesSerialiser, booleanSerialiser));
            AddSerialiser(TopicType.SINGLE_VALUE,
                new SingleValueTopicDetailsSubSerialiser(topicPropertiesSerialiser, booleanSerialiser,
                    singleValueSchemaSerialiser));
            AddSerialiser(TopicType.RECORD,
                new RecordTopicDetailsSubSerialiser(topicPropertiesSerialiser, booleanSerialiser, recordSchemaSerialiser)
                );

            // These seven types share UniversalTopicDetailsSubSerialiser. Each instance is bound
            // to its own type, so its basic details and created details carry that type.
            AddSerialiser(TopicType.BINARY,
                new UniversalTopicDetailsSubSerialiser(TopicType.BINARY, topicPropertiesSerialiser, booleanSerialiser));
            AddSerialiser(TopicType.JSON,
                new UniversalTopicDetailsSubSerialiser(TopicType.JSON, topicPropertiesSerialiser, booleanSerialiser));
            AddSerialiser(TopicType.INT64,
                new UniversalTopicDetailsSubSerialiser(TopicType.INT64, topicPropertiesSerialiser, booleanSerialiser));
            AddSerialiser(TopicType.DOUBLE,
                new UniversalTopicDetailsSubSerialiser(TopicType.DOUBLE, topicPropertiesSerialiser, booleanSerialiser));
            AddSerialiser(TopicType.STRING,
                new UniversalTopicDetailsSubSerialiser(TopicType.STRING, topicPropertiesSerialiser, booleanSerialiser));
            AddSerialiser(TopicType.RECORD_V2,
                new UniversalTopicDetailsSubSerialiser(TopicType.RECORD_V2, topicPropertiesSerialiser,
                    booleanSerialiser));
            AddSerialiser(TopicType.TIME_SERIES,
                new UniversalTopicDetailsSubSerialiser(TopicType.TIME_SERIES, topicPropertiesSerialiser,
                    booleanSerialiser));
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so registering one type twice
        /// fails the static constructor, which surfaces as TypeInitializationException.
        /// </summary>
        private static void AddSerialiser(TopicType type, ISerialiser serialiser)
        {
            SERIALISERS.Add(type, serialiser);
        }

        /// <summary>
        /// Returns the dictionary's live Values view of the shared table, not a copy.
        /// </summary>
        public IEnumerable<ISerialiser> GetSerialisers()
        {
            return SERIALISERS.Values;
        }

        public ISerialiser GetSubSerialiser(TopicType type)
        {
            ISerialiser serialiser;
            if (!SERIALISERS.TryGetValue(type, out serialiser))
            {
                // A type with no registered entry throws InvalidOperationException naming the
                // type; STRING is registered, for example, but any type left out of the static
                // constructor is not.
                throw new InvalidOperationException(string.Format(
                    "Unsupported serialisation of topic details of type '{0}'.",
                    TopicTypeConverter.GetName(type)));
            }

            return serialiser;
        }
    }
}
