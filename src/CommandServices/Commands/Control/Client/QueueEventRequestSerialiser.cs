using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.ClientInterface.CommandServices.SessionImpl;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Implementation of <see cref="ISerialiser{T}"/> which serialises
    /// a <see cref="QueueEventRequest"/> to/from an I/O stream.
    /// </summary>
    /// <since>5.5</since>
    internal class QueueEventRequestSerialiser : AbstractSerialiser<QueueEventRequest>
    {
        /// <summary>
        /// The serialiser for the queue event.
        /// </summary>
        /// <since>5.5</since>
        private readonly QueueEventSerialiser theQueueEventSerialiser;

        /// <summary>
        /// The serialiser for the conversation ID.
        /// </summary>
        /// <since>5.5</since>
        private readonly EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser theConversationIdSerialiser;

        /// <summary>
        /// The serialiser for the message queue policy.
        /// </summary>
        /// <since>5.5</since>
        private readonly MessageQueuePolicySerialiser theMessageQueuePolicySerialiser;

        /// <summary>
        /// The serialiser for the session id.
        /// </summary>
        /// <since>5.5</since>
        private readonly SessionIdSerialiser theSessionIdSerialiser;

        /// <summary>
        /// Constructor for an event request serialiser object with a provided queue event serialiser, a provided session id serialiser,
        /// a provided message queue policy serialiser, and a provided conversation id serialiser.
        /// </summary>
        /// <param name="queueEventSerialiser">A provided queue event serialiser.</param>
        /// <param name="sessionIdSerialiser">A provided session id serialiser.</param>
        /// <param name="messageQueuePolicySerialiser">A provided message queue policy serialiser.</param>
        /// <param name="conversationIdSerialiser">A provided conversation id serialiser.</param>
        public QueueEventRequestSerialiser(QueueEventSerialiser queueEventSerialiser, SessionIdSerialiser sessionIdSerialiser, MessageQueuePolicySerialiser messageQueuePolicySerialiser, EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser)
        {
            // The constructor does not null-check its arguments, so a null sub-serialiser only
            // fails on the first Write or Read.
            theQueueEventSerialiser = queueEventSerialiser;
            theSessionIdSerialiser = sessionIdSerialiser;
            theMessageQueuePolicySerialiser = messageQueuePolicySerialiser;
            theConversationIdSerialiser = conversationIdSerialiser;
        }

        /// <inheritdoc />
        public override void Write(Stream output, QueueEventRequest value)
        {
            // Field order on the wire: queue event, session ID, message queue policy, conversation
            // ID. ReadUnchecked reads in the same sequence.
            theQueueEventSerialiser.Write(output, value.QueueEvent);
            theSessionIdSerialiser.Write(output, value.SessionId);
            theMessageQueuePolicySerialiser.Write(output, value.MessageQueuePolicy);
            // The conversation ID is written last here, unlike the send requests, where it comes
            // first.
            theConversationIdSerialiser.Write(output, value.Context);
        }

        /// <inheritdoc />
        protected override QueueEventRequest ReadUnchecked(Stream input)
        {
            var queueEvent = theQueueEventSerialiser.Read(input);
            var sessionId = theSessionIdSerialiser.Read(input);
            var messageQueuePolicy = theMessageQueuePolicySerialiser.Read(input);
            var conversationId = theConversationIdSerialiser.Read(input);

            return new QueueEventRequest(queueEvent, sessionId, messageQueuePolicy, conversationId);
        }
    }
}
