using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// This command represents a message request to be send from a single client to a single <see cref="ISession" />
    /// context.
    /// </summary>
    internal sealed class MessagingClientForwardSendRequest : IRequest
    {
        /// <summary>
        /// Non-null, session ID to target this message at.
        /// </summary>
        public IInternalSessionId SessionId { get; }

        /// <summary>
        /// Non-null, path to the session target the message at.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Non-null, message body as a a corresponding data type.
        /// </summary>
        public IDataType DataType { get; }

        /// <summary>
        /// Non-null, message body as a a corresponding data type.
        /// </summary>
        public IInternalBytes Request { get; }

        /// <summary>
        /// Non-null, message session properties to send.
        /// </summary>
        public Dictionary<string, string> SessionProperties { get; }

        /// <summary>
        /// Conversation context - NULL for non-conversational messages.
        /// </summary>
        public ConversationId ConversationId { get; }


        /// <summary>
        /// Initializes a new instance of the <see cref="MessagingClientForwardSendRequest" /> class.
        /// </summary>
        /// <param name="sessionId">Session ID to target this message at.</param>
        /// <param name="path">Path to the session to target the message at.</param>
        /// <param name="dataType">Message body as a a corresponding data type.</param>
        /// <param name="request">Message body as a a corresponding data type.</param>
        /// <param name="sessionProperties">Message session properties to send.</param>
        /// <param name="conversationId">Conversation context.</param>
        public MessagingClientForwardSendRequest(
            IInternalSessionId sessionId,
            string path,
            IDataType dataType,
            IInternalBytes request,
            Dictionary<string, string> sessionProperties,
            ConversationId conversationId)
        {
            // ConversationId is the only field not checked for null here. It may be null, and
            // Equals and GetHashCode allow for that.
            ConversationId = conversationId;
            SessionId = sessionId ?? throw new ArgumentNullException(nameof(sessionId));
            Path = path ?? throw new ArgumentNullException(nameof(path));
            DataType = dataType ?? throw new ArgumentNullException(nameof(dataType));
            Request = request ?? throw new ArgumentNullException(nameof(request));
            SessionProperties = sessionProperties ?? throw new ArgumentNullException(nameof(sessionProperties));
        }

        public int GetSize()
        {
            return MessagingClientForwardSendRequestSerializer.GetSize(this);
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            return obj is MessagingClientForwardSendRequest other
                   && SessionId.Equals(other.SessionId)
                   && Path == other.Path
                   && DataType == other.DataType
                   && Request.Equals(other.Request)
                   && Equals(ConversationId, other.ConversationId)
                   && SessionProperties.Count == other.SessionProperties.Count
                   && !SessionProperties.Except(other.SessionProperties).Any();
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                ConversationId?.GetHashCode() ?? 0,
                SessionId.GetHashCode(),
                Path.GetHashCode(),
                DataType.GetHashCode(),
                Request.GetHashCode(),
                HashCode.GetKeyValueHashCode(SessionProperties));
        }

        public override string ToString()
        {
            // The session properties and conversation ID are left out of the text.
            return $"{nameof(MessagingClientForwardSendRequest)}[{SessionId}, {Path}, {DataType}, {Request}]";
        }
    }
}
