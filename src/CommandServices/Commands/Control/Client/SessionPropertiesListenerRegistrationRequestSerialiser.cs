/*
 * Serialises a session properties listener registration request as an option byte, then the
 * requested property names if present, then the conversation id. A null RequestedProperties is
 * written as option 1 and read back as a deregistration request. A list that is not null is
 * written as option 0 followed by the names, and read back as a registration request.
 */
using System.IO;
using System.Linq;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// A serialiser for a SessionPropertiesListenerRegistrationRequest.
    /// </summary>
    internal class SessionPropertiesListenerRegistrationRequestSerialiser :
        AbstractSerialiser<SessionPropertiesListenerRegistrationRequest>
    {
        private readonly ConversationIdSerialiser _conversationIdSerialiser;

        public SessionPropertiesListenerRegistrationRequestSerialiser(ConversationIdSerialiser conversationIdSerialiser)
        {
            _conversationIdSerialiser = conversationIdSerialiser;
        }

        public override void Write(
            Stream output,
            SessionPropertiesListenerRegistrationRequest value)
        {
            var list = value.RequestedProperties;

            if (list == null)
            {
                // Here 1 marks an absent list and 0 a present one, the reverse of the markers
                // SessionListenerRegistrationRequestSerialiser uses.
                EncodedDataCodec.WriteByte(output, 0x01); // option byte
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 0x00); // option byte
                // An empty list still takes this branch, so it stays a registration with no names
                // and does not turn into a deregistration.
                WriteStrings(output, list.ToList());
            }

            _conversationIdSerialiser.Write(output, value.ConversationId);
        }

        protected override SessionPropertiesListenerRegistrationRequest ReadUnchecked(Stream input)
        {
            var option = EncodedDataCodec.ReadByte(input);

            switch (option)
            {
                case 0x00:
                    // Left-to-right argument evaluation reads the strings before the conversation
                    // id, which matches Write's order.
                    return SessionPropertiesListenerRegistrationRequest.CreateRegistrationRequest(
                        ReadStrings(input), _conversationIdSerialiser.Read(input));
                case 0x01:
                    return SessionPropertiesListenerRegistrationRequest.CreateDeregistrationRequest(
                        _conversationIdSerialiser.Read(input));
                default:
                    // Any option byte other than 0 or 1 is rejected, and its value goes into the
                    // message.
                    throw new IOException("Invalid option byte: " + option);
            }
        }
    }
}
