using System;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    /// <summary>
    /// An internal updater class that can be used to update topics for any IDataType.
    /// </summary>
    /// <remarks>
    /// Do not use this class within your own code.
    /// </remarks>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal class UniversalValueUpdater<TValue> : IValueUpdater<TValue>
    {
        private readonly IDataType<TValue> dataType;

        /// <summary>
        /// Gets an object that can update arbitrary objects.
        /// </summary>
        protected IBytesUpdater Updater { get; }

        /// <summary>
        /// Initialises a new instance of the <see cref="UniversalValueUpdater{TValue}"/> class.
        /// </summary>
        /// <param name="dataType">A data type that can be serialised to bytes.</param>
        /// <param name="bytesUpdater">A updater for bytes</param>
        public UniversalValueUpdater(IDataType<TValue> dataType, IBytesUpdater bytesUpdater)
        {
            Updater = bytesUpdater;
            this.dataType = dataType;
        }

        /// <inheritdoc/>
        public void Update(string topicPath, TValue value, ITopicUpdaterUpdateCallback callback)
        {
            // This overload checks only the callback, and the overload it delegates to checks the
            // topic path. The plain callback becomes the context, paired with
            // AbstractUpdater.UPDATE_CALLBACK_ADAPTER as the context callback.
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            Update(
                topicPath,
                value,
                callback,
                AbstractUpdater.UPDATE_CALLBACK_ADAPTER);
        }

        /// <inheritdoc/>
        public virtual void Update<TContext>(string topicPath, TValue value, TContext context,
            ITopicUpdaterUpdateContextCallback<TContext> callback)
        {
            if (topicPath == null)
            {
                throw new ArgumentNullException(nameof(topicPath));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            try
            {
                // Serialisation happens before UpdateBytes is called, so a value that fails to
                // serialise is never sent.
                Updater.UpdateBytes(
                    topicPath,
                    ValueToInternalBytes(value),
                    context,
                    callback);
            }
            catch (System.IO.IOException e)
            {
                // Only IOException is wrapped, as an ArgumentException whose message includes the
                // value's string form. Other exceptions propagate unchanged.
                throw new ArgumentException("Failure processing value " + value, e);
            }
        }

        /// <summary>
        /// Transform a value into bytes.
        /// </summary>
        /// <param name="value">Value being transformed.</param>
        /// <returns>The bytes representation of the value.</returns>
        protected IInternalBytes ValueToInternalBytes(TValue value)
        {
            return Data.Bytes.FromBytes(dataType.ToBytes(value));
        }

        /// <inheritdoc/>
        public virtual TValue GetCachedValue(string topicPath)
        {
            // This class keeps no cache. It always returns default(TValue), and both
            // RemoveCachedValues overloads do nothing unless a subclass overrides them.
            return default(TValue);
        }

        /// <inheritdoc/>
        public virtual void RemoveCachedValues(string topics)
        {
        }

        /// <inheritdoc/>
        public virtual void RemoveCachedValues(ITopicSelector topics)
        {
        }
    }
}
