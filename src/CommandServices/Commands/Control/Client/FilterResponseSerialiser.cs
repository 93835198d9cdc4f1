using System;
using System.IO;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.SessionImpl;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using EvteNex.ClientInterface.Client.Security.Common;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Implementation of <see cref="ISerialiser{T}"/> which serialises
    /// a <see cref="FilterResponse"/> to/from an I/O
    /// stream.
    /// </summary>
    /// <since>5.5</since>
    internal sealed class FilterResponseSerialiser : AbstractSerialiser<FilterResponse>
    {
        /// <summary>
        /// The conversation ID serialiser.
        /// </summary>
        /// <since>5.5</since>
        private readonly EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser;

        private readonly SessionIdSerialiser sessionIdSerialiser;

        /// <summary>
        /// The response serialiser.
        /// </summary>
        /// <since>5.5</since>
        private readonly MessagingResponseSerialiser messagingResponseSerialiser;

        /// <summary>
        /// The error reason serialiser.
        /// </summary>
        /// <since>5.5</since>
        private readonly ErrorReasonSerialiser errorReasonSerialiser;

        /// <summary>
        /// Constructs a FilterResponseSerialiser object with the specified sub serialisers.
        /// </summary>
        /// <param name="conversationIdSerialiser">The serialiser to serialise the context ID.</param>
        /// <param name="sessionIdSerialiser">The serialiser to serialise the session ID.</param>
        /// <param name="messagingResponseSerialiser">The serialiser to serialise the messaging response.</param>
        /// <param name="errorReasonSerialiser">The serialiser to serialise the error reason.</param>
        /// <exception cref="ArgumentNullException">Will be thrown when one of the arguments is <c>null</c>.</exception>
        /// <since>5.5</since>
        public FilterResponseSerialiser(
            EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser,
            SessionIdSerialiser sessionIdSerialiser,
            MessagingResponseSerialiser messagingResponseSerialiser,
            ErrorReasonSerialiser errorReasonSerialiser)
        {
            this.conversationIdSerialiser = conversationIdSerialiser
                ?? throw new ArgumentNullException(nameof(conversationIdSerialiser));
            this.sessionIdSerialiser = sessionIdSerialiser
                ?? throw new ArgumentNullException(nameof(sessionIdSerialiser));
            this.messagingResponseSerialiser = messagingResponseSerialiser
                ?? throw new ArgumentNullException(nameof(messagingResponseSerialiser));
            this.errorReasonSerialiser = errorReasonSerialiser
                ?? throw new ArgumentNullException(nameof(errorReasonSerialiser));
        }

        /// <inheritdoc />
        public override void Write(Stream output, FilterResponse value)
        {
            this.conversationIdSerialiser.Write(output, value.ConversationId);
            this.sessionIdSerialiser.Write(output, value.SessionId);

            // One flag byte picks the payload: 1 is followed by an error reason, 0 by a messaging
            // response. Exactly one of the two follows the IDs.
            if (value.IsError)
            {
                /* write a 1 if error */
                EncodedDataCodec.WriteByte(output, 1);
                this.errorReasonSerialiser.Write(output, value.ErrorReason);
            }
            else
            {
                /* write a 0 if successful */
                EncodedDataCodec.WriteByte(output, 0);
                this.messagingResponseSerialiser.Write(output, value.Response);
            }
        }

        /// <inheritdoc />
        protected override FilterResponse ReadUnchecked(Stream input)
        {
            var conversationId = this.conversationIdSerialiser.Read(input);
            // The cast assumes the session ID serialiser returns an IInternalSessionId, otherwise
            // an InvalidCastException is thrown.
            var sessionId = (IInternalSessionId) this.sessionIdSerialiser.Read(input);

            /* read 1 if error, otherwise 0 */
            var successByte = EncodedDataCodec.ReadByte(input);

            switch (successByte)
            {
                case 0:
                    var result = this.messagingResponseSerialiser.Read(input);
                    return new FilterResponse(conversationId, sessionId, result);
                case 1:
                    var reason = this.errorReasonSerialiser.Read(input);
                    return new FilterResponse(conversationId, sessionId, reason);
                // Any flag other than 0 or 1 means the stream is out of step with this layout, so
                // reading stops instead of guessing which payload follows.
                default:
                    throw new InvalidDataException($"Unknown input stream result byte code: {successByte}");
            }
        }
    }
}
