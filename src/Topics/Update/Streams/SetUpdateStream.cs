using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// An <seealso cref="IUpdateStream"/> that sends updates to the server on 
    /// an existing topic. Writes are not conflated and have blocking behaviours.
    /// <P>
    /// Instances throw a <seealso cref="NoSuchTopicException"/> when a write is attempted
    /// but the topic does not exist. If the topic subsequently is created, the send
    /// will succeed again.
    /// </summary>
    /// <date>10 June 2016</date>
    /// <since>5.7</since>
    internal sealed class SetUpdateStream<TValue> : IInternalUpdateStream<TValue>
    {
        /// <summary>
        /// Holds the stream id and the RetainsValue flag that decides whether a full value or a
        /// delta is sent.
        /// </summary>
        private readonly CreateUpdateStreamResponse createUpdateStreamResponse;
        private readonly IDelegateUpdateStream<TValue> parentStream;

        /// <summary>
        /// Gets the value.
        /// </summary>
        public TValue Value { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentStream"> the client connection</param>
        /// <param name="currentValue">the current value</param>
        /// <param name="createUpdateStreamResponse">the topic add or topic lookup result</param>
        public SetUpdateStream(IDelegateUpdateStream<TValue> parentStream, CreateUpdateStreamResponse createUpdateStreamResponse, TValue currentValue)
        {
            this.parentStream = parentStream;
            this.createUpdateStreamResponse = createUpdateStreamResponse;
            this.Value = currentValue;
        }

        /// <summary>
        /// Attempt to validate the topic based on associated topic type and specifications (if this update 
        /// stream was acquired via a TypedTopicSelector).
        /// <para>
        /// This method should be called in order to raise any validation errors immediately and prior to
        /// submitting data or connecting to the server.
        /// </para>
        /// <para>
        /// Any exceptions reported by the future would also be raised by setAsync(object) 
        /// and the asychronous nature of that method means that it would not be possible to correctly determine
        /// where a validation error occurred.
        /// </para>
        /// </summary>
        /// <returns>A task indicating whether the topic existed (or the result of a create) once it has successfully been validated or raising an exception if the topic cannot be validated</returns>
        public Task<TopicCreationResult> ValidateAsync()
        {
            return ValidateAsync(CancellationToken.None);
        }

        /// <summary>
        /// Attempt to validate the topic based on associated topic type and specifications (if this update 
        /// stream was acquired via a TypedTopicSelector).
        /// <para>
        /// This method should be called in order to raise any validation errors immediately and prior to
        /// submitting data or connecting to the server.
        /// </para>
        /// <para>
        /// Any exceptions reported by the future would also be raised by setAsync(object) 
        /// and the asychronous nature of that method means that it would not be possible to correctly determine
        /// where a validation error occurred.
        /// </para>
        /// </summary>
        /// <param name="cancellationToken">
        ///          The cancellation token.
        ///          </param>
        /// <returns>A task indicating whether the topic existed (or the result of a create) once it has successfully been validated or raising an exception if the topic cannot be validated</returns>
        /// <exception cref="OperationCanceledException">if the operation was cancelled</exception>
        public async Task<TopicCreationResult> ValidateAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Asks the server to check the stream id. Success always reports EXISTS, because
                // this stream only writes to a topic that already exists.
                await parentStream.Services.ValidateService.SendRequestAsync<object>(createUpdateStreamResponse.StreamId, cancellationToken).ConfigureAwait(false);
                parentStream.OnValidateCompleted(createUpdateStreamResponse);
                return TopicCreationResult.EXISTS;
            }
            catch (Exception e)
            {
                // Hands the failure to the parent, which replaces its delegate with a failed
                // stream.
                parentStream.OnValidateFailed(e);
                throw;
            }
        }

        /// <summary>
        /// Callback invoked if validate failed. Replaces the delegate stream with a failed update stream
        /// so all future attempts to set a value will raise the same exception.
        /// </summary>
        public void OnValidateFailed(Exception exception)
        {
            // Passes the current value in a tuple, so the failed stream still reports the last
            // value.
            parentStream.SetDelegateStream(new InvalidUpdateStream<TValue>(parentStream, Tuple.Create(Value), exception));
        }

        public void OnValidateCompleted(CreateUpdateStreamResponse response)
        {
            // No-op
        }

        /// <summary>
        /// Asynchronously submits an update to the topic.
        /// </summary>
        /// <param name="value">
        /// The updated value.
        /// </param>
        /// <returns>A task which will complete when the update has been applied</returns>
        /// <exception cref="NoSuchTopicException">if topic did not exist</exception>
        /// <exception cref="WrongTopicTypeException">if type of topic doesn't match</exception>
        /// <exception cref="WrongValueTypeException">if type of value doesn't match topic type</exception>
        /// <exception cref="TypeNotInitializedException">is the associated TopicSet has not been initialized</exception>"
        public Task<TopicCreationResult> SetAsync(TValue value)
        {
            return SetAsync(value, CancellationToken.None);
        }

        /// <summary>
        /// Write the byte array using the configured options.
        /// </summary>
        /// <param name="value">the value to write</param>
        /// <param name="cancellationToken">the cancellation token</param>
        /// <returns>a task which may be used to capture any response to the write.</returns>
        ///  <exception cref="OperationCanceledException">if the operation was cancelled</exception>
        public async Task<TopicCreationResult> SetAsync(TValue newValue, CancellationToken cancellationToken)
        {
            parentStream.CheckValue(newValue);

            // When the topic retains its value, a delta from the previous local value is sent;
            // otherwise the full value is sent.
            IBytes bytes = createUpdateStreamResponse.RetainsValue ? parentStream.CalculateDelta(Value, newValue) : parentStream.DataType.ToBytes(newValue);

            // Update the stored value immediately
            this.Value = newValue;

            try
            {
                UpdateStreamRequest request = new UpdateStreamRequest(createUpdateStreamResponse.StreamId, bytes);

                // The service chosen must match how the bytes were built: deltas go to
                // DeltaService, full values to SetService.
                if (createUpdateStreamResponse.RetainsValue)
                {
                    await parentStream.Services.DeltaService.SendRequestAsync<object>(request, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await parentStream.Services.SetService.SendRequestAsync<object>(request, cancellationToken).ConfigureAwait(false);
                }

                parentStream.OnSetCompleted(createUpdateStreamResponse);

                return TopicCreationResult.EXISTS;
            }
            catch (Exception e)
            {
                // After any send failure the parent swaps to a failed stream, so later sets raise
                // the same exception.
                parentStream.OnSetFailed(e);
                throw;
            }
        }

        public void OnSetFailed(Exception exception)
        {
            // Carries the newly set value, which has already been stored even though this send
            // failed.
            parentStream.SetDelegateStream(new InvalidUpdateStream<TValue>(parentStream, Tuple.Create(Value), exception));
        }

        public void OnSetCompleted(CreateUpdateStreamResponse response)
        {
            // No-op
        }
    }
}
