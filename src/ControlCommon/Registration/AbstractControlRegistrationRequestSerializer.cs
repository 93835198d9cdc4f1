/*
 * Serializes a registration request as its parameters followed by its conversation id, using the
 * two serializers supplied at construction. Reading decodes the same two values in the same order.
 * It passes them, with the stream, to the subclass's CompleteRead, which builds the concrete
 * request type and is positioned to read anything more a subclass writes.
 */
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    internal abstract class AbstractControlRegistrationRequestSerializer<T, TK> : AbstractSerializer<T> where T : IControlRegistrationRequest<TK> where TK : ControlRegistrationParameters
    {
        readonly ISerializer<TK> theKeySerializer;

        readonly Conversation.Conversation.ConversationIdSerializer theIdSerializer;

        protected AbstractControlRegistrationRequestSerializer(
            ISerializer<TK> keySerializer,
            Conversation.Conversation.ConversationIdSerializer idSerializer)
        {
            theKeySerializer = keySerializer;
            theIdSerializer = idSerializer;
        }

        protected abstract T CompleteRead(Stream input, TK key, ConversationId cid);

        public override void Write(Stream output, T value)
        {
            theKeySerializer.Write(output, value.Parameters);
            theIdSerializer.Write(output, value.ConversationId);
        }

        protected override T ReadUnchecked(Stream input)
        {
            TK parameters = theKeySerializer.Read(input);
            ConversationId cid = theIdSerializer.Read(input);
            return CompleteRead(input, parameters, cid);
        }
    }
}
