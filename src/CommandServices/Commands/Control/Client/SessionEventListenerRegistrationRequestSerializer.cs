/*
 * Encodes a SessionEventListenerRegistrationRequest field by field and rebuilds it in the same
 * order. The cluster-aware flag goes first through the injected BooleanSerializer, then three
 * optional fields each follow a presence byte of 0 or 1, and the conversation ID goes last through
 * the injected ConversationIdSerializer. The filter and property set count as absent when null,
 * and the start time when it is 0. Reading throws IOException on any presence byte other than 0 or
 * 1.
 */
using System.IO;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialization.Common;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    ///     Serializer for <see cref="SessionEventListenerRegistrationRequest" />.
    /// </summary>
    /// <since>6.2</since>
    internal class SessionEventListenerRegistrationRequestSerializer :
        AbstractSerializer<SessionEventListenerRegistrationRequest>
    {
        private readonly BooleanSerializer booleanSerializer;
        private readonly ConversationIdSerializer conversationIdSerializer;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="booleanSerializer">boolean serializer</param>
        /// <param name="conversationIdSerializer">conversation ID serializer</param>
        public SessionEventListenerRegistrationRequestSerializer(BooleanSerializer booleanSerializer,
            ConversationIdSerializer conversationIdSerializer)
        {
            this.booleanSerializer = booleanSerializer;
            this.conversationIdSerializer = conversationIdSerializer;
        }

        /// <summary>
        ///     {@inheritDoc}
        /// </summary>
        public override void Write(Stream output, SessionEventListenerRegistrationRequest value)
        {
            booleanSerializer.Write(output, value.IsClusterAware);

            var filter = value.SessionFilter;
            if (filter == null)
            {
                // Writing 0 for a null filter keeps null apart from an empty string on the wire.
                EncodedDataCodec.WriteByte(output, 0);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 1);
                EncodedDataCodec.WriteString(output, filter);
            }

            var requestedProperties = value.RequestedProperties;
            if (requestedProperties == null)
            {
                // A null set and an empty set stay distinct: null writes only 0, while an empty
                // set writes 1 and then an empty string list.
                EncodedDataCodec.WriteByte(output, 0);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 1);
                // The set is written in its enumeration order, which can differ between equal
                // sets; the reader rebuilds a HashSet, so that order does not affect the result.
                WriteStrings(output, requestedProperties.ToList());
            }

            var sessionStartTime = value.SessionStartTime;
            // 0 means no start time, so it is sent as an absence marker instead of an Int64;
            // reading restores 0, so the value round-trips.
            if (sessionStartTime == 0)
            {
                EncodedDataCodec.WriteByte(output, 0);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 1);
                EncodedDataCodec.WriteInt64(output, sessionStartTime);
            }

            // The conversation ID is written last, and ReadUnchecked reads it last too.
            conversationIdSerializer.Write(output, value.ConversationId);
        }

        /// <summary>
        ///     {@inheritDoc}
        /// </summary>
        protected override SessionEventListenerRegistrationRequest ReadUnchecked(Stream input)
        {
            // Fields are read in the same order Write emits them.
            var isClusterAware = booleanSerializer.Read(input);
            string filter;
            var hasFilter = EncodedDataCodec.ReadByte(input);
            if (hasFilter == 0)
            {
                filter = null;
            }
            else if (hasFilter == 1)
            {
                filter = EncodedDataCodec.ReadString(input);
            }
            else
            {
                // Any byte other than 0 or 1 is not a valid presence marker.
                throw new IOException("Invalid session filter option byte " + hasFilter);
            }

            HashSet<string> requestedProperties;
            var hasProperties = EncodedDataCodec.ReadByte(input);
            if (hasProperties == 0)
            {
                requestedProperties = null;
            }
            else if (hasProperties == 1)
            {
                // Duplicate names in the stream collapse into one entry in the HashSet.
                requestedProperties = new HashSet<string>(ReadStrings(input));
            }
            else
            {
                throw new IOException("Invalid session properties option byte " + hasProperties);
            }

            long sessionStartTime;
            var hasInitialSessionTime = EncodedDataCodec.ReadByte(input);
            if (hasInitialSessionTime == 0)
            {
                sessionStartTime = 0;
            }
            else if (hasInitialSessionTime == 1)
            {
                sessionStartTime = EncodedDataCodec.ReadInt64(input);
            }
            else
            {
                throw new IOException("Invalid session start time option byte " + hasInitialSessionTime);
            }

            var conversationId = conversationIdSerializer.Read(input);

            return new SessionEventListenerRegistrationRequest(isClusterAware, filter, requestedProperties,
                sessionStartTime, conversationId);
        }
    }
}
