using System;
using EvteNex.ClientInterface.CommandServices.Commands.Send;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// This command represents a message request from a single client to a single <see cref="IServerSession" /> context.
    /// </summary>
    internal sealed class MessagingClientSendRequest : IRequest
    {
        /// <summary>
        /// Non-null, sessionId to target this message at.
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
        /// Initializes a new instance of the <see cref="MessagingClientSendRequest" /> class.
        /// </summary>
        /// <param name="sessionId">Non-null, sessionId to target this message at.</param>
        /// <param name="path">Non-null, path context to target this message.</param>
        /// <param name="requestDataType">Non-null, message body as a a corresponding data type.</param>
        /// <param name="request">Non-null, message body as a a corresponding data type.</param>
        public MessagingClientSendRequest(
            IInternalSessionId sessionId,
            string path,
            IDataType requestDataType,
            IInternalBytes request)
        {
            // All four fields are required. Equals and GetHashCode depend on this.
            SessionId = sessionId ?? throw new ArgumentNullException(nameof(sessionId));
            Path = path ?? throw new ArgumentNullException(nameof(path));
            DataType = requestDataType ?? throw new ArgumentNullException(nameof(requestDataType));
            Request = request ?? throw new ArgumentNullException(nameof(request));
        }

        public int GetSize()
        {
            return MessagingClientSendRequestSerializer.GetSize(this);
        }

        /// <summary>
        /// Drops SessionId and keeps only the path, type and body for the single-target send form.
        /// </summary>
        public MessagingSendRequest AsMessagingSendRequest()
        {
            return new MessagingSendRequest(Path, DataType, Request);
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            return obj is MessagingClientSendRequest other
                   && SessionId.Equals(other.SessionId)
                   && Path == other.Path
                   && DataType == other.DataType
                   && Request.Equals(other.Request);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(SessionId.GetHashCode(), Path.GetHashCode(), DataType.GetHashCode(),
                Request.GetHashCode());
        }

        public override string ToString()
        {
            return $"{nameof(MessagingClientSendRequest)}[{SessionId}, {Path}, {DataType.TypeName}, {Request}]";
        }
    }
}
