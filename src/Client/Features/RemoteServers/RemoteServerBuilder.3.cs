using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    /// <summary>
    /// <see cref="IRemoteServerBuilder"/>'s default implementation.
    /// </summary>
    internal sealed class RemoteServerBuilder : IRemoteServerBuilder
    {
        private readonly ITopicSelectors topicSelectors;

        /// <summary>
        /// The defaults here must match those in Reset.
        /// </summary>
        private string principal = string.Empty;
        private ICredentials credentials = EvteNex.DiffusionCore.Client.Types.Credentials.NO_CREDENTIALS;
        /// <summary>
        /// ConnectionOptions replaces this dictionary with the caller's own instance, not a copy. A
        /// later ConnectionOption call therefore changes the caller's dictionary.
        /// </summary>
        private Dictionary<RemoteServerConnectionOption, string> connectionOptions =
            new Dictionary<RemoteServerConnectionOption, string>();
        private string missingTopicNotificationFilter;

        public RemoteServerBuilder(ITopicSelectors topicSelectors)
        {
            this.topicSelectors = topicSelectors;
        }

        /// <summary>
        /// Set the principal used when connecting to the remote server.
        /// </summary>
        /// <param name="principal">The principal.</param>
        /// <returns>This.</returns>
        /// <exception cref="ArgumentNullException">If <code>principal</code> is null.</exception>
        public IRemoteServerBuilder Principal(string principal)
        {
            if (principal == null)
            {
                throw new ArgumentNullException(nameof(principal), "principal is null");
            }

            this.principal = principal;
            return this;
        }

        /// <summary>
        ///  Sets the credentials used when connecting to the remote server.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <returns>This.</returns>
        /// <exception cref="ArgumentNullException">If <code>credentials</code> is null.</exception>
        public IRemoteServerBuilder Credentials(ICredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials), "credentials is null");
            }

            this.credentials = credentials;
            return this;
        }

        /// <summary>
        /// Sets a connection option.
        /// </summary>
        /// <param name="connectionOption">The connection option to set.</param>
        /// <param name="value">The connection option value.</param>
        /// <returns>This.</returns>
        public IRemoteServerBuilder ConnectionOption(RemoteServerConnectionOption connectionOption, string value)
        {
            // A null value removes the option instead of storing null. Removing an absent option
            // does nothing.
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

        /// <summary>
        /// Sets all connection options.
        /// </summary>
        /// <param name="connectionOptions">The connection options to set.</param>
        /// <returns>This.</returns>
        /// <exception cref="ArgumentNullException">If connectionOptions is null.</exception>
        public IRemoteServerBuilder ConnectionOptions(
            Dictionary<RemoteServerConnectionOption, string> connectionOptions)
        {
            if (connectionOptions == null)
            {
                throw new ArgumentNullException(nameof(connectionOptions), "connectionOptions is null");
            }

            this.connectionOptions = connectionOptions;
            return this;
        }

        /// <summary>
        /// Create the remote server specification.
        /// </summary>
        /// <param name="name">The remote server's name.</param>
        /// <param name="url">The remote server's URL.</param>
        /// <exception cref="ArgumentNullException">If name or url is null.</exception>
        /// <exception cref="ArgumentException">If name or url are empty, containing only whitespaces.</exception>
        public IRemoteServer Create(string name, string url)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), "name is null");
            }
            // The name is trimmed before the emptiness check, so " a " is stored as "a" and "  "
            // is rejected.
            name = name.Trim();
            if (name.Length == 0)
            {
                throw new ArgumentException("Non whitespace name must be supplied");
            }

            if (url == null)
            {
                throw new ArgumentNullException(nameof(url), "url is null");
            }
            // The URL is trimmed the same way as the name.
            url = url.Trim();
            if (url.Length == 0)
            {
                throw new ArgumentException("Non whitespace url must be supplied");
            }

            // The current connectionOptions dictionary is passed as is, so later builder calls
            // that change it may affect this definition.
            return new RemoteServerDefinition(name, url, principal, credentials, connectionOptions, missingTopicNotificationFilter);
        }

        /// <summary>
        /// Sets a filter such that if a given remote determines the client has subscribed
        /// to a topic that does not exist on it, the remote will notify the server that that
        /// the topic does not exist.
        /// <para>
        /// Typically the filter will match topics of interest to the server, allowing the
        /// server to restrict forwarding interest to a subset of all topics. 
        /// However, it may also be used to filter out topics from being notified of
        /// non-existence.
        /// </para>
        /// <para>
        /// The filter is supplied separately to the rest of the definition, since it
        /// is sent declaratively to the remote server, whereas the rest of the definition
        /// is used only by the server on initialising connections to remotes.
        /// </para>
        /// </summary>
        /// <param name="filter">Topic selector describing set of topics to be reported
        /// on 404 or null to report all 404 events.</param>
        /// <returns>This builder.</returns>
        /// <exception cref="TopicSelectorFormatException">Thrown if filter is not a valid selector.</exception>
        public IRemoteServerBuilder MissingTopicNotificationFilter(string filter)
        {
            // Null skips validation and means all missing-topic events are reported.
            if (filter != null)
            {
                try
                {
                    // This discards the result; we only need it to test that the
                    // filter is valid
                    topicSelectors.Parse(filter);
                }
                catch (TopicSelectorFormatException ex)
                {
                    // The parse failure is rethrown with the original exception as the cause. The
                    // old filter stays unchanged because the assignment below is skipped.
                    throw new TopicSelectorFormatException("filter is invalid", ex);
                }
            }
            missingTopicNotificationFilter = filter;
            return this;
        }

        /// <summary>
        /// Resets values to their defaults.
        /// </summary>
        /// <returns>This.</returns>
        public IRemoteServerBuilder Reset()
        {
            principal = string.Empty;
            credentials = EvteNex.DiffusionCore.Client.Types.Credentials.NO_CREDENTIALS;
            // A new dictionary is created here, so a dictionary passed to ConnectionOptions or
            // handed to a definition is not cleared.
            connectionOptions = new Dictionary<RemoteServerConnectionOption, string>();
            missingTopicNotificationFilter = null;
            return this;
        }
    }
}
