/*
 * Lays out control registration requests the same way for every subclass: the registration
 * parameters through the supplied key serialiser, then the conversation id. Reading follows that
 * order and hands both values, plus the stream, to CompleteRead so a subclass builds the concrete
 * request.
 */
namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using System.IO;

    using EvteNex.ClientInterface.Conversation;
    using EvteNex.DiffusionCore.Serialisation;

    abstract class AbstractControlRegistrationRequestSerialiser<T, TK> : AbstractSerialiser<T>
        where T : IControlRegistrationRequest<TK>
        where TK : ControlRegistrationParameters
    {
        private readonly ISerialiser<TK> theKeySerialiser;
        private readonly Conversation.ConversationIdSerialiser theIdSerialiser;

        /// <summary>
        /// Runs with the stream just past the conversation id, so anything it reads must follow
        /// that id on the wire.
        /// </summary>
        protected abstract T CompleteRead(
            Stream input,
            TK key, 
            ConversationId cid);

        protected AbstractControlRegistrationRequestSerialiser(
            ISerialiser<TK> keySerialiser,
            Conversation.ConversationIdSerialiser idSerialiser)
        {
            this.theKeySerialiser = keySerialiser;
            this.theIdSerialiser = idSerialiser;
        }

        public override void Write(
            Stream output,
            T value)
        {
            // Parameters are written before the conversation id, and ReadUnchecked must read them
            // in that order.
            this.theKeySerialiser.Write(output, value.Parameters);
            this.theIdSerialiser.Write(output, value.ConversationId);
        }

        protected override T ReadUnchecked(
            Stream input)
        {
            TK key = this.theKeySerialiser.Read(input);
            ConversationId cid = this.theIdSerialiser.Read(input);

            return this.CompleteRead(
                input: input,
                key: key,
                cid: cid);
        }
    }
}
