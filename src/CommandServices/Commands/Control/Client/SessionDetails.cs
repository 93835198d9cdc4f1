/*
 * Holds a session's optional details as a map from DetailType to value, and exposes each through a
 * typed property that returns null when its key is absent. The nested None class backs two shared
 * instances, EMPTY_DETAILS and NO_SESSION; both have nothing available and differ only in their
 * ToString text. CreateSessionDetails pulls requested values from a source, FilterSessionDetails
 * narrows an existing set, and ChangedTypes compares two sets. All three go through the Get
 * switches, and both builders return EMPTY_DETAILS instead of an empty map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// INTERNAL: Will be removed in a future release.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class SessionDetails : ISessionDetails
    {
        /// <summary>
        /// The constructor stores the caller's dictionary reference as passed, so later changes by
        /// the caller show through.
        /// </summary>
        private readonly IDictionary<DetailType, object> theDetails;

        public SessionDetails(IDictionary<DetailType, object> details)
        {
            theDetails = details;
        }

        /// <summary>
        /// Builds a new list on each call, so callers can modify it without touching the map.
        /// </summary>
        public List<DetailType> AvailableDetails => new List<DetailType>(theDetails.Keys);
        
        public IClientSummary Summary 
        {
            get
            {
                object sessionDetail;
                if (!theDetails.TryGetValue(DetailType.SUMMARY, out sessionDetail))
                {
                    return null;
                }
                // The cast assumes the SUMMARY entry holds an IClientSummary, as the builders and
                // the serializer store it.
                return (IClientSummary)sessionDetail;
            }
        }
        
        public IClientLocation Location
        {
            get
            {
                object details;
                if (!theDetails.TryGetValue(DetailType.LOCATION, out details))
                {
                    return null;
                }
                return (IClientLocation)details;
            }
        }

        /// <summary>
        /// INTERNAL: Will be removed in a future release.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public class None : ISessionDetails
        {
            private readonly string reason;

            public List<DetailType> AvailableDetails => new List<DetailType>();
            
            public IClientSummary Summary => null;

            public IClientLocation Location => null;

            public string ConnectorName => null;

            public string ServerName => null;

            public None(string reason)
            {
                this.reason = reason;
            }

            /// <summary>
            /// This reason text is the only visible difference between EMPTY_DETAILS and
            /// NO_SESSION.
            /// </summary>
            public override string ToString()
            {
                return reason;
            }
        }

        /// <summary>
        /// Shared sentinels. The serializer tests NO_SESSION by reference, so a separately created
        /// None("NO_SESSION") would not be treated the same way.
        /// </summary>
        public readonly static ISessionDetails EMPTY_DETAILS = new None("NONE");
        public readonly static ISessionDetails NO_SESSION = new None("NO_SESSION");


        public string ConnectorName
        {
            get
            {
                object details;
                if (!theDetails.TryGetValue(DetailType.CONNECTOR_NAME, out details))
                {
                    return null;
                }
                return (string)details;
            }
        }

        public string ServerName
        {
            get
            {
                object details;
                if (!theDetails.TryGetValue(DetailType.SERVER_NAME, out details))
                {
                    return null;
                }
                return (string)details;
            }
        }

        /// <summary>
        /// The four types handled by the Get switches, requested by the one-argument
        /// CreateSessionDetails.
        /// </summary>
        private static readonly IList<DetailType> allDetailTypes = new List<DetailType> { DetailType.SUMMARY, DetailType.LOCATION, DetailType.CONNECTOR_NAME, DetailType.SERVER_NAME };

        public static ISessionDetails CreateSessionDetails(ISessionDetailsSource source)
        {
            return CreateSessionDetails(source, allDetailTypes);
        }

        /// <summary>
        /// Asks the source for each requested type and keeps only non-null values. For example,
        /// requesting SUMMARY and SERVER_NAME when the source has no server name gives a map
        /// holding SUMMARY alone. A type listed twice with a value makes Dictionary.Add throw.
        /// </summary>
        public static ISessionDetails CreateSessionDetails(ISessionDetailsSource source, IList<DetailType> requestedDetails)
        {
            var builder = new Dictionary<DetailType, object>();
            foreach (var type in requestedDetails)
            {
                var details = Get(type, source);
                if (details != null)
                {
                    builder.Add(type, details);
                }
            }
            // When no value was found, returns the shared EMPTY_DETAILS, so this method never
            // returns an empty SessionDetails.
            if (builder.Count == 0)
            {
                return SessionDetails.EMPTY_DETAILS;
            }
            return new SessionDetails(builder);
        }

        /// <summary>
        /// Maps a type to the matching source property. It differs from the ISessionDetails
        /// overload only in property names: ClientLocation and ClientSummary here, Location and
        /// Summary there.
        /// </summary>
        private static object Get(DetailType type, ISessionDetailsSource details)
        {
            switch (type)
            {
                case DetailType.CONNECTOR_NAME:
                    return details.ConnectorName;
                case DetailType.LOCATION:
                    return details.ClientLocation;
                case DetailType.SERVER_NAME:
                    return details.ServerName;
                case DetailType.SUMMARY:
                    return details.ClientSummary;
                default:
                    // Any DetailType value other than the four handled above throws
                    // ArgumentException.
                    throw new ArgumentException("Unknown type: " + type);
            }
        }

        private static object Get(DetailType type, ISessionDetails details)
        {
            switch (type)
            {
                case DetailType.CONNECTOR_NAME:
                    return details.ConnectorName;
                case DetailType.LOCATION:
                    return details.Location;
                case DetailType.SERVER_NAME:
                    return details.ServerName;
                case DetailType.SUMMARY:
                    return details.Summary;
                default:
                    throw new ArgumentException("Unknown type: " + type);
            }
        }

        /// <summary>
        /// Lists each type whose value differs between the two sets, checking every type available
        /// on either side. For example, if d1 has SUMMARY and LOCATION and d2 has only an equal
        /// SUMMARY, the result is [LOCATION], because d1's location is compared with null.
        /// </summary>
        public static IList<DetailType> ChangedTypes(ISessionDetails d1, ISessionDetails d2)
        {
            var builder = new List<DetailType>();
            ChangedInLeft(d1, d2, builder);
            // The second pass catches types present only in d2.
            ChangedInLeft(d2, d1, builder);
            return builder;
        }

        private static void ChangedInLeft(ISessionDetails left, ISessionDetails right, IList<DetailType> result)
        {
            foreach (var type in left.AvailableDetails)
            {
                // The Contains check stops a type from being added twice. The left value is the
                // receiver of Equals, so the result depends on each value's Equals override.
                if (!result.Contains(type) && !Get(type, left).Equals(Get(type, right)))
                {
                    result.Add(type);
                }
            }
        }

        /// <summary>
        /// Returns the original as is when IsSubsetOf holds for its available types against the
        /// request. Otherwise it rebuilds a set from the requested types that have values. For
        /// example, an original with SUMMARY and LOCATION filtered to [SUMMARY] gives a new set
        /// holding only SUMMARY.
        /// </summary>
        public static ISessionDetails FilterSessionDetails(ISessionDetails original, List<DetailType> requestedDetails)
        {
            if (original.AvailableDetails.IsSubsetOf(requestedDetails))
            {
                return original;
            }

            var builder = new Dictionary<DetailType, object>();
            foreach (var type in requestedDetails)
            {
                var details = Get(type, original);
                if (details != null)
                {
                    builder.Add(type, details);
                }
            }
            // When none of the requested types had a value, returns the shared EMPTY_DETAILS.
            if (builder.Count == 0)
            {
                return EMPTY_DETAILS;
            }
            return new SessionDetails(builder);
        }

        private bool Equals(SessionDetails other)
        {
            // Compares entries pairwise in each map's enumeration order, using the Equals of each
            // key and value.
            return theDetails.SequenceEqual(other.theDetails);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return obj is SessionDetails && Equals((SessionDetails)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.GetKeyValueHashCode(theDetails);
        }

        public override string ToString()
        {
            return theDetails.ToFormattedString();
        }

    }
}
