/*
 * Encodes session property events to a stream and decodes them back. Write puts an optional
 * conversation id first, then the session id, then a one-byte event kind (0 open, 1 update, 2
 * close), then data for that kind. ReadUnchecked reads the same fields in the same order and
 * rebuilds the event through the SessionPropertiesEvent factory methods. An update event is sent
 * as one list of per-key entries, each tagged with a SessionPropertiesType byte, and
 * CompleteReadUpdateEvent splits that list back into old and new property maps. Both ends must be
 * built with the same constructor choice for the conversation id serializer, or every later field
 * is read from the wrong place.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using System.Collections.Generic;
    using System.IO;
    using Conversation;
    using DiffusionCore.Serialization;
    using DiffusionCore.Serialization.Encoding;

    using EvteNex.ClientInterface.Client.Features.Control.Clients;
    using EvteNex.ClientInterface.Client.Session;
    using EvteNex.ClientInterface.Session;
    using EvteNex.DiffusionCore;

    /// <summary>
    /// A serializer for <see cref="SessionPropertiesEvent"/>.
    /// </summary>
    internal sealed class SessionPropertiesEventSerializer
        : AbstractSerializer<SessionPropertiesEvent>
    {
        // Constructor fields
        private readonly SessionIdSerializer sessionIdSerializer;
        /// <summary>
        /// Optional. When it is null, no conversation id is written or read, and decoded events get
        /// a null conversation id.
        /// </summary>
        private readonly EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerializer conversationIdSerializer;

        // Write constants
        private enum SessionPropertiesType
        {
            /// <summary>
            /// These are per-key tags inside an update entry list, each written as one byte. They
            /// are separate from the 0, 1 and 2 event kind byte.
            /// </summary>
            NEW = 1,
            CHANGE = 2,
            REMOVE = 3,
            SAME = 4
        }

        /// <summary>
        /// Constructor for the <see cref="SessionPropertiesEventSerializer"/> class.
        /// </summary>
        /// <param name="sessionIdSerializer">The <see cref="SessionIdSerializer"/> to use.</param>
        /// <param name="conversationIdSerializer">The conversation id serializer to use.</param>
        public SessionPropertiesEventSerializer(SessionIdSerializer sessionIdSerializer, EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerializer conversationIdSerializer)
        {
            this.sessionIdSerializer = sessionIdSerializer;
            this.conversationIdSerializer = conversationIdSerializer;
        }

        /// <summary>
        /// Constructor for the <see cref="SessionPropertiesEventSerializer"/> class.
        /// </summary>
        /// <param name="sessionIdSerializer">The <see cref="SessionIdSerializer"/> to use.</param>
        public SessionPropertiesEventSerializer(SessionIdSerializer sessionIdSerializer) : this(sessionIdSerializer, null)
        {
        }

        /// <inheritdoc/>
        public override void Write(Stream output, SessionPropertiesEvent value)
        {
            // The conversation id comes first only when a serializer was given. ReadUnchecked
            // checks the same field, which keeps both sides aligned.
            if (conversationIdSerializer != null)
            {
                conversationIdSerializer.Write(output, value.ConversationId);
            }

            // The cast throws InvalidCastException if the event's session id does not implement
            // IInternalSessionId.
            sessionIdSerializer.Write(output, (IInternalSessionId)value.SessionId);

            switch (value.Type)
            {
                case SessionPropertiesEvent.SessionEventType.Open:
                    EncodedDataCodec.WriteByte(output, 0);
                    WriteStringMap(output, value.NewProperties);
                    break;
                case SessionPropertiesEvent.SessionEventType.Update:
                    EncodedDataCodec.WriteByte(output, 1);
                    // Update events carry the listener update type as one byte right after the
                    // kind byte. ReadUnchecked casts it back to
                    // SessionPropertiesListenerEventType.
                    EncodedDataCodec.WriteByte(output, (byte)value.UpdateType);
                    WriteUpdateMaps(output, value.OldProperties, value.NewProperties);
                    break;
                case SessionPropertiesEvent.SessionEventType.Close:
                    EncodedDataCodec.WriteByte(output, 2);
                    // Close events put the close reason code before the old properties, which is
                    // the order ReadUnchecked expects.
                    EncodedDataCodec.WriteByte(output, value.CloseReason.Code);
                    WriteStringMap(output, value.OldProperties);
                    break;
                default:
                    // Any other kind cannot be encoded, so the write stops with an IOException;
                    // the id bytes already written stay in the stream.
                    throw new IOException("Invalid event type.");
            }
        }

        /// <summary>
        /// Encodes both maps as one entry count followed by entries of key, tag and one or two
        /// values. Example: old {a:"1", b:"2", c:null} and new {a:"5", c:"3", d:"7"} give a count
        /// of 4, then b REMOVE "2", then for the new keys a CHANGE "1" "5", c NEW "3" and d SAME
        /// "7". CompleteReadUpdateEvent turns these entries back into the same two maps.
        /// </summary>
        private void WriteUpdateMaps(Stream output, IReadOnlyDictionary<string, string> oldProperties, IReadOnlyDictionary<string, string> newProperties)
        {
            // Collects the keys found in the old map but missing from the new one. They are
            // gathered first so the total count can be written before any entry.
            var removed = new List<string>();
            foreach (var entry in oldProperties)
            {
                string k = entry.Key;
                if (!newProperties.ContainsKey(k))
                {
                    removed.Add(k);
                }
            }

            // serialize as many entries as there are new properties plus removed ones:
            EncodedDataCodec.WriteInt32(output, newProperties.Count + removed.Count);

            // first serialize removed entries:
            foreach (var k in removed)
            {
                EncodedDataCodec.WriteString(output, k);
                EncodedDataCodec.WriteByte(output, (int)SessionPropertiesType.REMOVE);
                // A removed entry carries only its old value.
                EncodedDataCodec.WriteString(output, oldProperties[k]);
            }

            foreach (var entry in newProperties)
            {
                string k = entry.Key;
                string v = entry.Value;

                // serialize key:
                EncodedDataCodec.WriteString(output, k);

                // serialize value:
                if (oldProperties.TryGetValue(k, out string oldValue))
                {
                    // A key that is in the old map with a null value is tagged NEW and sends only
                    // the new value.
                    if (oldValue == null)
                    {
                        EncodedDataCodec.WriteByte(output, (int)SessionPropertiesType.NEW);
                        EncodedDataCodec.WriteString(output, v);
                    }
                    else
                    {
                        // A non-null old value is tagged CHANGE and sends both values, even when
                        // the two are equal.
                        EncodedDataCodec.WriteByte(output, (int)SessionPropertiesType.CHANGE);
                        EncodedDataCodec.WriteString(output, oldValue);
                        EncodedDataCodec.WriteString(output, v);
                    }
                }
                else
                {
                    // A key missing from the old map sends only its new value, and the reader then
                    // leaves that key out of the old map.
                    EncodedDataCodec.WriteByte(output, (int)SessionPropertiesType.SAME);
                    EncodedDataCodec.WriteString(output, v);
                }
            }
        }

        /// <inheritdoc/>
        protected override SessionPropertiesEvent ReadUnchecked(Stream input)
        {           
            // This is null when no conversation id serializer was given, which matches Write
            // skipping the id.
            ConversationId conversationId = conversationIdSerializer?.Read(input);
            IInternalSessionId sessionId = sessionIdSerializer.Read(input);
            // The event kind byte. It must be 0, 1 or 2, as Write produces.
            var value = EncodedDataCodec.ReadByte(input);
            switch (value)
            {
                case 0:
                    return SessionPropertiesEvent.CreateOpenEvent(
                        conversationId,
                        sessionId,
                        ReadStringMap(input));
                case 1:
                    return CompleteReadUpdateEvent(
                        input,
                        conversationId,
                        sessionId,
                        (SessionPropertiesListenerEventType)EncodedDataCodec.ReadByte(input));
                case 2:
                    return SessionPropertiesEvent.CreateCloseEvent(
                        conversationId,
                        sessionId,
                        CodeEnum<CloseReason, byte>.FromCode(EncodedDataCodec.ReadByte(input)),
                        ReadStringMap(input));
                default:
                    throw new IOException("Invalid option.");
            }
        }

        private SessionPropertiesEvent CompleteReadUpdateEvent(Stream input, ConversationId conversationId, IInternalSessionId sessionId, SessionPropertiesListenerEventType eventType)
        {
            // The entry count equals the number of new keys plus removed keys. Both maps are sized
            // to it, though each one usually receives fewer entries.
            int n = EncodedDataCodec.ReadInt32(input);
            Dictionary<string, string> oldProperties = new Dictionary<string, string>(n);
            Dictionary<string, string> newProperties = new Dictionary<string, string>(n);
            // Each entry fills the old map, the new map, or both, depending on its tag, and a
            // repeated key overwrites the earlier value. A tag outside 1 to 4 ends the read with
            // an IOException.
            for (var i = 0; i < n; i++)
            {
                var k = EncodedDataCodec.ReadString(input);
                var t = EncodedDataCodec.ReadByte(input);
                switch ((SessionPropertiesType)t)
                {
                    case SessionPropertiesType.NEW:
                        // Stores an explicit null so the key is present in the old map, just as
                        // Write saw it.
                        oldProperties[k] = null;
                        newProperties[k] = EncodedDataCodec.ReadString(input);
                        break;
                    case SessionPropertiesType.CHANGE:
                        oldProperties[k] = EncodedDataCodec.ReadString(input);
                        newProperties[k] = EncodedDataCodec.ReadString(input);
                        break;
                    case SessionPropertiesType.REMOVE:
                        oldProperties[k] = EncodedDataCodec.ReadString(input);
                        break;
                    case SessionPropertiesType.SAME:
                        newProperties[k] = EncodedDataCodec.ReadString(input);
                        break;
                    default:
                        throw new IOException("Invalid update entry type : " + t);
                }
            }

            // Builds the event from the two rebuilt maps and the update type that ReadUnchecked
            // read before the entries.
            return SessionPropertiesEvent.CreateUpdateEvent(conversationId, sessionId, eventType, oldProperties, newProperties);
        }
    }
}
