using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Topics.Details
{
    /// <summary>
    ///     An immutable class representing topic specification information for a
    ///     topic.  Topic specifications control the attributes of topics and are
    ///     sufficient to define topic type, cache, delta and persistence policies.
    /// </summary>
    /// <remarks>
    ///     A topic specification determines <see cref="TopicType">topic type</see>
    ///     and the specification type (and hence representation) of
    ///     <see cref="TopicType.TIME_SERIES">time series</see>,
    ///     <see cref="TopicType.RECORD_V2">record</see>, and
    ///     JSON topics (a convenience for <see cref="TopicType.RECORD_V2"/> topics with a
    /// single <see cref="RecordModelType.JSON">JSON model</see> field).
    ///     <para/>
    ///     A topic specification is constructed using a <see cref="ITopicSpecificationFactory"/> instance.
    /// </remarks>
    /// <seealso cref="ITopicSpecificationFactory"/>
    public interface ITopicSpecification
    {
        /// <summary>
        ///     Returns the type of the topic.
        /// </summary>
        TopicType Type { get; }

        /// <summary>
        ///     Returns the dictionary of topic specifications and their values.
        /// </summary>
        IReadOnlyDictionary<string, string> Properties { get; }

        /// <summary>
        ///     Sets a topic specification property.
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">topic specification setting</param>
        /// <returns>the builder pattern object</returns>
        ITopicSpecification WithProperty(string key, string value);

        /// <summary>
        ///     Sets the topic specifications.
        /// </summary>
        /// <param name="properties">
        ///     A dictionary of properties to be used as topic specifications.
        /// </param>
        /// <returns>the updated <code>IImmutableTopicSpecification</code> object</returns>
        ITopicSpecification WithProperties(IDictionary<string, string> properties);
    }
}
