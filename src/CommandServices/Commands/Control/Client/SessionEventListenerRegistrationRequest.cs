/*
 * Describes a request to register a listener for session events. It holds a cluster-aware flag, an
 * optional session filter, an optional set of property names, an optional start time and the
 * conversation it belongs to. The constructor that takes session event parameters converts their
 * optional After time to Unix milliseconds and forwards to the field-by-field constructor, which
 * SessionEventListenerRegistrationRequestSerializer also uses when reading. Equality and hashing
 * treat the property set as unordered and allow nulls, so sets holding the same names match
 * whatever order they were built in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    ///     Request to register for session events.
    /// </summary>
    /// <since>6.2</since>
    internal class SessionEventListenerRegistrationRequest
    {
        /// <summary>
        ///     Create a session listener registration request, including session lock registration.
        /// </summary>
        /// <param name="clusterAware">
        ///     whether the request comes from cluster replication
        /// </param>
        /// <param name="parameters">The session event parameters</param>
        /// <param name="conversationId">conversation ID</param>
        public SessionEventListenerRegistrationRequest(bool clusterAware, ISessionEventParameters parameters,
            ConversationId conversationId) : this(clusterAware, parameters.Filter, parameters.Properties,
            !parameters.After.HasValue ? 0 : (new DateTimeOffset(parameters.After.Value)).ToUnixTimeMilliseconds(),
            conversationId)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="clusterAware">
        ///     whether the request comes from cluster replication
        /// </param>
        /// <param name="sessionFilter">filter</param>
        /// <param name="requestedProperties">requested properties</param>
        /// <param name="sessionStartTime">session start time</param>
        /// <param name="conversationId">conversation ID</param>
        public SessionEventListenerRegistrationRequest(bool clusterAware, string sessionFilter,
            HashSet<string> requestedProperties, long sessionStartTime, ConversationId conversationId)
        {
            IsClusterAware = clusterAware;
            SessionFilter = sessionFilter;
            // Stores the caller's set without copying, so later changes to that set alter this
            // request's equality and hash.
            RequestedProperties = requestedProperties;
            SessionStartTime = sessionStartTime;
            ConversationId = conversationId;
        }

        /// <summary>
        /// These properties are set only by the constructor.
        /// </summary>
        public bool IsClusterAware { get; private set; }
        public string SessionFilter { get; private set; }
        public HashSet<string> RequestedProperties { get; private set; }
        /// <summary>
        /// Holds Unix epoch milliseconds, with 0 meaning no start time. The parameters constructor
        /// sets 0 when After has no value and otherwise converts After according to its DateTime
        /// Kind, so a local time is shifted by the local offset; for example, 1970-01-01 00:00:01
        /// UTC gives 1000. A start time exactly at the epoch cannot be told apart from none.
        /// </summary>
        public long SessionStartTime { get; private set; }
        public ConversationId ConversationId { get; private set; }

        public override int GetHashCode()
        {
            // The properties are sorted ordinally before hashing, so the hash does not depend on
            // HashSet enumeration order and stays consistent with the set comparison in Equals; a
            // null filter contributes 0.
            return HashCode.Combine(IsClusterAware.GetHashCode(), HashCode.GetValueHashCode(RequestedProperties?.OrderBy(property => property, StringComparer.Ordinal)),
                SessionFilter?.GetHashCode() ?? 0, SessionStartTime.GetHashCode(), ConversationId.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            // A null obj fails this check and returns false.
            if (!(obj is SessionEventListenerRegistrationRequest))
            {
                return false;
            }

            var other = (SessionEventListenerRegistrationRequest) obj;


            // The filter comparison is ordinal and case-sensitive, and two null filters count as
            // equal.
            return IsClusterAware == other.IsClusterAware &&
                   IsEqual(RequestedProperties, other.RequestedProperties) &&
                   (SessionFilter?.Equals(other.SessionFilter) ?? other.SessionFilter == null) &&
                   SessionStartTime == other.SessionStartTime && ConversationId.Equals(other.ConversationId);
        }

        private bool IsEqual(HashSet<string> list1, HashSet<string> list2)
        {
            // Two null sets are equal, but a null set and an empty set are not.
            if (list1 == null && list2 == null)
            {
                return true;
            }

            if (list1 == null || list2 == null)
            {
                return false;
            }

            // The sets are compared as sets, whatever their enumeration order.
            return list1.SetEquals(list2);
        }

        public override string ToString()
        {
            var builder = new StringBuilder(200);
            builder.Append(GetType().Name)
                .Append(':')
                .Append(ConversationId)
                .Append(" [Cluster aware=")
                .Append(IsClusterAware)
                .Append(", Session filter=")
                .Append(SessionFilter)
                .Append(", Requested properties=")
                .Append(RequestedProperties == null
                    ? "null"
                    : "[" + string.Join(", ", RequestedProperties) + "]");
            // A zero start time is left out of the text altogether.
            if (SessionStartTime != 0)
            {
                // Printed as a DateTimeOffset with zero offset, so a value of 1000 shows as one
                // second past the epoch.
                builder.Append(", Session start time=")
                    .Append(DateTimeOffset.FromUnixTimeMilliseconds(SessionStartTime));
            }

            builder.Append(']');
            return builder.ToString();
        }
    }
}
