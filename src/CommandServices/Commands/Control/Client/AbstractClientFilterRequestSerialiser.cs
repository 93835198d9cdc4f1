/*
 * Converts client filter requests to and from a stream. Each request is a session filter string
 * followed by a topic selector. Any request type that has a parameterless constructor and settable
 * SessionFilter and TopicSelector properties can use it. Subclasses only name the concrete request
 * type and pass the topic selector serialiser through. ReadUnchecked and Write must keep the same
 * field order.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.CommandServices.Serialisers;
    using EvteNex.ClientInterface.TopicSelectors;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;
    using System.IO;

    /// <summary>
    /// Base serialiser to use for <see cref="ClientFilterRequestBase"/>.
    /// </summary>
    /// <typeparam name="T">
    /// Type of request this serialiser handles.
    /// </typeparam>
    internal abstract class AbstractClientFilterRequestSerialiser<T>
        : AbstractSerialiser<T>
        where T : ClientFilterRequestBase, new()
    {
        protected readonly TopicSelectorSerialiser TopicSelectorSerialiser;

        protected AbstractClientFilterRequestSerialiser(
            TopicSelectorSerialiser topicSelectorSerialiser)
        {
            TopicSelectorSerialiser = topicSelectorSerialiser;
        }

        /// <inheritdoc/>
        protected override T ReadUnchecked(Stream input)
        {
            var sessionFilter = EncodedDataCodec.ReadString(input);
            // The selector is read only after the filter string because Write emits them in that
            // order.
            var topicSelector = TopicSelectorSerialiser.Read(input);

            return new T { SessionFilter = sessionFilter, TopicSelector = topicSelector };
        }

        /// <inheritdoc/>
        public override void Write(Stream output, T value)
        {
            EncodedDataCodec.WriteString(output, value.SessionFilter);
            TopicSelectorSerialiser.Write(output, value.TopicSelector);
        }
    }
}
