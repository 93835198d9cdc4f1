using System;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// This command represents a message request to be send from a single client to all the <see cref="IServerSession"/>s
    /// specified by the provided filter.
    /// </summary>
    internal sealed class MessagingClientFilterSendRequest : IRequest
    {
        /// <summary>
        /// Conversation context - {@link ConversationId.NULL} for non-conversational messages.
        /// </summary>
        public ConversationId ConversationId { get; }

        /// <summary>
        /// Non-null, session-filter to target the message at
        /// </summary>
        public string Filter { get; }

        /// <summary>
        /// Non-null, path to the session target the message at
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Message body as a a corresponding data type.
        /// </summary>
        public IDataType DataType { get; }

        /// <summary>
        /// Message body as a a corresponding data type.
        /// </summary>
        public IInternalBytes Request { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessagingClientFilterSendRequest" /> class.
        /// </summary>
        /// <param name="conversationId">Conversation context</param>
        /// <param name="filter">Non-null, session-filter to target the message at</param>
        /// <param name="path">Non-null, path to the session target the message at</param>
        /// <param name="dataType">Non-null, message body as a a corresponding data type</param>
        /// <param name="request">Non-null, message body as a a corresponding data type</param>
        public MessagingClientFilterSendRequest(ConversationId conversationId, string filter, string path,
            IDataType dataType, IInternalBytes request)
        {
            // Every field is required. A non-conversational message passes ConversationId.NULL
            // rather than null.
            ConversationId = conversationId ?? throw new ArgumentNullException(nameof(conversationId));
            Filter = filter ?? throw new ArgumentNullException(nameof(filter));
            Path = path ?? throw new ArgumentNullException(nameof(path));
            DataType = dataType ?? throw new ArgumentNullException(nameof(dataType));
            Request = request ?? throw new ArgumentNullException(nameof(request));
        }

        public int GetSize()
        {
            return MessagingClientFilterSendRequestSerializer.GetSize(this);
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // DataType is compared by reference with ==, so two requests are equal only when they
            // hold the same data type instance.
            return obj is MessagingClientFilterSendRequest other
                   && ConversationId.Equals(other.ConversationId)
                   && Filter == other.Filter
                   && Path == other.Path
                   && DataType == other.DataType
                   && Request.Equals(other.Request);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(ConversationId.GetHashCode(), Filter.GetHashCode(), Path.GetHashCode(),
                DataType.GetHashCode(), Request.GetHashCode());
        }

        public override string ToString()
        {
            // The message body is formatted through Request's own ToString, not decoded.
            return $"{nameof(MessagingClientFilterSendRequest)}" +
                   $"[{ConversationId}, {Filter}, {Path}, {DataType.TypeName}, " +
                   $"{Request}]";
        }
    }
}
