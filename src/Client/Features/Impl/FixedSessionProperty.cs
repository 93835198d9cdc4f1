using System;
using EvteNex.DiffusionCore;
using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
    /// <summary>
    /// Enum containing all the fixed session property
    /// keys and the corresponding type of value.
    /// </summary>
    internal class FixedSessionProperty : ByteCodeEnum<FixedSessionProperty>
    {
        /// <summary>
        /// Gets the key for the session property
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedSessionProperty" /> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="key">The key.</param>
        private FixedSessionProperty(FixedSessionPropertyEnum type, string key)
        {
            // The internal enum value ties each instance to its position in the closed set defined
            // below.
            INTERNAL_ENUM = type;
            Key = key;
        }

        /// <summary>
        /// Gets from key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The FixedSessionProperty enum, if fail, return null</returns>
        public static FixedSessionProperty FromKey(string key)
        {
            FixedSessionProperty property;
            // Lookup is exact and case sensitive, and an unknown key gives null rather than an
            // exception, so callers must test the result.
            if (Keys.Value.TryGetValue(key, out property))
            {
                return property;
            }
            return null;
        }

        /// <summary>
        /// Member order here matches the order of the static instances below; adding a property
        /// needs both an enum member and an instance.
        /// </summary>
        private enum FixedSessionPropertyEnum
        {
            SessionId,
            Principal,
            Connector,
            Transport,
            ClientType,
            Country,
            Language,
            ServerName,
        }

        /// <summary>
        /// A dictionary mapping keys to values.
        /// </summary>
        private static readonly Lazy<Dictionary<string, FixedSessionProperty>> Keys = new Lazy<Dictionary<string, FixedSessionProperty>>(
            () =>
            {
                // Built lazily so the static instances below are all initialised before they are
                // collected; ToDictionary throws if two properties share a key.
                var set = AdvancedEnum<FixedSessionProperty>.Values();
                return set.ToDictionary(property => property.Key);
            });

        /// <summary>
        /// The session id of a client.
        /// </summary>
        public static readonly FixedSessionProperty SessionId =
            new FixedSessionProperty(FixedSessionPropertyEnum.SessionId, "$SessionId");

        /// <summary>
        /// The principal of a client.
        /// </summary>
        public static readonly FixedSessionProperty Principal =
            new FixedSessionProperty(FixedSessionPropertyEnum.Principal, "$Principal");

        /// <summary>
        /// The connector of a client.
        /// </summary>
        public static readonly FixedSessionProperty Connector =
            new FixedSessionProperty(FixedSessionPropertyEnum.Connector, "$Connector");

        /// <summary>
        /// The transport of a client.
        /// </summary>
        public static readonly FixedSessionProperty Transport =
            new FixedSessionProperty(FixedSessionPropertyEnum.Transport, "$Transport");

        /// <summary>
        /// The client type of a client.
        /// </summary>
        public static readonly FixedSessionProperty ClientType =
            new FixedSessionProperty(FixedSessionPropertyEnum.ClientType, "$ClientType");

        /// <summary>
        /// The country of a client.
        /// </summary>
        public static readonly FixedSessionProperty Country =
            new FixedSessionProperty(FixedSessionPropertyEnum.Country, "$Country");

        /// <summary>
        /// The language of a client.
        /// </summary>
        public static readonly FixedSessionProperty Language =
            new FixedSessionProperty(FixedSessionPropertyEnum.Language, "$Language");

        /// <summary>
        /// The server name of a client.
        /// </summary>
        public static readonly FixedSessionProperty ServerName =
            new FixedSessionProperty(FixedSessionPropertyEnum.ServerName, "$ServerName");
    }
}
