using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// A <see cref="SessionPropertiesListenerRegistrationRequest"/> is sent when the client wants to register or deregister for SessionProperties updates in a conversation
    /// </summary>
    /// <remarks>
    /// The request may be either a registration or a deregistration request.
    /// Since deregistrations are rare, instead of subclassing the request themselves, we just carry a null sessionPropertiesIds to select deregistration.
    /// </remarks>
    internal class SessionPropertiesListenerRegistrationRequest
    {
        /// <summary>
        /// The requested property keys, or null for a deregistration request.
        /// </summary>
        public IReadOnlyList<string> RequestedProperties { get; private set; }

        /// <summary>
        /// The <see cref="ConversationId" /> of the conversation.
        /// </summary>
        public ConversationId ConversationId { get; private set; }

        /// <summary>
        /// Private constructor - to create register or deregister permissions instances use the static methods
        /// </summary>
        /// <param name="requestedProperties">The requested property keys.</param>
        /// <param name="conversationId">The <see cref="ConversationId" /> of the conversation.</param>
        private SessionPropertiesListenerRegistrationRequest(IReadOnlyList<string> requestedProperties, ConversationId conversationId)
        {
            // RequestedProperties stays null for a deregistration request. The serializer,
            // equality and ToString all test for that null, so do not replace it with an empty
            // list.
            this.RequestedProperties = requestedProperties;
            this.ConversationId = conversationId;
        }

        /// <summary>
        /// Create a registration request
        /// </summary>
        /// <param name="requestedProperties">The requested property keys.</param>
        /// <param name="conversationId">The <see cref="ConversationId" /> of the conversation.</param>
        /// <returns>The registration request.</returns>
        public static SessionPropertiesListenerRegistrationRequest CreateRegistrationRequest(List<string> requestedProperties, ConversationId conversationId)
        {
            // An empty list still counts as a registration. Only the deregistration factory
            // supplies null.
            return new SessionPropertiesListenerRegistrationRequest(requestedProperties, conversationId);
        }

        /// <summary>
        /// Create a deregistration request
        /// </summary>
        /// <returns>The deregistration request.</returns>
        public static SessionPropertiesListenerRegistrationRequest CreateDeregistrationRequest(ConversationId conversationId)
        {
            // The null property list is what marks this request as a deregistration.
            return new SessionPropertiesListenerRegistrationRequest(null, conversationId);
        }

        protected bool Equals(SessionPropertiesListenerRegistrationRequest other)
        {
            // NullRespectingSequenceEqual compares the property lists in order, so the same keys
            // in a different order are not equal. The null list of a deregistration is handled by
            // that call rather than dereferenced here.
            return RequestedProperties.NullRespectingSequenceEqual(other.RequestedProperties) && object.Equals(this.ConversationId, other.ConversationId);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requiring the exact runtime type keeps equality symmetric if a subclass ever adds
            // fields.
            return obj.GetType() == this.GetType() && Equals((SessionPropertiesListenerRegistrationRequest) obj);
        }

        public override int GetHashCode()
        {
            // Combines a hash of the property list with the conversation id, so requests that are
            // equal under Equals get the same hash.
            return HashCode.Combine(HashCode.GetValueHashCode(this.RequestedProperties), ConversationId.GetHashCode());
        }

        public override string ToString()
        {
            var result = new StringBuilder(200);
            // Prints "Deregister" when the list is null. Otherwise it prints "Register" followed
            // by the keys.
            result.AppendFormat("{0}:{1} {2}", GetType().Name, ConversationId,
                RequestedProperties == null ? "Deregister" : ("Register " + RequestedProperties.ToArray().ToElementString()));
            return result.ToString();
        }
    }
}
