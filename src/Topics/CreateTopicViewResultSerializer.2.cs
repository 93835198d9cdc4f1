/*
 * Turns a create-topic-view result into stream bytes and back. Error reports go first as a
 * collection, and the topic view follows only when the result holds one. The reader uses the error
 * count to decide whether to read a view.
 */
using System;
using System.IO;
using System.Collections.Generic;

using EvteNex.DiffusionCore.Serialization;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// Serializes/deserializes a <see cref="CreateTopicViewResult" />.
    /// </summary>
    internal sealed class CreateTopicViewResultSerializer : AbstractSerializer<CreateTopicViewResult>
    {
        private readonly TopicViewSerializer topicViewSerializer;
        private readonly ErrorReportSerializer errorReportSerializer;
        /// <summary>
        /// Null for either element serializer throws ArgumentNullException here, not at the first
        /// Write or Read.
        /// </summary>
        public CreateTopicViewResultSerializer(TopicViewSerializer topicViewSerializer, ErrorReportSerializer errorReportSerializer)
        {
            this.topicViewSerializer = topicViewSerializer ?? throw new System.ArgumentNullException(nameof(topicViewSerializer));
            this.errorReportSerializer = errorReportSerializer ?? throw new System.ArgumentNullException(nameof(errorReportSerializer));
        }

        /// <inheritdoc />
        public override void Write(Stream output, CreateTopicViewResult value)
        {
            WriteReadonlyCollection(output, errorReportSerializer, value.Errors);

            // Only write the created view if there were no errors.
            if (value.View != null)
            {
                topicViewSerializer.Write(output, value.View);
            }
        }

        protected override CreateTopicViewResult ReadUnchecked(Stream input)
        {
            List<IErrorReport> reports = ReadList(input, this.errorReportSerializer);

            // A view is read only when zero reports were read, so the stream stays in step only if
            // View is non-null exactly when Errors is empty.
            return new CreateTopicViewResult(
                reports.Count == 0 ? topicViewSerializer.Read(input) : null,
                reports);
        }
    }
}
