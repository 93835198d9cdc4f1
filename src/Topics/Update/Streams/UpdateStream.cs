using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Basic update stream implementation.
    /// </summary>
    /// <since>5.9</since>
    /// <date>21st Jun 2016</date>
    internal sealed class UpdateStream<TValue> : IDelegateUpdateStream<TValue>
    {
        /// <summary>
        /// Guards swapping the delegate and every call forwarded to it, so a call always goes to
        /// one consistent delegate.
        /// </summary>
        private readonly object locker = new object();

        private readonly Action<TValue> checkValueAction;
        private readonly Func<TValue, TValue, IBytes> calculateDeltaFunc;
        /// <summary>
        /// Stays null until SetDelegateStream is called; any forwarded call before that throws.
        /// </summary>
        private IInternalUpdateStream<TValue> delegateStream;

        /// <summary>
        /// Full name of topic.
        /// </summary>
        public string TopicPath { get; }

        /// <summary>
        /// Get the topic type for the update source.
        /// </summary>
        public TopicType TopicType { get; }

        /// <summary>
        /// Get the update constraint for the update source.
        /// </summary>
        public IUpdateConstraint UpdateConstraint { get; }

        /// <summary>
        /// Get the data-type used to update the topic.
        /// </summary>
        public IDataType<TValue> DataType { get; }

        /// <summary>
        /// Streams use these services to send their requests.
        /// </summary>
        public ServiceContext Services { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public TValue Value
        {
            get
            {
                lock (locker)
                {
                    return delegateStream.Value;
                }
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="services">the service context</param>
        /// <param name="dataType">the data type used to serialize updates</param>
        /// <param name="topicPath">the fully-qualified topic path</param>
        /// <param name="topicType">the topic type</param>
        /// <param name="updateConstraint">the update constraint</param>
        /// <param name="checkValueAction">the value check action</param>
        /// <param name="calculateDeltaFunc">the function used to calculate deltas</param>
        public UpdateStream(ServiceContext services, IDataType<TValue> dataType, string topicPath, TopicType topicType, IUpdateConstraint updateConstraint, Action<TValue> checkValueAction, Func<TValue, TValue, IBytes> calculateDeltaFunc)
        {
            TopicType = topicType;
            TopicPath = topicPath;
            UpdateConstraint = updateConstraint;
            DataType = dataType;

            Services = services;
            this.checkValueAction = checkValueAction;
            this.calculateDeltaFunc = calculateDeltaFunc;
        }

        public Task<TopicCreationResult> ValidateAsync()
        {
            // The lock covers only choosing the delegate and starting the call; the returned task
            // finishes outside the lock.
            lock (locker)
            {
                return delegateStream.ValidateAsync();
            }
        }

        public Task<TopicCreationResult> ValidateAsync(CancellationToken cancellationToken)
        {
            lock (locker)
            {
                return delegateStream.ValidateAsync(cancellationToken);
            }
        }

        public void OnValidateFailed(Exception exception)
        {
            lock (locker)
            {
                delegateStream.OnValidateFailed(exception);
            }
        }

        public void OnValidateCompleted(CreateUpdateStreamResponse response)
        {
            lock (locker)
            {
                delegateStream.OnValidateCompleted(response);
            }
        }

        public Task<TopicCreationResult> SetAsync(TValue value)
        {
            lock (locker)
            {
                return delegateStream.SetAsync(value);
            }
        }

        public Task<TopicCreationResult> SetAsync(TValue value, CancellationToken cancellationToken)
        {
            lock (locker)
            {
                return delegateStream.SetAsync(value, cancellationToken);
            }
        }

        public void OnSetFailed(Exception exception)
        {
            lock (locker)
            {
                delegateStream.OnSetFailed(exception);
            }
        }

        public void OnSetCompleted(CreateUpdateStreamResponse response)
        {
            lock (locker)
            {
                delegateStream.OnSetCompleted(response);
            }
        }

        /// <summary>
        /// Called by a delegate, for example after a failed set or validate, to install a
        /// replacement. Every later call goes to the new delegate.
        /// </summary>
        public void SetDelegateStream(IInternalUpdateStream<TValue> newDelegateStream)
        {
            lock (locker)
            {
                delegateStream = newDelegateStream;
            }
        }

        /// <summary>
        /// Invoke calculate delta function.
        /// </summary>
        /// <param name="oldValue">the old value</param>
        /// <param name="newValue">the new value</param>
        /// <returns>calculate delta</returns>
        public IBytes CalculateDelta(TValue oldValue, TValue newValue)
        {
            // Not locked; the function gets the old and new values exactly as the caller passes
            // them.
            return this.calculateDeltaFunc.Invoke(oldValue, newValue);
        }

        /// <summary>
        /// Invoke check value action.
        /// </summary>
        /// <param name="value">value</param>
        public void CheckValue(TValue value)
        {
            this.checkValueAction.Invoke(value);
        }
    }
}
