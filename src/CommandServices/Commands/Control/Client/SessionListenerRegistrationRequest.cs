using System;
using System.Collections.Generic;
using System.ComponentModel;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialisation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// A request to resgister a session, or deregister the session, with
    /// a session listener
    /// </summary>
    internal class SessionListenerRegistrationRequest
    {
        /// <summary>
        /// Session details set that will be empty
        /// this will be recognised as a de-register request.
        /// </summary>
        public static ISerialisationOption<List<DetailType>> NONE_SESSION_DETAILS =
            new SerialisationOptionNone<List<DetailType>>();

        // Detail types associated with request
        private readonly ISerialisationOption<List<DetailType>> theSessionDetails;

        /// <returns>the associated session details set</returns>
        public ISerialisationOption<List<DetailType>> SessionDetails
        {
            get => theSessionDetails;
        }

        /// <returns>the key for this registration request</returns>
        public ConversationId ConversationId { get; private set; }

        /// <summary>
        /// Construct a request message to register or deregister a client.
        /// </summary>
        public SessionListenerRegistrationRequest(
            ISerialisationOption<List<DetailType>> sessionDetails,
            ConversationId conversationId)
        {
            theSessionDetails = sessionDetails;
            ConversationId = conversationId;
        }

        /// <summary>
        /// Construct a session request message to register or deregister a conversationId.
        /// </summary>
        public static SessionListenerRegistrationRequest CreateRegistrationRequest(
            List<DetailType> set,
            ConversationId conversationId)
        {
            // The list is copied so later changes to the caller's list do not alter the request
            // after it is built.
            return new SessionListenerRegistrationRequest(
                new SerialisationOptionSome<List<DetailType>>(
                    new List<DetailType>(set)),
                conversationId);
        }

        /// <summary>
        /// Construct a deregister request message.
        /// <para>
        /// This deregistration request is created when there are no sessionDetails specified.
        /// </para>
        /// </summary>
        public static SessionListenerRegistrationRequest CreateDeregistrationRequest(
            ConversationId conversationId)
        {
            // Every deregistration shares the single NONE_SESSION_DETAILS instance, so the absent
            // option is what marks the request as a deregistration.
            return new SessionListenerRegistrationRequest(
                NONE_SESSION_DETAILS,
                conversationId);
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate(
                HashCode.INITIAL_HASH,
                SessionDetails,
                ConversationId);
        }

        /// <summary>
        /// Two requests are equal when their conversation ids match and their detail options are
        /// equal, so registration and deregistration for the same conversation differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is SessionListenerRegistrationRequest request &&
                ConversationId.Equals(request.ConversationId) &&
                SessionDetails.Equals(request.SessionDetails);
        }

        [Localizable(false)]
        public override string ToString()
        {
            // The details option is printed through its own ToString, so an absent option shows
            // however the none option renders itself.
            return $"{GetType().Name}({theSessionDetails}, {ConversationId})";
        }
    }
}
