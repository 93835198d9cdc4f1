/*
 * Writes a session listener registration request as an option byte, then the detail type list if
 * present, then the conversation id. The option is written through a visitor: Accept on the
 * request's session details calls either Some or None. Some writes 1 followed by the list, and
 * None writes only 0. Reading reverses this. A zero byte becomes the shared NONE_SESSION_DETAILS,
 * which marks a deregistration, and any other byte means a list follows.
 */
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.ClientInterface.Support.Details.Impl;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Serialises session registration command messages.
    /// </summary>
    internal class SessionListenerRegistrationRequestSerialiser : AbstractSerialiser<SessionListenerRegistrationRequest>
    {
        private readonly ConversationIdSerialiser theConversationIdSerialiser;

        /// <summary>
        /// A serialiser for detail types.
        /// </summary>
        private readonly ISerialiser<List<DetailType>> theDetailTypeSerialiser =
            new DetailTypeSetSerialiser();

        /// <summary>
        /// Create an instance of this serialiser.
        /// </summary>
        public SessionListenerRegistrationRequestSerialiser(
            ConversationIdSerialiser conversationIdSerialiser)
        {
            this.theConversationIdSerialiser = conversationIdSerialiser;
        }

        /// <summary>
        /// Visits serialisation options to be serialised.
        /// <para>
        /// A visitor pattern implementation is used because
        /// serialisation option serialisation support is not available
        /// </para>
        /// </summary>
        private class IOVisitor : ISerialisationOptionIoVisitor<List<DetailType>>
        {
            /// <summary>
            /// The outer class's detail list serialiser, so Some writes exactly the format
            /// ReadUnchecked reads back.
            /// </summary>
            private readonly ISerialiser<List<DetailType>> theSerialiser;

            /// <summary>
            /// The stream captured at construction; each Write call builds a new visitor around its
            /// own output stream.
            /// </summary>
            private readonly Stream theStream;

            /// <summary>
            /// Visitor construction
            /// </summary>
            public IOVisitor(ISerialiser<List<DetailType>> serialiser, Stream stream)
            {
                this.theSerialiser = serialiser;
                this.theStream = stream;
            }

            public void Some(List<DetailType> details)
            {
                // Marker 1 comes before the list; the reader takes any nonzero byte to mean a list
                // follows.
                EncodedDataCodec.WriteByte(theStream, 1);
                theSerialiser.Write(theStream, details);
            }

            public void None()
            {
                // Marker 0 alone means there are no details, which is a deregistration; nothing
                // else is written for the option.
                EncodedDataCodec.WriteByte(theStream, 0);
            }
        }

        /// <inheritdoc />
        public override void Write(Stream output, SessionListenerRegistrationRequest value)
        {
            // The option byte and list must come before the conversation id, because ReadUnchecked
            // reads them in that order.
            value.SessionDetails.Accept(new IOVisitor(theDetailTypeSerialiser, output));
            theConversationIdSerialiser.Write(output, value.ConversationId);
        }

        /// <inheritdoc />
        protected override SessionListenerRegistrationRequest ReadUnchecked(Stream input)
        {
            ISerialisationOption<List<DetailType>> sessionDetails;
            // Any byte other than 0, not only 1, is read as a present list.
            if (EncodedDataCodec.ReadByte(input) == 0)
            {
                // Uses the shared none instance rather than a new one, so a decoded deregistration
                // holds the same object that CreateDeregistrationRequest uses.
                sessionDetails = SessionListenerRegistrationRequest.NONE_SESSION_DETAILS;
            }
            else
            {
                sessionDetails = new SerialisationOptionSome<List<DetailType>>(
                    theDetailTypeSerialiser.Read(input));
            }

            var conversationId = this.theConversationIdSerialiser.Read(input);

            return new SessionListenerRegistrationRequest(
                sessionDetails,
                conversationId);
        }
    }
}
