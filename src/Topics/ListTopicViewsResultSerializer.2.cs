/*
 * Writes a list-topic-views result as a collection of topic views, each encoded by the injected
 * TopicViewSerializer, and reads it back into a new result through the same element serializer.
 */
using System;
using System.IO;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// Serializes/deserializes a <see cref="ListTopicViewsResult" />.
    /// </summary>
    internal sealed class ListTopicViewsResultSerializer : AbstractSerializer<ListTopicViewsResult>
    {
        private readonly TopicViewSerializer topicViewSerializer;
        public ListTopicViewsResultSerializer(TopicViewSerializer topicViewSerializer)
        {
            this.topicViewSerializer = topicViewSerializer ?? throw new ArgumentNullException(nameof(topicViewSerializer));
        }

        /// <inheritdoc />
        public override void Write(Stream output, ListTopicViewsResult value)
        {
            WriteReadonlyCollection(output, topicViewSerializer, value.Views);
        }

        /// <inheritdoc />
        protected override ListTopicViewsResult ReadUnchecked(Stream input)
        {
            // The result constructor rejects only null, so whatever list ReadList returns,
            // including an empty one, is accepted.
            return new ListTopicViewsResult(ReadList(input, this.topicViewSerializer));
        }
    }
}
