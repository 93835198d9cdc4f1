/*
 * Collects settings for a remote server connection through chained setters, then turns them into a
 * secondary-initiator remote server definition in Create. Each setter checks its argument and
 * returns the same builder, so calls can be chained in any order before Create, and Reset puts the
 * mutable fields back to their starting values. Create reads the state current at the time of the
 * call, so one builder can produce several definitions with different names and URLs. Equals and
 * GetHashCode compare this mutable state, so their results change as setters are called.
 */
using EvteNex.ClientInterface.Client.Topics;
using Credentials = EvteNex.DiffusionCore.Client.Types.Credentials;
using System.Collections.Generic;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    internal class DeprecatedRemoteServerBuilder : IRemoteServerBuilder
    {
        /// <summary>
        /// Used only to check filter syntax in MissingTopicNotificationFilter; Reset leaves it
        /// unchanged, and it is part of equality.
        /// </summary>
        private readonly ITopicSelectors topicSelectors;
        /// <summary>
        /// Stays null until a filter is set; null is passed through to the definition and hashes as
        /// 0.
        /// </summary>
        private string missingTopicNotificationFilter;
        private string principal = string.Empty;
        private ICredentials credentials = EvteNex.DiffusionCore.Client.Types.Credentials.NO_CREDENTIALS;
        private Dictionary<RemoteServerConnectionOption, string> connectionOptions = new Dictionary<RemoteServerConnectionOption, string>();

        public DeprecatedRemoteServerBuilder(ITopicSelectors topicSelectors)
        {
            this.topicSelectors = topicSelectors;
        }

        /// <seealso cref="IRemoteServerBuilder.Principal(String)"/>
        public IRemoteServerBuilder Principal(string principal)
        {
            if (principal == null)
            {
                throw new System.ArgumentNullException("principal", "principal is null");
            }
            this.principal = principal;
            return this;
        }

        /// <seealso cref="IRemoteServerBuilder.Credentials(ICredentials)"/>
        public IRemoteServerBuilder Credentials(ICredentials credentials)
        {
            if (credentials == null)
            {
                throw new System.ArgumentNullException("credentials", "credentials is null");
            }
            this.credentials = credentials;
            return this;
        }

        /// <seealso cref="IRemoteServerBuilder.ConnectionOption(RemoteServerConnectionOption, String)"/>
        public IRemoteServerBuilder ConnectionOption(RemoteServerConnectionOption connectionOption,
            string value)
        {
            // A null value removes the option rather than storing null: ConnectionOption(k, "5")
            // followed by ConnectionOption(k, null) leaves k absent. Any other value overwrites an
            // earlier one for the same key.
            if (value == null)
            {
                connectionOptions.Remove(connectionOption);
            }
            else
            {
                connectionOptions[connectionOption] = value;
            }
            return this;
        }

        /// <seealso cref="IRemoteServerBuilder.ConnectionOptions(Dictionary{RemoteServerConnectionOption,String})"/>
        public IRemoteServerBuilder ConnectionOptions(Dictionary<RemoteServerConnectionOption, string> connectionOptions)
        {
            if (connectionOptions == null)
            {
                throw new System.ArgumentNullException("connectionOptions", "connectionOptions is null");
            }
            // The caller's dictionary is kept as it is, not copied, so later ConnectionOption
            // calls add to or remove from that same dictionary, and the caller's own later changes
            // show up here.
            this.connectionOptions = connectionOptions;
            return this;
        }

        /// <seealso cref="IRemoteServerBuilder.Create(String, String)"/>
        public IRemoteServer Create(string name, string url)
        {
            // Validate build checks
            if (name == null)
            {
                throw new System.ArgumentNullException("name", "name is null");
            }
            // Trimming happens before the emptiness check, so a name of "  " fails while " east "
            // is accepted and stored as "east"; the URL is handled the same way.
            name = name.Trim();
            if (name.Length == 0)
            {
                throw new System.ArgumentException("Non whitespace name must be supplied");
            }
            if (url == null)
            {
                throw new System.ArgumentNullException("url", "url is null");
            }
            url = url.Trim();
            if (url.Length == 0)
            {
                throw new System.ArgumentException("Non whitespace url must be supplied");
            }

            // The cast requires the credentials to be of the concrete Credentials type; any other
            // ICredentials makes Create throw InvalidCastException.
            return RemoteServerDefinition.CreateSecondaryDefinition(RemoteServerType.SECONDARY_INITIATOR, name, url,
                principal, connectionOptions, missingTopicNotificationFilter, (Credentials) credentials);
        }

        /// <seealso cref="IRemoteServerBuilder.MissingTopicNotificationFilter(String)"/>
        public IRemoteServerBuilder MissingTopicNotificationFilter(string filter)
        {
            if (filter != null)
            {
                try
                {
                    // Parsed only to check the syntax; the parsed selector is discarded and the
                    // raw string is what gets stored.
                    topicSelectors.Parse(filter);
                }
                catch (TopicSelectorFormatException invalidSelector)
                {
                    // Wraps the parser's exception under a message naming the filter; because the
                    // assignment comes after this check, an invalid filter leaves the previous
                    // value in place.
                    throw new TopicSelectorFormatException("filter is invalid", invalidSelector);
                }
            }
            // A null filter skips parsing and clears any earlier filter.
            missingTopicNotificationFilter = filter;
            return this;
        }

        /// <seealso cref="IRemoteServerBuilder.Reset()"/>
        public IRemoteServerBuilder Reset()
        {
            principal = string.Empty;
            credentials = EvteNex.DiffusionCore.Client.Types.Credentials.NO_CREDENTIALS;
            // A fresh dictionary is created instead of clearing the current one, so a dictionary
            // supplied through ConnectionOptions is not emptied.
            connectionOptions = new Dictionary<RemoteServerConnectionOption, string>();
            missingTopicNotificationFilter = null;
            return this;
        }

        /// <summary>
        /// Gets the hashcode for this object.
        /// </summary>
        /// <returns>a hash code for this object.</returns>
        public override int GetHashCode()
        {
            return HashCode.Combine(topicSelectors.GetHashCode(), principal.GetHashCode(), credentials.GetHashCode(),
                 missingTopicNotificationFilter?.GetHashCode() ?? 0, HashCode.GetKeyValueHashCode(connectionOptions));
        }

        /// <summary>
        /// Evaluates equality of this object.
        /// </summary>
        /// <param name="obj">the object this object is being compared to for equality.</param>
        /// <returns>true iff this object is semantically equal to the specified object.</returns>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            if (!(obj is DeprecatedRemoteServerBuilder))
            {
                return false;
            }

            DeprecatedRemoteServerBuilder other = (DeprecatedRemoteServerBuilder)obj;
            // Strings are compared by value with ==, and the option dictionaries are compared by
            // their contents through DictionaryUtils.
            return topicSelectors.Equals(other.topicSelectors)
                   && principal == other.principal
                   && missingTopicNotificationFilter == other.missingTopicNotificationFilter
                   && credentials.Equals(other.credentials)
                   && DictionaryUtils.DictionariesEquals(connectionOptions, other.connectionOptions);
        }
    }
}
