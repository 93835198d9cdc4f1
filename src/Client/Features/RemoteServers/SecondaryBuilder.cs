using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Utils;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    /// <summary>
    /// A specialization of RemoteServerBuilder that is used by SecondaryAcceptorBuilder and SecondaryInitiatorBuilder.
    /// </summary>
    /// <typeparam name="T">The type of builder</typeparam>
    public abstract class SecondaryBuilder<T> : RemoteServerBuilder<T>, ISecondaryBuilder<T>
    {
        /// <summary>
        /// Maximum value for any timeout option
        /// </summary>
        private const int MAXIMUM_TIMEOUT = 3600 * 1000; // 1 hour
        /// <summary>
        /// Parses missing-topic filters only to check their syntax; the parsed result is discarded.
        /// </summary>
        private readonly ITopicSelectors topicSelectors;

        /// <summary>
        /// Options rejected when this builder's type is SECONDARY_ACCEPTOR; every other option is
        /// allowed for both secondary types.
        /// </summary>
        private readonly List<RemoteServerConnectionOption>
            invalidAcceptorOptions = new List<RemoteServerConnectionOption>
            {
                RemoteServerConnectionOption.RECONNECTION_TIMEOUT,
                RemoteServerConnectionOption.RETRY_DELAY,
                RemoteServerConnectionOption.RECOVERY_BUFFER_SIZE
            };

        /// <summary>
        /// Keys are RemoteServerConnectionOption values and values are the normalised strings
        /// returned by ValidateConnectionOption, never null.
        /// </summary>
        private Hashtable connectionOptions = new Hashtable();
        /// <summary>
        /// Never null: Principal and Reset store an empty string instead, so Equals and GetHashCode
        /// can call into it directly.
        /// </summary>
        private string principal = string.Empty;
        /// <summary>
        /// Never null: a null argument is replaced by NO_CREDENTIALS.
        /// </summary>
        private ICredentials credentials = EvteNex.DiffusionCore.Client.Types.Credentials.NO_CREDENTIALS;
        /// <summary>
        /// Null means no filter; only a value that parses as a topic selector is stored.
        /// </summary>
        private string missingTopicNotificationFilter = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">the server type</param>
        /// <param name="topicSelectors">Topic Selectors</param>
        protected SecondaryBuilder(RemoteServerType type, ITopicSelectors topicSelectors) : base(type)
        {
            this.topicSelectors = topicSelectors;
        }

        /// <summary>
        /// Validate a minimum value option.
        /// </summary>
        /// <param name="option">the option to set</param>
        /// <param name="value">the option value</param>
        /// <param name="minimum">the minimum value</param>
        /// <returns>the validated option value</returns>
        /// <exception cref="ArgumentException">if the option value is invalid</exception>
        private static string MinimumValueOption(RemoteServerConnectionOption option, string value, int minimum)
        {

            try
            {
                // The value is trimmed and returned in canonical form, so " 0042 " is stored as
                // "42".
                var optionValue = Convert.ToInt32(value.Trim());
                if (optionValue < minimum)
                {
                    throw new ArgumentException(
                        "Connection Option '" + option + "' value '" + value + "' cannot be less than " +
                        minimum);
                }

                // Returning the re-formatted number rather than the input keeps stored options
                // comparable by string equality.
                return optionValue.ToString();
            }
            catch (FormatException e)
            {
                throw new ArgumentException(
                    "Connection Option '" + option + "' value '" + value + "' is invalid", e);
            }
        }

        /// <summary>
        /// Validate a timeout option value.
        /// </summary>
        /// <param name="option">the option to set</param>
        /// <param name="value">the option value</param>
        /// <returns>the validated option value</returns>
        /// <exception cref="ArgumentException">if the option value is invalid</exception>
        private static string TimeoutOption(RemoteServerConnectionOption option, string value)
        {
            try
            {
                // Parses as a long so values above int range are still accepted and clamped, e.g.
                // "9999999999" becomes "3600000".
                var optionValue = LimitTimeout(option.ToString(), Convert.ToInt64(value.Trim()));
                return optionValue.ToString();
            }
            catch (FormatException e)
            {
                throw new ArgumentException(
                    "Connection Option '" + option + "' value '" + value + "' is invalid", e);
            }
        }

        /// <summary>
        /// Limit a timeout value to the range of an integer and the MAXIMUM_TIMEOUT.
        /// </summary>
        /// <param name="description">description of the timeout value</param>
        /// <param name="supplied">the value supplied</param>
        /// <returns>the limited value</returns>
        private static int LimitTimeout(string description, long supplied)
        {
            // Only the upper bound is enforced here; anything above 3,600,000 ms is clamped rather
            // than rejected.
            if (supplied > MAXIMUM_TIMEOUT)
            {
                return MAXIMUM_TIMEOUT;
            }
            return (int) supplied;
        }

        /// <summary>
        /// Get the Principal that the remote server requires.
        /// </summary>
        /// <returns>the Principal</returns>
        protected string GetPrincipal()
        {
            return principal;
        }

        /// <inheritdoc/>
        public T Principal(string principal)
        {
            if (principal == null)
            {
                this.principal = string.Empty;
            }
            else
            {
                this.principal = principal;
            }

            // The double cast lets this base class return the concrete builder type for chaining.
            return (T) (object) this;
        }

        /// <inheritdoc/>
        public T Credentials(ICredentials credentials)
        {
            if (credentials == null)
            {
                this.credentials = EvteNex.DiffusionCore.Client.Types.Credentials.NO_CREDENTIALS;
            }
            else
            {
                this.credentials = credentials;
            }

            return (T) (object) this;
        }

        /// <inheritdoc/>
        public T ConnectionOptions(Dictionary<RemoteServerConnectionOption, string> connectionOptions)
        {
            // Null clears all options rather than leaving the current ones in place.
            if (connectionOptions == null)
            {
                this.connectionOptions = new Hashtable();
            }
            else
            {
                // Entries are validated into a fresh table and assigned only at the end, so if any
                // entry throws, the previous options remain unchanged.
                var newConnectionOptions = new Hashtable(connectionOptions.Count);
                foreach (var entry in connectionOptions)
                {
                    newConnectionOptions[entry.Key] = ValidateConnectionOption(entry.Key, entry.Value);
                }

                this.connectionOptions = newConnectionOptions;
            }

            return (T) (object) this;
        }

        /// <inheritdoc/>
        public T ConnectionOption(RemoteServerConnectionOption connectionOption, string value)
        {
            // A null value removes that option instead of failing validation.
            if (value == null)
            {
                connectionOptions.Remove(connectionOption);
            }
            else
            {
                connectionOptions[connectionOption] = ValidateConnectionOption(connectionOption, value);
            }

            return (T) (object) this;
        }

        public T MissingTopicNotificationFilter(string filter)
        {
            // A null filter clears the setting without parsing.
            if (filter != null)
            {
                try
                {
                    topicSelectors.Parse(filter);
                }
                catch (TopicSelectorFormatException e)
                {
                    // Rethrown with a prefix so the caller can tell which argument failed; the
                    // inner exception is not kept.
                    throw new TopicSelectorFormatException("filter is invalid : " + e.Message);
                }
            }
            missingTopicNotificationFilter = filter;
            return (T)(object)this;
        }

        /// <summary>
        /// Get the connection options supplied to this definition.
        /// </summary>
        /// <returns>The connection options for this definition.</returns>
        public Dictionary<RemoteServerConnectionOption, string> GetConnectionOptions()
        {
            // Returns a new dictionary each call, so callers cannot change the builder's options
            // through it.
            return connectionOptions.Cast<DictionaryEntry>()
                .ToDictionary(d => (RemoteServerConnectionOption) d.Key, d => (string) d.Value);
        }

        /// <summary>
        /// Get the filter for notifications of topic selection that does not match any topic.
        /// </summary>
        /// <returns>the configured filter</returns>
        public string GetMissingTopicNotificationFilter()
        {
            return missingTopicNotificationFilter;
        }

        /// <summary>
        /// Get the credentials to be sent to the remote server.
        /// </summary>
        /// <returns>the configured credentials</returns>
        protected ICredentials GetCredentials()
        {
            return credentials;
        }

        /// <inheritdoc/>
        public override T Reset()
        {
            // Restores the same defaults as the field initialisers.
            principal = string.Empty;
            credentials = EvteNex.DiffusionCore.Client.Types.Credentials.NO_CREDENTIALS;
            connectionOptions = new Hashtable();
            missingTopicNotificationFilter = null;
            return (T) (object) this;
        }

        /// <summary>
        /// Validate the connection options for the remote server.
        /// </summary>
        /// <param name="option">Option</param>
        /// <param name="value">Option value</param>
        /// <returns>The validated option value</returns>
        /// <exception cref="ArgumentException">if the option value is invalid.</exception>
        private string ValidateConnectionOption(RemoteServerConnectionOption option, string value)
        {
            // Runs first so null values and options forbidden for acceptors are rejected before
            // any number parsing.
            ValidateOption(option, value);
            switch (option)
            {
                case RemoteServerConnectionOption.RECONNECTION_TIMEOUT:
                case RemoteServerConnectionOption.CONNECTION_TIMEOUT:
                case RemoteServerConnectionOption.WRITE_TIMEOUT:
                    return TimeoutOption(option, value);
                case RemoteServerConnectionOption.INPUT_BUFFER_SIZE:
                case RemoteServerConnectionOption.OUTPUT_BUFFER_SIZE:
                    // Buffer sizes may not be smaller than
                    // SessionAttributes.MAXIMUM_MESSAGE_SIZE_MIN.
                    return MinimumValueOption(option, value, SessionAttributes.MAXIMUM_MESSAGE_SIZE_MIN);
                case RemoteServerConnectionOption.MAXIMUM_QUEUE_SIZE:
                    // Queue size must be at least 1; recovery buffer size and retry delay may be
                    // 0.
                    return MinimumValueOption(option, value, 1);
                case RemoteServerConnectionOption.RECOVERY_BUFFER_SIZE:
                    return MinimumValueOption(option, value, 0);
                case RemoteServerConnectionOption.RETRY_DELAY:
                    return MinimumValueOption(option, value, 0);
                default:
                    // Any option not listed above is rejected, so a new option value needs its own
                    // case here.
                    throw new ArgumentException("Unknown option " + option);
            }
        }

        /// <summary>
        /// Validate an option value for a specific option for this remote server configuration.
        /// </summary>
        /// <param name="option">Option</param>
        /// <param name="value">Option value</param>
        /// <exception cref="ArgumentException">if the option value is invalid</exception>
        private void ValidateOption(RemoteServerConnectionOption option, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("Connection Option '" + option + "' value is null");
            }

            if (RemoteServerType == RemoteServerType.SECONDARY_ACCEPTOR &&
                invalidAcceptorOptions.Contains(option))
            {
                throw new ArgumentException("Connection Option " + option + " cannot be specified for " +
                                            RemoteServerType.SECONDARY_ACCEPTOR + " servers");
            }
        }

        public override int GetHashCode()
        {
            // Null filter contributes 0; principal and credentials are never null here.
            return HashCode.Combine(topicSelectors.GetHashCode(), principal.GetHashCode(), credentials.GetHashCode(), missingTopicNotificationFilter?.GetHashCode() ?? 0, HashCode.GetKeyValueHashCode(GetConnectionOptions()));
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            if (!(obj is SecondaryBuilder<T> other))
            {
                return false;
            }

            // Connection options are compared by content through HashTableUtils, not by reference.
            return topicSelectors.Equals(other.topicSelectors) && principal == other.principal &&
                   missingTopicNotificationFilter == other.missingTopicNotificationFilter &&
                   credentials.Equals(other.credentials) &&
                   HashTableUtils.HashTablesEquals<RemoteServerConnectionOption, string>(connectionOptions, other.connectionOptions);
        }
    }
}
