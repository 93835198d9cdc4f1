using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// An update stream that hands its calls to a replaceable state, and gives its states what
    /// they need to send requests.
    /// </summary>
    /// <typeparam name="TValue">The type of the topic values.</typeparam>
    internal interface IDelegateUpdateStream<TValue> : IInternalUpdateStream<TValue>
    {
        /// <summary>
        /// Gets the path of the topic.
        /// </summary>
        string TopicPath { get; }

        /// <summary>
        /// Gets the type of the topic.
        /// </summary>
        TopicType TopicType { get; }

        /// <summary>
        /// Gets the update constraint.
        /// </summary>
        IUpdateConstraint UpdateConstraint { get; }

        /// <summary>
        /// Gets the data type used to update the topic.
        /// </summary>
        IDataType<TValue> DataType { get; }

        /// <summary>
        /// Gets the services the states use to send their requests.
        /// </summary>
        ServiceContext Services { get; }

        /// <summary>
        /// Replaces the state that the calls are handed to.
        /// </summary>
        /// <param name="newDelegateStream">The new state.</param>
        void SetDelegateStream(IInternalUpdateStream<TValue> newDelegateStream);

        /// <summary>
        /// Calculates the bytes to send for an update from the old value to the new value: a
        /// delta, or the whole new value.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>The bytes to send.</returns>
        IBytes CalculateDelta(TValue oldValue, TValue newValue);

        /// <summary>
        /// Checks that a value can be sent.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentNullException">The value is <c>null</c> and the topic type does not allow it.</exception>
        void CheckValue(TValue value);
    }
}
