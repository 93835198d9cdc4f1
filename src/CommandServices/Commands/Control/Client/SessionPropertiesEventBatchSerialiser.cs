/*
 * Serialises a batch of session properties events as one conversation id followed by a collection
 * of events. Each event goes through a SessionPropertiesEventSerialiser built with only a session
 * id serialiser. As a result, the events in a batch carry no conversation id of their own, and the
 * batch's id appears once at the front.
 */
using System.IO;
using System.Linq;
using EvteNex.ClientInterface.CommandServices.SessionImpl;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialisation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// A SessionPropertiesEventBatch Serialiser.
    ///
    /// Used to serialise a SessionPropertiesEventBatch object.
    /// </summary>
    internal sealed class SessionPropertiesEventBatchSerialiser : AbstractSerialiser<SessionPropertiesEventBatch>
    {
        readonly ConversationIdSerialiser conversationIdSerialiser;

        readonly SessionPropertiesEventSerialiser eventSerialiser;

        public SessionPropertiesEventBatchSerialiser(
            SessionIdSerialiser sessionIdSerialiser,
            ConversationIdSerialiser conversationIdSerialiser)
        {
            this.conversationIdSerialiser = conversationIdSerialiser;
            // The single-argument constructor leaves the event serialiser's conversation id
            // serialiser null, and that is what leaves out a per-event conversation id.
            eventSerialiser = new SessionPropertiesEventSerialiser(sessionIdSerialiser);
        }

        public override void Write(Stream output, SessionPropertiesEventBatch value)
        {
            conversationIdSerialiser.Write(output, value.Context);
            // The events are copied into a list to pass to WriteCollection, after the conversation
            // id.
            WriteCollection(output, eventSerialiser, value.Events.ToList());
        }

        protected override SessionPropertiesEventBatch ReadUnchecked(Stream input)
        {
            var context = conversationIdSerialiser.Read(input);
            // The events are read back with the same event serialiser, so each one has a null
            // conversation id; the batch holds the context.
            var events = ReadList(input, eventSerialiser).ToList();

            return new SessionPropertiesEventBatch(context, events);
        }
    }
}
