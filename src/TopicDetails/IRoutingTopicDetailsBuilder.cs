namespace EvteNex.ClientInterface.TopicDetails;

using System;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.TopicDetails.Details;

/// <summary>
/// Builder interface for routing topics.
/// </summary>
[Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
public interface IRoutingTopicDetailsBuilder : ITopicDetailsBuilder<IRoutingTopicDetailsBuilder, IRoutingTopicDetails>
{
    /// <summary>
    /// Sets the handler in the topic details builder.
    /// </summary>
    /// <remarks>
    /// Takes the unqualified name of a handler instance as a string.
    /// </remarks>
    /// <param name="handler">String value of a handler instance as a string.</param>
    /// <returns>This, to facilitate fluent builders.</returns>
    IRoutingTopicDetailsBuilder SetHandler(string handler);
}
