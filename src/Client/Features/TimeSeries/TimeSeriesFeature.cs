/*
 * Appends and edits time series events by turning a typed value into bytes and sending a request
 * to one of three server services; it also exposes a range query built on a fourth service. Every
 * append and edit follows the same path: look up the data type for TValue, serialize the value,
 * make sure the bytes are an internal bytes object, build the request and return the service's
 * task. The overloads without a token pass CancellationToken.None, and the timestamped append also
 * sends its time as Unix milliseconds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.TimeSeries.Query;
using EvteNex.ClientInterface.TimeSeries.Update;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Features.TimeSeries
{
    internal sealed class TimeSeriesFeature : Feature, ITimeSeries
    {
        // Services
        private readonly IDataTypes dataTypes;
        private readonly IServiceReference appendService;
        private readonly IServiceReference appendTimestampService;
        private readonly IServiceReference editService;
        public IRangeQuery<IBytes> RangeQuery { get; }

        public TimeSeriesFeature(ISession session, IInternalSession internalSession, IDataTypes dataTypes)
            : base(session, internalSession)
        {
            // A null dataTypes is rejected when the feature is constructed rather than on the
            // first append or edit.
            this.dataTypes = dataTypes ??
                             throw new ArgumentNullException("dataTypes");

            IServiceLocator locator = internalSession.ServiceLocator;
            // The range query is created once, here, over the range query service, with IBytes as
            // its value type.
            RangeQuery = EvteNex.ClientInterface.TimeSeries.Query.RangeQuery<IBytes>
                .CreateDefault(locator.ObtainService(StandardServices.RANGE_QUERY));
            appendService = locator.ObtainService(StandardServices.TIME_SERIES_APPEND);
            appendTimestampService = locator.ObtainService(StandardServices.TIME_SERIES_TIMESTAMP_APPEND);
            editService = locator.ObtainService(StandardServices.TIME_SERIES_EDIT);
        }

        public Task<IEventMetadata> AppendAsync<TValue>(string topicPath, TValue value)
        {
            return AppendAsync(topicPath, value, CancellationToken.None);
        }

        public Task<IEventMetadata> AppendAsync<TValue>(string topicPath, TValue value,
            CancellationToken cancellationToken)
        {
            // These methods are not async, so a null topic path throws immediately at the call
            // rather than through the returned task.
            if (topicPath == null) throw new ArgumentNullException("topicPath");

            IDataType<TValue> dataType = dataTypes.Get<TValue>();
            IBytes bytes = dataType.ToBytes(value);
            // Requests need an internal bytes object; bytes of any other implementation are copied
            // into a new Bytes that covers the whole array, from offset 0 for its full length.
            IInternalBytes internalBytes = bytes as IInternalBytes;
            if (internalBytes == null)
            {
                byte[] bytesBytes = bytes.ToByteArray();
                internalBytes = new Bytes(bytesBytes, 0, bytesBytes.Length);
            }

            TimeSeriesAppendRequest request = new TimeSeriesAppendRequest(
                topicPath, dataType, internalBytes);

            // The service's task is returned directly; the event metadata arrives when the server
            // replies.
            return appendService.SendRequestAsync<IEventMetadata>(request, cancellationToken);
        }

        public Task<IEventMetadata> AppendAsync<TValue>(string topicPath, TValue value,
            DateTimeOffset timestamp)
        {
            return AppendAsync(topicPath, value, timestamp, CancellationToken.None);
        }

        public Task<IEventMetadata> AppendAsync<TValue>(string topicPath, TValue value,
            DateTimeOffset timestamp, CancellationToken cancellationToken)
        {
            if (topicPath == null) throw new ArgumentNullException("topicPath");

            IDataType<TValue> dataType = dataTypes.Get<TValue>();
            IBytes bytes = dataType.ToBytes(value);
            IInternalBytes internalBytes = bytes as IInternalBytes;
            if (internalBytes == null)
            {
                byte[] bytesBytes = bytes.ToByteArray();
                internalBytes = new Bytes(bytesBytes, 0, bytesBytes.Length);
            }

            // The timestamp is sent as milliseconds since the Unix epoch in UTC, so a time one
            // second after the epoch becomes 1000 whatever its offset.
            TimeSeriesTimestampAppendRequest request = new TimeSeriesTimestampAppendRequest(
                topicPath, dataType, internalBytes, timestamp.ToUnixTimeMilliseconds());

            return appendTimestampService.SendRequestAsync<IEventMetadata>(request, cancellationToken);
        }

        public Task<IEventMetadata> EditAsync<TValue>(string topicPath, long originalSequence, TValue value)
        {
            return EditAsync(topicPath, originalSequence, value, CancellationToken.None);
        }

        public Task<IEventMetadata> EditAsync<TValue>(string topicPath, long originalSequence, TValue value,
            CancellationToken cancellationToken)
        {
            if (topicPath == null) throw new ArgumentNullException("topicPath");

            IDataType<TValue> dataType = dataTypes.Get<TValue>();
            IBytes bytes = dataType.ToBytes(value);
            IInternalBytes internalBytes = bytes as IInternalBytes;
            if (internalBytes == null)
            {
                byte[] bytesBytes = bytes.ToByteArray();
                internalBytes = new Bytes(bytesBytes, 0, bytesBytes.Length);
            }

            // The edit request passes originalSequence unchanged, ahead of the new value's bytes,
            // and the reply is the metadata returned by the edit service.
            TimeSeriesEditRequest request = new TimeSeriesEditRequest(
                topicPath, dataType, originalSequence, internalBytes);

            return editService.SendRequestAsync<IEventMetadata>(request, cancellationToken);
        }
    }
}
