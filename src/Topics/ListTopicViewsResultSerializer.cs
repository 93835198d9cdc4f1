namespace EvteNex.ClientInterface.Topics
{
    using System;
    using System.IO;
    using DiffusionCore.Serialization;

    /// <summary>
    /// A serializer for <see cref="ListTopicViewsResult" />.
    /// </summary>
    internal sealed class ListTopicViewsResultSerializer : AbstractSerializer<ListTopicViewsResult>
    {
        private readonly TopicViewSerializer topicViewSerializer;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="topicViewSerializer">
        /// A serializer for a <see cref="TopicView"/>. Can not be <code>null</code>.
        /// </param>
        public ListTopicViewsResultSerializer(TopicViewSerializer topicViewSerializer)
        {
            // The one element serializer is shared by Write and Read, so both sides encode each
            // view the same way.
            this.topicViewSerializer = topicViewSerializer ?? throw new ArgumentNullException(nameof(topicViewSerializer));
        }

        /// <inheritdoc />
        public override void Write(Stream output, ListTopicViewsResult value)
        {
            // The Views collection is written with the view serializer, and Read reads it back
            // with that same serializer.
            WriteReadonlyCollection(output, topicViewSerializer, value.Views);
        }

        /// <inheritdoc />
        protected override ListTopicViewsResult ReadUnchecked(Stream input)
        {
            return new ListTopicViewsResult(ReadList(input, topicViewSerializer));
        }
    }
}
