using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Clients;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    /// <summary>
    /// A remote server.
    /// </summary>
    internal class RemoteServer :
        IRemoteServer, ISecondaryAcceptor, ISecondaryServer, ISecondaryInitiator, IPrimaryInitiator
    {
        /// <summary>
        /// Gets the name of this remote server.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the Diffusion URL of this remote server.
        /// </summary>
        public string ServerUrl
        {
            get
            {
                // ServerUrl and PrimaryHostName both read the first URL; for an acceptor, that
                // entry holds the primary host name. With no URLs the result is null.
                if (Urls.Count > 0)
                {
                    return Urls[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the host name of the primary server.
        /// </summary>
        public string PrimaryHostName
        {
            get
            {
                // Same entry as ServerUrl. The two names describe the first URL for different
                // server types.
                if (Urls.Count > 0)
                {
                    return Urls[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the principal of this remote server.
        /// </summary>
        public string Principal { get; private set; }

        /// <summary>
        /// Gets the connection options of this remote server.
        /// </summary>
        public Dictionary<RemoteServerConnectionOption, string> ConnectionOptions { get; private set; }

        /// <summary>
        /// Gets the missing topic notification filter of the secondary initiator
        /// </summary>
        public string MissingTopicNotificationFilter { get; private set; }

        /// <summary>
        /// Gets the remote server type.
        /// </summary>
        public RemoteServerType RemoteServerType { get; private set; }

        /// <summary>
        /// Gets the URLs of the remote server.
        /// </summary>
        public List<string> Urls { get; private set; }

        /// <summary>
        /// Gets the connector name for a primary initiator or null for other remote
        /// servers.
        /// </summary>
        public string Connector { get; private set; }

        /// <summary>
        /// Gets the retry delay for a primary initiator in milliseconds.
        /// </summary>
        public int RetryDelay
        {
            get
            {
                // The retry delay is held as a connection option string. A primary always has one;
                // a secondary has one only if it was set.
                if (ConnectionOptions.TryGetValue(RemoteServerConnectionOption.RETRY_DELAY,
                    out string delay))
                {
                    return System.Convert.ToInt32(delay);
                }

                // Same 1000 ms default as PrimaryInitiatorBuilder.
                return 1000;
            }
        }

        /// <summary>
        /// Create a <see cref="RemoteServerType.PRIMARY_INITIATOR"/>.
        /// </summary>
        ///
        /// <param name="name"> The name </param>
        /// <param name="urls"> The URLs </param>
        /// <param name="retryDelay"> The retry delay in milliseconds </param>
        /// <param name="connector"> The connector </param>
        ///
        /// <returns> The primary initiator </returns>
        public static RemoteServer CreatePrimary(
            string name,
            List<string> urls,
            int retryDelay,
            string connector)
        {
            // The retry delay goes into the options, so RetryDelay and the options comparison
            // cover it. The principal is empty, not null, because GetHashCode and Equals do not
            // null-check it.
            return new RemoteServer(
                RemoteServerType.PRIMARY_INITIATOR,
                name,
                urls,
                string.Empty,
                new Dictionary<RemoteServerConnectionOption, string>()
                {
                    { RemoteServerConnectionOption.RETRY_DELAY, retryDelay.ToString() }
                },
                null,
                connector);
        }

        /// <summary>
        /// Create a <see cref="RemoteServerType.SECONDARY_ACCEPTOR"/> or <see cref="RemoteServerType.SECONDARY_INITIATOR"/>.
        /// </summary>
        ///
        /// <param name="type"> The server type </param>
        /// <param name="name"> The name </param>
        /// <param name="url"> The URL </param>
        /// <param name="principal"> The principal </param>
        /// <param name="connectionOptions"> The options </param>
        /// <param name="missingTopicNotificationFilter">
        ///     The missing topic notification filter </param>
        ///
        /// <returns> The secondary remote server </returns>
        public static RemoteServer CreateSecondary(
            RemoteServerType type,
            string name,
            string url,
            string principal,
            Dictionary<RemoteServerConnectionOption, string> connectionOptions,
            string missingTopicNotificationFilter)
        {
            // A secondary always has exactly one URL.
            return new RemoteServer(
                type,
                name,
                new List<string> {url},
                principal,
                connectionOptions,
                missingTopicNotificationFilter,
                null);
        }

        /// <summary>
        /// Create a <see cref="RemoteServer"/> from a remote server definition.
        /// </summary>
        ///
        /// <param name="from"> The remote server from which to create the other </param>
        /// 
        /// <returns> The remote server </returns>
        public static RemoteServer Create(RemoteServerDefinition from)
        {
            if (from == null)
            {
                throw new ArgumentNullException(nameof(from));
            }

            // The definition's credentials are not copied; only the remote server fields are.
            return new RemoteServer(
                from.RemoteServerType,
                from.Name,
                from.Urls,
                from.Principal,
                from.ConnectionOptions,
                from.MissingTopicNotificationFilter,
                from.Connector);
        }

        /// <summary>
        /// Internal constructor.
        /// </summary>
        ///
        /// <param name="type"> The remote server type </param>
        /// <param name="name"> The name </param>
        /// <param name="urls"> The Diffusion URLs </param>
        /// <param name="principal"> The principal </param>
        /// <param name="connectionOptions"> The options </param>
        /// <param name="missingTopicNotificationFilter">
        ///     The missing topic notification filter </param>
        /// <param name="connector"> The connector name </param>
        internal RemoteServer(
            RemoteServerType type,
            string name,
            List<string> urls,
            string principal,
            Dictionary<RemoteServerConnectionOption, string> connectionOptions,
            string missingTopicNotificationFilter,
            string connector)
        {
           this.RemoteServerType = type;
           this.Name = name;
           // The URL list is kept by reference, while the options below are copied.
           this.Urls = urls == null ? null : urls;
           this.Principal = principal;
           // Copying detaches the options from the caller's dictionary, such as a builder's live
           // one.
           this.ConnectionOptions = connectionOptions == null ?
               null : new Dictionary<RemoteServerConnectionOption, string>(connectionOptions);
           this.MissingTopicNotificationFilter = missingTopicNotificationFilter;
           this.Connector = connector;
        }

        /// <summary>
        /// Creates a hash code for this instance.
        /// </summary>
        ///
        /// <returns> the hash code for this </returns>
        public override int GetHashCode()
        {
            // Uses the 31-multiplier combination, and int arithmetic wraps on overflow in the
            // default unchecked context. The fields hashed are the ones compared in Equals.
            int prime = 31;
            int result = 1;

            result = prime * result + RemoteServerType.GetHashCode();
            // Name and Principal are hashed without null checks; the builders always supply
            // non-null values. The filter and connector may be null and then hash as 0.
            result = prime * result + Name.GetHashCode();
            result = prime * result + HashCode.GetValueHashCode(Urls);
            result = prime * result + Principal.GetHashCode();
            result = prime * result + HashCode.GetKeyValueHashCode(ConnectionOptions);
            result = prime * result + (MissingTopicNotificationFilter?.GetHashCode() ?? 0);
            result = prime * result + (Connector?.GetHashCode() ?? 0);

            return result;
        }

        /// <summary>
        /// Determines whether this instance equals the supplied object.
        /// </summary>
        ///
        /// <param name="obj"> the object to check for equality </param>
        /// 
        /// <returns> true if the supplied object equals this object </returns>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }
            // This is an exact type match, so a RemoteServer never equals a RemoteServerDefinition
            // with the same fields.
            if (GetType() != obj.GetType())
            {
                return false;
            }
            RemoteServer other = (RemoteServer) obj;
            if (RemoteServerType != other.RemoteServerType)
            {
                return false;
            }
            if (!Name.Equals(other.Name))
            {
                return false;
            }
            if (!EvteNex.DiffusionCore.Utilities.EnumerableHelpers.SequenceEquals(Urls, other.Urls))
            {
                return false;
            }
            if (!Principal.Equals(other.Principal))
            {
                return false;
            }
            if (!EvteNex.ClientInterface.Utils.DictionaryUtils.DictionariesEquals(ConnectionOptions, other.ConnectionOptions))
            {
                return false;
            }
            // A null filter equals only a null filter. The same rule applies to the connector
            // below.
            if (MissingTopicNotificationFilter == null)
            {
                if (other.MissingTopicNotificationFilter != null)
                {
                    return false;
                }
            }
            else if (!MissingTopicNotificationFilter.Equals(other.MissingTopicNotificationFilter))
            {
                return false;
            }
            if (Connector == null)
            {
                if (other.Connector != null)
                {
                    return false;
                }
            }
            else if (!Connector.Equals(other.Connector))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets a string representing the remote server.
        ///
        /// This is the <see cref="RemoteServerType"/>, the name and the URL. It will include
        /// otherwise optional items if they are set.
        /// </summary>
        ///
        /// <returns> a string representing the remote server </returns>
        public override string ToString()
        {
            // Credentials are never printed, and RemoteServerDefinition inherits this method
            // unchanged. The acceptor labels its first URL "Host Name" and the initiator labels it
            // "URL"; with no URLs the value prints empty.
            return RemoteServerType switch
            {
                RemoteServerType.PRIMARY_INITIATOR => RemoteServerType.ToString() + " [Name=" + Name + ", URLs=[" + string.Join(",", Urls) +
                            "], Connector=" + Connector + ", Retry Delay=" + RetryDelay + "]",
                _ => RemoteServerType.SECONDARY_ACCEPTOR == RemoteServerType ? RemoteServerType.ToString() + " [Name=" + Name + ", Host Name=" + (Urls.Count == 0 ? null : Urls[0]) + ", Principal=" + Principal + ", Connection Options=" + DictionaryToString(ConnectionOptions) + ", Missing Topic Notification Filter=" + MissingTopicNotificationFilter + "]" : RemoteServerType.ToString() + " [Name=" + Name + ", URL=" + (Urls.Count == 0 ? null : Urls[0]) + ", Principal=" + Principal + ", Connection Options=" + DictionaryToString(ConnectionOptions) + ", Missing Topic Notification Filter=" + MissingTopicNotificationFilter + "]",
            };
        }


        /// <summary>
        /// Creates a string from a map.
        /// </summary>
        ///
        /// <typeparam name="TKey">The type of the key</typeparam>
        /// <typeparam name="TValue">The type of the value</typeparam>
        /// <param name="dictionary"> The dictionary to display </param>
        /// <returns> A display string </returns>
        private string DictionaryToString<TKey, TValue>(IDictionary<TKey, TValue> dictionary)
        {
            // Entries appear in the dictionary's enumeration order, e.g. "{RETRY_DELAY=1000}".
            return "{" +
            string.Join(",",
                dictionary.Select(kv => kv.Key + "=" + kv.Value).ToArray()) + "}";
        }
    }
}
