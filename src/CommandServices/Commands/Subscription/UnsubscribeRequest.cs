using System;

namespace EvteNex.ClientInterface.CommandServices.Commands.Subscription
{
    /// <summary>
    /// Request from session to unsubscribe from a set of topics.
    /// </summary>
    internal class UnsubscribeRequest : AbstractSubscriptionRequest
    {
        /// <summary>
        /// Constructs an instance of <see cref="UnsubscribeRequest"/>.
        /// </summary>
        /// <param name="topicSelectorExpression">
        /// Expression of the topic selector which the request relates to.
        /// </param>
        public UnsubscribeRequest(String topicSelectorExpression)
            : base(topicSelectorExpression)
        {
        }
    }
}
