/*
 * Writes and reads a listener registration result as a single collection of error reports. Each
 * report is handed to the injected error report serializer, so Write and ReadUnchecked must use
 * the same collection layout.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    internal sealed class SessionEventListenerRegistrationResultSerializer
        : AbstractSerializer<SessionEventListenerRegistrationResult>
    {
        public SessionEventListenerRegistrationResultSerializer(
          ErrorReportSerializer errorReportSerializer
        )
        {
            this.errorReportSerializer = errorReportSerializer ?? throw new ArgumentNullException("errorReportSerializer");
        }

        public override void Write(Stream output, SessionEventListenerRegistrationResult value) =>
          WriteReadonlyCollection(output, errorReportSerializer, value.Errors);

        /// <summary>
        /// The collection read back becomes the Errors of a new result, so an empty collection
        /// yields a result equal to SUCCESS.
        /// </summary>
        protected override SessionEventListenerRegistrationResult ReadUnchecked(Stream input) =>
          new SessionEventListenerRegistrationResult(ReadCollection(input, errorReportSerializer));

        private readonly ErrorReportSerializer errorReportSerializer;
    }
}
