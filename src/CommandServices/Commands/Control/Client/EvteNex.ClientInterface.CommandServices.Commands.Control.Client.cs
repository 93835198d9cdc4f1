/*
 * Serializers and value types for client-control messages: messaging responses, queue threshold
 * events and session property event batches. Each serializer's Write and ReadUnchecked handle
 * fields in the same order, so a change to one side must be made on the other.
 * QueueEventRequestSerializer delegates each field to an injected serializer, and
 * SessionPropertiesEventBatchSerializer builds its own per-event serializer from the session id
 * serializer it is given. SessionPropertiesEvent maps an open, update or close kind plus an update
 * subtype onto a stream event type and state, and compares its property maps by content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.Utils;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Wire layout is the data type name, then a 32-bit response length, then the response bytes;
    /// reading resolves the name back to a data type through the injected dataTypes.
    /// </summary>
    internal sealed class MessagingResponseSerializer : AbstractSerializer<MessagingResponse>
    {
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Adds the response length in bytes, the type name's character count and a fixed 8; for a
        /// 10-byte response with a 4-character type name this gives 22.
        /// </summary>
        public static int GetSize(MessagingResponse value)
        {
            return value.Response.Length + value.DataType.TypeName.Length + 8;
        }

        public MessagingResponseSerializer(IDataTypes dataTypes)
        {
            // Rejecting null here means ReadUnchecked can use dataTypes without checking it.
            this.dataTypes = dataTypes ?? throw new ArgumentNullException("dataTypes");
        }

        public override void Write(System.IO.Stream output, MessagingResponse value)
        {
            EncodedDataCodec.WriteString(output, value.DataType.TypeName);
            EncodedDataCodec.WriteInt32(output, value.Response.Length);
            // The length written just before lets a reader tell where this response's bytes end.
            value.Response.CopyTo(output);
        }

        protected override MessagingResponse ReadUnchecked(System.IO.Stream input)
        {
            // The type name is read first to match Write; what happens for an unrecognised name
            // depends on dataTypes.Get.
            IDataType dataType = dataTypes.Get(EncodedDataCodec.ReadString(input));
            byte[] response = EncodedDataCodec.ReadBytes(input);
            // The new Bytes covers the whole array read, from offset 0 for its full length.
            return new MessagingResponse(dataType, new Bytes(response, 0, response.Length));
        }
    }

    /// <summary>
    /// Byte-coded enum with exactly two instances; Code is the nested enum's ordinal cast to byte,
    /// so LOWER_THRESHOLD_CROSSED is 0 and UPPER_THRESHOLD_CROSSED is 1.
    /// </summary>
    internal class QueueEvent : ByteCodeEnum<QueueEvent>
    {
        /// <summary>
        /// The private constructor limits instances to the two static fields, which lets
        /// QueueEventRequest.Equals compare queue events by reference.
        /// </summary>
        private QueueEvent(QueueEventEnum type)
        {
            INTERNAL_ENUM = type;
            Code = (byte)type;
        }

        public enum QueueEventEnum
        {
            /// <summary>
            /// The member order fixes the byte codes sent on the wire, so reordering or inserting
            /// members changes what existing codes mean.
            /// </summary>
            LOWER_THRESHOLD_CROSSED,
            UPPER_THRESHOLD_CROSSED
        }

        public static readonly QueueEvent LOWER_THRESHOLD_CROSSED = new QueueEvent(QueueEventEnum.LOWER_THRESHOLD_CROSSED);

        public static readonly QueueEvent UPPER_THRESHOLD_CROSSED = new QueueEvent(QueueEventEnum.UPPER_THRESHOLD_CROSSED);
    }

    internal class QueueEventRequest
    {
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            var other = obj as QueueEventRequest;
            // QueueEvent is compared by reference because only the two singletons exist; the other
            // three fields use their own Equals.
            return other != null && ReferenceEquals(QueueEvent, other.QueueEvent) && SessionId.Equals(other.SessionId) && MessageQueuePolicy.Equals(other.MessageQueuePolicy) && ConversationId.Equals(other.ConversationId);
        }

        public override int GetHashCode()
        {
            // Combines the same four fields that Equals compares, so equal requests always hash
            // alike.
            return HashCode.Combine(QueueEvent.GetHashCode(), SessionId.GetHashCode(), MessageQueuePolicy.GetHashCode(), ConversationId.GetHashCode());
        }

        public override string ToString()
        {
            return "{ QueueEvent=" + QueueEvent + ", SessionId=" + SessionId + ", MessageQueuePolicy=" + MessageQueuePolicy + ", ConversationId=" + ConversationId + " }";
        }

        public QueueEvent QueueEvent { get; private set; }
        public IInternalSessionId SessionId { get; private set; }
        public IMessageQueuePolicy MessageQueuePolicy { get; private set; }
        public ConversationId ConversationId { get; }

        public QueueEventRequest(QueueEvent queueEvent, IInternalSessionId client, IMessageQueuePolicy policy,
            ConversationId conversationId)
        {
            QueueEvent = queueEvent;
            SessionId = client;
            MessageQueuePolicy = policy;
            ConversationId = conversationId;
        }
    }

    /// <summary>
    /// Writes queue event, session id, queue policy and conversation id in that order, each through
    /// the serializer passed to the constructor.
    /// </summary>
    internal class QueueEventRequestSerializer : AbstractSerializer<QueueEventRequest>
    {
        private readonly Conversation.Conversation.ConversationIdSerializer theConversationIdSerializer;
        private readonly MessageQueuePolicySerializer theMessageQueuePolicySerializer;
        private readonly QueueEventSerializer theQueueEventSerializer;
        private readonly SessionIdSerializer theSessionIdSerializer;

        public QueueEventRequestSerializer(QueueEventSerializer queueEventSerializer,
            SessionIdSerializer sessionIdSerializer, MessageQueuePolicySerializer messageQueuePolicySerializer, Conversation.Conversation.ConversationIdSerializer conversationIdSerializer)
        {
            theQueueEventSerializer = queueEventSerializer;
            theSessionIdSerializer = sessionIdSerializer;
            theMessageQueuePolicySerializer = messageQueuePolicySerializer;
            theConversationIdSerializer = conversationIdSerializer;
        }

        public override void Write(Stream output, QueueEventRequest value)
        {
            theQueueEventSerializer.Write(output, value.QueueEvent);
            theSessionIdSerializer.Write(output, value.SessionId);
            theMessageQueuePolicySerializer.Write(output, value.MessageQueuePolicy);
            theConversationIdSerializer.Write(output, value.ConversationId);
        }

        protected override QueueEventRequest ReadUnchecked(Stream input)
        {
            // C# evaluates arguments left to right, so the four reads run in the same order Write
            // used.
            return new QueueEventRequest(theQueueEventSerializer.Read(input), theSessionIdSerializer.Read(input), theMessageQueuePolicySerializer.Read(input), theConversationIdSerializer.Read(input));
        }
    }

    internal class QueueEventSerializer : AbstractSerializer<QueueEvent>
    {
        public override void Write(Stream output, QueueEvent value)
        {
            // A queue event takes a single byte on the wire.
            EncodedDataCodec.WriteByte(output, value.Code);
        }

        protected override QueueEvent ReadUnchecked(Stream input)
        {
            return CodeEnum<QueueEvent, byte>.FromCode(EncodedDataCodec.ReadByte(input));
        }
    }

    /// <summary>
    /// Session event whose kind is held in Type, with UpdateType refining update events; open and
    /// close events are built with UpdateType NONE.
    /// </summary>
    internal class SessionPropertiesEvent : ISessionEventStreamEvent
    {
        private readonly IInternalSessionId theSessionId;
        public ISessionId SessionId => theSessionId;

        public SessionEventType Type { get; private set; }

        public SessionPropertiesListenerEventType UpdateType { get; private set; }

        public IReadOnlyDictionary<string, string> OldProperties { get; private set; }

        public IReadOnlyDictionary<string, string> NewProperties { get; private set; }

        public CloseReason CloseReason { get; private set; }
        public ConversationId ConversationId { get; }

        /// <summary>
        /// Only UPDATED maps to PROPERTIES; every other update type, including the NONE used by
        /// open and close events, maps to STATE.
        /// </summary>
        public SessionEventStreamEventType SessionEventStreamEventType
        {
            get
            {
                if (UpdateType != SessionPropertiesListenerEventType.UPDATED)
                {
                    return SessionEventStreamEventType.STATE;
                }
                return SessionEventStreamEventType.PROPERTIES;
            }
        }

        public SessionEventStreamEventState SessionEventStreamEventState
        {
            get
            {
                // Type is checked first, so open and close events never reach the UpdateType
                // switch; an update event with UPDATED or NONE ends at the default and reads as
                // ACTIVE.
                switch (Type)
                {
                    case SessionEventType.Close:
                        return SessionEventStreamEventState.CLOSED;
                    case SessionEventType.Open:
                        return SessionEventStreamEventState.ACTIVE;
                }
                switch (UpdateType)
                {
                    case SessionPropertiesListenerEventType.DISCONNECTED:
                        return SessionEventStreamEventState.DISCONNECTED;
                    case SessionPropertiesListenerEventType.FAILED_OVER:
                        return SessionEventStreamEventState.FAILED_OVER;
                    case SessionPropertiesListenerEventType.RECONNECTED:
                        return SessionEventStreamEventState.RECONNECTED;
                    default:
                        return SessionEventStreamEventState.ACTIVE;
                }
            }
        }

        /// <summary>
        /// True for every open event, and for update events whose UpdateType is neither UPDATED,
        /// DISCONNECTED, FAILED_OVER nor RECONNECTED; close events give CLOSED and so are always
        /// false.
        /// </summary>
        public bool IsOpenEvent
        {
            get
            {
                return SessionEventStreamEventType == SessionEventStreamEventType.STATE &&
                    SessionEventStreamEventState == SessionEventStreamEventState.ACTIVE;
            }
        }

        /// <summary>
        /// Explicit values keep each member's number fixed if members are added or reordered.
        /// </summary>
        public enum SessionEventType
        {
            Open = 0,
            Update = 1,
            Close = 2
        }

        /// <summary>
        /// Private so events are only built through the Create factories, which decide which
        /// property map is filled for each kind.
        /// </summary>
        private SessionPropertiesEvent(ConversationId conversationId, SessionEventType type, SessionPropertiesListenerEventType updateType, IInternalSessionId sessionId, IReadOnlyDictionary<string, string> oldProperties, IReadOnlyDictionary<string, string> newProperties, CloseReason closeReason)
        {
            ConversationId = conversationId;
            Type = type;
            UpdateType = updateType;
            theSessionId = sessionId;
            OldProperties = oldProperties;
            NewProperties = newProperties;
            CloseReason = closeReason;
        }

        /// <summary>
        /// The overloads without a conversation id pass null, which Equals, GetHashCode and
        /// ToString all treat as no conversation.
        /// </summary>
        public static SessionPropertiesEvent CreateOpenEvent(IInternalSessionId sessionId, Dictionary<string, string> properties)
        {
            return CreateOpenEvent(null, sessionId, properties);
        }

        public static SessionPropertiesEvent CreateUpdateEvent(IInternalSessionId sessionId, SessionPropertiesListenerEventType updateType, Dictionary<string, string> oldProperties, Dictionary<string, string> newProperties)
        {
            return CreateUpdateEvent(null, sessionId, updateType, oldProperties, newProperties);
        }

        public static SessionPropertiesEvent CreateCloseEvent(IInternalSessionId sessionId, CloseReason closeReason, Dictionary<string, string> properties)
        {
            return CreateCloseEvent(null, sessionId, closeReason, properties);
        }

        public static SessionPropertiesEvent CreateOpenEvent(ConversationId cid, IInternalSessionId sessionId, IDictionary<string, string> properties)
        {
            // Open events keep the properties as NewProperties with no old map; copying into a new
            // Dictionary means later changes to the caller's map do not affect the event.
            return new SessionPropertiesEvent(cid, SessionEventType.Open, SessionPropertiesListenerEventType.NONE, sessionId, null,
                new Dictionary<string, string>(properties), null);
        }

        public static SessionPropertiesEvent CreateUpdateEvent(ConversationId cid, IInternalSessionId sessionId, SessionPropertiesListenerEventType updateType,
        IDictionary<string, string> oldProperties, IDictionary<string, string> newProperties)
        {
            // Both maps are copied, so passing null for either throws from the Dictionary
            // constructor.
            return new SessionPropertiesEvent(cid, SessionEventType.Update, updateType, sessionId,
                new Dictionary<string, string>(oldProperties), new Dictionary<string, string>(newProperties), null);
        }

        public static SessionPropertiesEvent CreateCloseEvent(ConversationId cid, IInternalSessionId sessionId, CloseReason closeReason, IDictionary<string, string> properties)
        {
            // Close events store the final properties as OldProperties and leave NewProperties
            // null.
            return new SessionPropertiesEvent(cid, SessionEventType.Close, SessionPropertiesListenerEventType.NONE, sessionId,
                new Dictionary<string, string>(properties), null, closeReason);
        }

        public IReadOnlyDictionary<string, string> Properties
        {
            get
            {
                // Close events hold their properties in OldProperties, so this gives the session's
                // properties whichever kind of event it is.
                return Type == SessionEventType.Close ? OldProperties : NewProperties;
            }
        }

        public IReadOnlyDictionary<string, string> ChangedProperties
        {
            get
            {
                // Returns OldProperties for update events; any other kind gets a new empty
                // dictionary on each call.
                return Type == SessionEventType.Update
                    ? OldProperties
                    : new Dictionary<string, string>();
            }
        }

        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            var evt = obj as SessionPropertiesEvent;
            // Conversation ids are compared null-safely, SessionId through Object.Equals, and both
            // property maps by content through DictionariesEqual.
            return evt != null
                && (this.ConversationId?.Equals(evt.ConversationId) ?? evt.ConversationId == null)
                && Object.Equals(this.SessionId, evt.SessionId)
                && Type == evt.Type
                && UpdateType == evt.UpdateType && DictionariesEqual(evt)
                && CloseReason == evt.CloseReason;
        }

        public override int GetHashCode()
        {
            // Property maps are hashed with a key-value hash to match the content comparison in
            // Equals; null conversation id and close reason contribute 0.
            return HashCode.Combine(ConversationId?.GetHashCode() ?? 0, HashCode.GetKeyValueHashCode(OldProperties), HashCode.GetKeyValueHashCode(NewProperties), Type.GetHashCode(), SessionId.GetHashCode(), CloseReason?.GetHashCode() ?? 0, UpdateType.GetHashCode());
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Doubled braces in the formats are literal braces; an open event for session S with
            // property a=1 and no conversation id prints as SessionPropertiesEvent:Open(S,{a=1}).
            sb.AppendFormat("{0}:{1}({2},", GetType().Name, Type, SessionId);
            switch (Type)
            {
                case SessionEventType.Close:
                    sb.AppendFormat("{{{0}}},{1}", OldProperties.ToFormattedStringReadOnly("{0}={1}", ", "), CloseReason);
                    break;
                case SessionEventType.Open:
                    sb.AppendFormat("{{{0}}}", NewProperties.ToFormattedStringReadOnly("{0}={1}", ", "));
                    break;
                case SessionEventType.Update:
                    sb.AppendFormat("{0},{{{1}}},{{{2}}}", UpdateType, OldProperties.ToFormattedStringReadOnly("{0}={1}", ", "), NewProperties.ToFormattedStringReadOnly("{0}={1}", ", "));
                    break;
            }
            // The conversation id is appended only when present, just before the closing
            // parenthesis.
            ConversationId cid = ConversationId;
            if (cid != null)
            {
                sb.AppendFormat(",{0}", cid);
            }
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Both null, or the same instance, compare equal; one null, or differing counts, compare
        /// unequal. With equal counts, finding every key of dict1 in dict2 with an equal value
        /// proves the maps equal regardless of order.
        /// </summary>
        public bool DictionaryEqual<TKey, TValue>(IReadOnlyDictionary<TKey, TValue> dict1, IReadOnlyDictionary<TKey, TValue> dict2)
        {
            if (ReferenceEquals(dict1, dict2))
            {
                return true;
            }
            if (dict1 == null || dict2 == null)
            {
                return false;
            }
            if (dict1.Count != dict2.Count)
            {
                return false;
            }
            EqualityComparer<TValue> valueComparer = EqualityComparer<TValue>.Default;

            foreach (KeyValuePair<TKey, TValue> kvp in dict1)
            {
                if (!dict2.TryGetValue(kvp.Key, out var value))
                {
                    return false;
                }
                if (!valueComparer.Equals(kvp.Value, value))
                {
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// Comparing both maps covers every kind, since the map an event kind leaves null must also
        /// be null on the other event.
        /// </summary>
        private bool DictionariesEqual(SessionPropertiesEvent other)
        {
            return DictionaryEqual(OldProperties, other.OldProperties)
                   && DictionaryEqual(NewProperties, other.NewProperties);
        }
    }

    /// <summary>
    /// Groups session property events under an optional conversation id shared by the whole batch.
    /// </summary>
    internal sealed class SessionPropertiesEventBatch
    {
        private readonly IReadOnlyCollection<SessionPropertiesEvent> events;

        public IReadOnlyCollection<SessionPropertiesEvent> Events
        {
            get { return events; }
        }
        public ConversationId ConversationId { get; }

        public SessionPropertiesEventBatch(IReadOnlyCollection<SessionPropertiesEvent> events)
            : this(null, events)
        {
            // NOP
        }

        /// <summary>
        /// Wraps a single event in a one-element list with no conversation id.
        /// </summary>
        public SessionPropertiesEventBatch(SessionPropertiesEvent sessionPropertiesEvent)
            : this(null, new List<SessionPropertiesEvent>(new[] {sessionPropertiesEvent}))
        {
            // NOP
        }

        public SessionPropertiesEventBatch(ConversationId conversationId, IReadOnlyCollection<SessionPropertiesEvent> events)
        {
            ConversationId = conversationId;
            this.events = events;
        }

        public override int GetHashCode()
        {
            // A null conversation id hashes as 0, matching the null handling in Equals.
            return HashCode.Combine(ConversationId?.GetHashCode() ?? 0, HashCode.GetValueHashCode(events));
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            // SequenceEqual compares events in order, so two batches holding the same events in a
            // different order are not equal.
            return obj is SessionPropertiesEventBatch batch && events.SequenceEqual(batch.events)
                && (ConversationId?.Equals(batch.ConversationId) ?? batch.ConversationId == null);
        }

        public override string ToString()
        {
            var sb = new StringBuilder(100);
            // Prints only the count and conversation id, for example SessionPropertiesEventBatch
            // batch of 3 events, cid= followed by the id.
            sb.AppendFormat("{0} batch of {1} events", GetType().Name, events.Count);
            ConversationId cid = ConversationId;
            if (cid != null)
            {
                sb.AppendFormat(", cid={0}", cid);
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Writes the batch conversation id followed by the event collection, and reads them back in
    /// the same order.
    /// </summary>
    internal sealed class SessionPropertiesEventBatchSerializer : AbstractSerializer<SessionPropertiesEventBatch>
    {
        private readonly Conversation.Conversation.ConversationIdSerializer conversationIdSerializer;
        private readonly SessionPropertiesEventSerializer eventSerializer;

        public SessionPropertiesEventBatchSerializer(SessionIdSerializer sessionIdSerializer, Conversation.Conversation.ConversationIdSerializer conversationIdSerializer)
        {
            this.conversationIdSerializer = conversationIdSerializer;
            // The event serializer is built here from the given session id serializer rather than
            // being passed in.
            eventSerializer = new SessionPropertiesEventSerializer(sessionIdSerializer);
        }

        public override void Write(Stream output, SessionPropertiesEventBatch value)
        {
            // The conversation id is passed on as it is, including null; how null is encoded is up
            // to that serializer.
            conversationIdSerializer.Write(output, value.ConversationId);
            // Events are copied into a list because WriteCollection is given a list rather than
            // the read-only collection.
            WriteCollection(output, eventSerializer, value.Events.ToList());
        }

        protected override SessionPropertiesEventBatch ReadUnchecked(Stream input)
        {
            ConversationId cid = conversationIdSerializer.Read(input);
            // The conversation id must be read before the events, matching the order used by
            // Write.
            var events = ReadList(input, eventSerializer).ToList();
            return new SessionPropertiesEventBatch(cid, events);
        }
    }
}
