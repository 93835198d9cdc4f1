namespace EvteNex.ClientInterface.Topics
{
    using System;
    using System.IO;
    using Client.Security.Common;
    using DiffusionCore.Serialization;

    /// <summary>
    /// A serializer for <see cref="CreateTopicViewResult" />.
    /// </summary>
    internal sealed class CreateTopicViewResultSerializer : AbstractSerializer<CreateTopicViewResult>
    {
        private readonly TopicViewSerializer topicViewSerializer;
        private readonly ErrorReportSerializer errorReportSerializer;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="topicViewSerializer">
        /// A serializer for a <see cref="TopicView" />. Can not be <code>null</code>.
        /// </param>
        /// <param name="errorReportSerializer">
        /// A serializer for a <see cref="Client.Types.IErrorReport" />. Can not be <code>null</code>.
        /// </param>
        public CreateTopicViewResultSerializer(TopicViewSerializer topicViewSerializer, ErrorReportSerializer errorReportSerializer)
        {
            // Both serializers are checked once at construction, so Write and Read can use them
            // without null checks.
            this.topicViewSerializer = topicViewSerializer ?? throw new ArgumentNullException(nameof(topicViewSerializer));
            this.errorReportSerializer = errorReportSerializer ??
                                         throw new ArgumentNullException(nameof(errorReportSerializer));
        }

        /// <inheritdoc />
        public override void Write(Stream output, CreateTopicViewResult value)
        {
            // Serialize errors first
            WriteReadonlyCollection(output, errorReportSerializer, value.Errors);
            // Only write the view if set
            if (value.View != null)
            {
                // No presence marker is written before the view. The reader expects a view only
                // when the error list it read is empty, and expects nothing after a non-empty
                // list.
                topicViewSerializer.Write(output, value.View);
            }
        }

        /// <inheritdoc />
        protected override CreateTopicViewResult ReadUnchecked(Stream input)
        {
            // Read errors first
            var errors = ReadList(input, errorReportSerializer);
            // Read the view if the operation was successful
            return new CreateTopicViewResult(
                errors.Count == 0 ? topicViewSerializer.Read(input) : null,
                errors);
        }
    }
}
