using System;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.CommandServices.Commands.Subscription
{
    /// <summary>
    /// Base class for subscription and unsubscription requests.
    /// </summary>
    internal abstract class AbstractSubscriptionRequest
    {
        /// <summary>
        /// Constructs an instance of <see cref="AbstractSubscriptionRequest"/>.
        /// </summary>
        /// <param name="topicSelectorExpression">
        /// Expression of the topic selector which the request relates to.
        /// </param>
        protected AbstractSubscriptionRequest(string topicSelectorExpression)
        {
            SelectorExpression = topicSelectorExpression;
        }

        /// <summary>
        /// <see cref="object.GetHashCode()" />
        /// </summary>
        public override int GetHashCode()
        {
            // Hash uses only the selector expression, matching Equals, so requests of different
            // subclasses with the same expression hash alike.
            return HashCode.Calculate(HashCode.INITIAL_HASH, SelectorExpression);
        }

        /// <summary>
        /// Determine whether 2 instances of this type are equal.
        /// </summary>
        /// <param name="obj">
        /// Value to compare to.
        /// </param>
        /// <returns>
        /// True if the parameter is non null, not the same object reference and value equal.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The cast accepts any subclass, so a subscribe and an unsubscribe request with the
            // same expression compare equal; only the expression is compared.
            var rhs = obj as AbstractSubscriptionRequest;
            return rhs != null &&
                this.SelectorExpression == rhs.SelectorExpression;
        }

        /// <summary>
        /// Expression of the topic selector which the request relates to
        /// </summary>
        public string SelectorExpression
        {
            get;
            private set;
        }

        /// <summary>
        /// <see cref="object.ToString()" />
        /// </summary>
        [System.ComponentModel.Localizable(false)]
        public override string ToString()
        {
            // Example: an UnsubscribeRequest for "a/b" prints "UnsubscribeRequest: a/b".
            return String.Format("{0}: {1}", GetType().Name, SelectorExpression);
        }
    }

}
