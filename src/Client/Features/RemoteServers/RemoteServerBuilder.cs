using System;
using EvteNex.ClientInterface.Client.Features.Control.Clients;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    /// <summary>
    /// Base class of the remote server builders.
    /// </summary>
    /// <typeparam name="T"> Type to return from methods to support fluent interface </typeparam>
    public abstract class RemoteServerBuilder<T> : IRemoteServerBuilder<T>
    {
        /// <summary>
        /// Gets the type of remote server being built.
        /// </summary>
        public RemoteServerType RemoteServerType { get; private set; }

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="type"> The remote server type </param>
        protected RemoteServerBuilder(RemoteServerType type)
        {
            // Set once here; the private setter keeps the type fixed for the builder's lifetime.
            // ValidateOption relies on it to apply the acceptor-only restrictions.
            RemoteServerType = type;
        }

        /// <summary>
        /// Resets back to default state.
        /// </summary>
        ///
        /// <returns> T the same object with which the method was invoked </returns>
        public abstract T Reset();

        /// <summary>
        /// Gets a string representing the builder.
        /// </summary>
        ///
        /// <returns> a string representing the builder </returns>
        public override string ToString()
        {
            // Prints the enum name followed by " Builder", e.g. "PRIMARY_INITIATOR Builder".
            return RemoteServerType.ToString() + " Builder";
        }

        /// <summary>
        /// Validates a remote server name.
        /// </summary>
        ///
        /// <param name="name"> The name to validate </param>
        ///
        /// <returns> The trimmed name </returns>
        internal static string ValidateName(string name)
        {
            // Null is rejected separately, so callers get ArgumentNullException rather than
            // ArgumentException.
            if (name == null)
            {
                throw new ArgumentNullException(
                    nameof(name), "name is null");
            }
            // Surrounding whitespace is dropped and the trimmed form is what gets stored, so " a "
            // and "a" give the same name.
            string nameTrimmed = name.Trim();
            if (nameTrimmed.Length == 0)
            {
                throw new ArgumentException(
                    "Non whitespace name must be supplied");
            }
            return nameTrimmed;
        }

        /// <summary>
        /// Validates a URL, which must use the ws transport.
        /// </summary>
        ///
        /// <param name="url"> The URL to validate </param>
        ///
        /// <returns> The trimmed URL </returns>
        internal string ValidateUrl(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException(
                    nameof(url), "url is null");
            }
            // As with names, the trimmed URL is both checked and returned.
            string urlTrimmed = url.Trim();
            if (urlTrimmed.Length == 0)
            {
                throw new ArgumentException(
                    "Non whitespace url must be supplied");
            }

            Uri uri;
            // Any parse failure, whatever its type, surfaces as ArgumentException with no inner
            // exception.
            try
            {
                uri = new Uri(urlTrimmed);
            }
            catch (Exception)
            {
                throw new ArgumentException("Invalid url");
            }

            // Resolving against "/diffusion/" keeps the scheme of the supplied absolute URL, so
            // the check below sees that scheme. File URIs are checked as parsed.
            Uri checkedUri = uri.IsFile ? uri : new Uri(uri, "/diffusion/");
            if (checkedUri.Scheme.ToLower() != "ws")
            {
                throw new ArgumentException(
                    "Transport for url " + url + " must be ws");
            }
            // The trimmed input is returned, not the resolved URI, so no "/diffusion/" path is
            // added to what is stored.
            return urlTrimmed;
        }

        /// <summary>
        /// Gets a hash code for this instance.
        /// </summary>
        ///
        /// <returns> the hash code for this instance </returns>
        public override int GetHashCode()
        {
            // Hashes only the type, matching Equals below, which compares nothing else.
            return RemoteServerType.GetHashCode();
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
            if (obj == this)
            {
                return true;
            }
            // Builders of the same T and type are equal whatever else they hold. Subclasses
            // override both members to add their own state.
            if (!(obj is RemoteServerBuilder<T>))
            {
                return false;
            }

            RemoteServerBuilder<T> other = (RemoteServerBuilder<T>) obj;

            return RemoteServerType == other.RemoteServerType;
        }
    }

    /// <summary>
    /// Client interface to a secondary builder.
    /// </summary>
    /// <typeparam name="T"> Type to return from methods to support fluent interface </typeparam>
    public abstract class SecondaryBuilder<T> : RemoteServerBuilder<T>, ISecondaryBuilder<T>
    {
        /// <summary>
        /// The maximum allowed timeout in milliseconds.
        /// </summary>
        private const int MAXIMUM_TIMEOUT = 3600000;

        /// <summary>
        /// The options that cannot be set for an acceptor (although they are valid for
        /// an initiator).
        /// </summary>
        private readonly System.Collections.Generic.List<RemoteServerConnectionOption> invalidAcceptorOptions =
            new System.Collections.Generic.List<RemoteServerConnectionOption>()
            {
               RemoteServerConnectionOption.RECONNECTION_TIMEOUT,
               RemoteServerConnectionOption.RETRY_DELAY,
               RemoteServerConnectionOption.RECOVERY_BUFFER_SIZE
            };

        /// <summary>
        /// Connection options.
        /// </summary>
        private System.Collections.Generic.Dictionary<RemoteServerConnectionOption, string> connectionOptions =
            new System.Collections.Generic.Dictionary<RemoteServerConnectionOption, string>();

        /// <summary>
        /// Missing topic notification filter.
        /// </summary>
        private string missingTopicNotificationFilter;

        /// <summary>
        /// The secondary principal.
        /// </summary>
        private string principal = string.Empty;

        /// <summary>
        /// Credentials.
        /// </summary>
        private EvteNex.DiffusionCore.Client.Types.ICredentials credentials =
            EvteNex.DiffusionCore.Client.Types.Credentials.NO_CREDENTIALS;

        /// <summary>
        /// The <see cref="EvteNex.ClientInterface.Client.Topics.ITopicSelectors"/>.
        /// </summary>
        private readonly EvteNex.ClientInterface.Client.Topics.ITopicSelectors topicSelectors;

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="type"> The remote server type </param>
        /// <param name="topicSelectors"> the topic selectors </param>
        protected SecondaryBuilder(RemoteServerType type,
            EvteNex.ClientInterface.Client.Topics.ITopicSelectors topicSelectors) :
                base(type)
        {
            // Stored so MissingTopicNotificationFilter can check filters. It is also part of
            // equality and hashing.
            this.topicSelectors = topicSelectors;
        }

        /// <summary>
        /// Get the specified option as an integer if it is >= the specified minimum value.
        /// </summary>
        /// <param name="option"> the <see cref="RemoteServerConnectionOption"/> being checked </param>
        /// <param name="value"> The value being checked </param>
        /// <param name="minimum"> the minimum allowed value </param>
        /// <returns> The value if the value is valid </returns>
        /// <exception cref="System.ArgumentException"> If the value is invalid </exception>
        private static string MinimumValueOption(
            RemoteServerConnectionOption option, string value, int minimum)
        {
            try
            {
                // The value is trimmed and parsed as Int32, and the parsed number is returned
                // re-formatted, so " 0100 " is stored as "100".
                int integer = System.Convert.ToInt32(value.Trim());

                // A value equal to the minimum is allowed. This ArgumentException is not caught by
                // the FormatException handler and reaches the caller as is.
                if (integer < minimum)
                {
                    throw new System.ArgumentException("Connection Option '" +
                        option.ToString() + "' value '" + value +
                        "' cannot be less than " + minimum.ToString());
                }

                return integer.ToString();
            }
            catch (System.FormatException fe)
            {
                // Only non-numeric text is wrapped here. A number outside the Int32 range raises
                // OverflowException, which is not caught.
                throw new System.ArgumentException("Connection Option '" +
                    option.ToString() + "' value '" + value + "' is invalid", fe);
            }
        }

        /// <summary>
        /// Get the specified option as an time in milliseconds if it is valid.
        ///
        /// If it is greater than the maximum allowed value it is limited to the maximum
        /// allowed value.
        /// </summary>
        /// <param name="option"> The <see cref="RemoteServerConnectionOption"/> being checked </param>
        /// <param name="value"> The value being checked </param>
        /// <returns> The valid time </returns>
        /// <exception cref="System.ArgumentException"> If the value is invalid </exception>
        private static string TimeoutOption(RemoteServerConnectionOption option, string value)
        {
            try
            {
                // Parsed as Int64 so that numbers above the Int32 range are still capped rather
                // than rejected, e.g. "9999999999" gives "3600000".
                int timeout = LimitTimeout(option.ToString(),
                    System.Convert.ToInt64(value.Trim()));

                return timeout.ToString();
            }
            catch (System.FormatException fe)
            {
                throw new System.ArgumentException("Connection Option '" +
                    option.ToString() + "' value '" + value + "' is invalid", fe);
            }
        }

        /// <summary>
        /// Limit the supplied time to the maximum allowed.
        /// </summary>
        /// <param name="description"> description of the time being limited </param>
        /// <param name="supplied"> the supplied time </param>
        /// <returns> the limited time </returns>
        private static int LimitTimeout(string description, long supplied)
        {
            // The cap is 3600000 ms, which is one hour. Above it the result is the cap, e.g.
            // 5000000 becomes 3600000; values at or below the cap are returned unchanged.
            if (supplied > MAXIMUM_TIMEOUT)
            {
                return MAXIMUM_TIMEOUT;
            }
            return (int) supplied;
        }

        /// <summary>
        /// Set principal.
        /// </summary>
        /// <param name="principal"> The principal </param>
        /// <returns> Type with which the method was invoked </returns>
        public T Principal(string principal)
        {
            // Null is stored as the empty string, so the principal is never null and Equals and
            // GetHashCode can use it directly.
            if (principal == null)
            {
                this.principal = string.Empty;
            }
            else
            {
                this.principal = principal;
            }
            
            // The double cast through object is needed because the compiler cannot convert this to
            // the open type T. It relies on each subclass closing T with an interface that the
            // subclass implements.
            return (T) (object) this;
        }

        /// <summary>
        /// Set default security credentials.
        /// </summary>
        ///
        /// <param name="credentials"> The security credentials </param>
        /// 
        /// <returns> Type with which the method was invoked </returns>
        public T Credentials(EvteNex.DiffusionCore.Client.Types.ICredentials credentials)
        {
            // Null falls back to NO_CREDENTIALS, keeping credentials non-null for Equals,
            // GetHashCode and the built definition.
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
        /// <summary>
        /// Get the defined connection options.
        /// </summary>
        ///
        /// <returns> The defined connection options </returns>
        public System.Collections.Generic.Dictionary<RemoteServerConnectionOption, string> GetConnectionOptions()
        {
            // Returns the live dictionary, not a copy. The RemoteServer constructor copies it, so
            // servers already built are not affected by later changes here.
            return this.connectionOptions;
        }

        /// <summary>
        /// Set connection options.
        /// </summary>
        ///
        /// <param name="connectionOptions"> The connection options map </param>
        ///
        /// <returns> T the same object with which the method was invoked </returns>
        public T ConnectionOptions(
            System.Collections.Generic.Dictionary<RemoteServerConnectionOption, string> connectionOptions)
        {
            // Null clears all options.
            if (connectionOptions == null)
            {
                this.connectionOptions =
                    new System.Collections.Generic.Dictionary<RemoteServerConnectionOption, string>();
            }
            else
            {
                // Entries are validated into a fresh dictionary. It replaces the current one only
                // once every entry passes, so one bad entry leaves the previous options untouched.
                // The caller's dictionary is not kept.
                System.Collections.Generic.Dictionary<RemoteServerConnectionOption, string> options =
                    new System.Collections.Generic.Dictionary<RemoteServerConnectionOption, string>(
                        connectionOptions.Count);

                foreach (System.Collections.Generic.KeyValuePair<RemoteServerConnectionOption, string>
                    entry in connectionOptions)
                {
                    // The stored values are the normalised forms, e.g. a capped timeout. A null
                    // value in the map throws, unlike ConnectionOption, where null removes the
                    // option.
                    options[entry.Key] = ValidateConnectionOption(entry.Key, entry.Value);
                }
                this.connectionOptions = options;
            }

            return (T) (object) this;
        }

        /// <summary>
        /// Set connection option.
        /// </summary>
        ///
        /// <param name="connectionOption"> The connection option key </param>
        /// <param name="value"> The connection option value </param>
        ///
        /// <returns> T the same object with which the method was invoked </returns>
        public T ConnectionOption(RemoteServerConnectionOption connectionOption, string value)
        {
            // Null removes the option; removing one that is not set does nothing.
            if (value == null)
            {
                connectionOptions.Remove(connectionOption);
            }
            else
            {
                // A rejected value throws before the dictionary is touched, so the old value
                // stays.
                connectionOptions[connectionOption] = ValidateConnectionOption(connectionOption, value);
            }

            return (T) (object) this;
        }
        /// <summary>
        /// Gets the missing topic notification filter.
        /// </summary>
        /// 
        /// <returns> The missing topic notification filter </returns>
        public string GetMissingTopicNotificationFilter()
        {
            return this.missingTopicNotificationFilter;
        }

        /// <summary>
        /// Set missing topic notification filter.
        /// </summary>
        ///
        /// <param name="filter"> the missing topic notification filter </param>
        ///
        /// <returns> T the same object with which the method was invoked </returns>
        ///
        /// <exception cref="EvteNex.ClientInterface.Client.Topics.TopicSelectorFormatException"> if the topic selector given is not valid </exception>
        public T MissingTopicNotificationFilter(string filter)
        {
            // Null clears the filter without parsing.
            if (filter != null)
            {
                try
                {
                    // The filter is parsed only to check its syntax. The result is discarded and
                    // the filter is stored exactly as given.
                    topicSelectors.Parse(filter);
                }
                catch (EvteNex.ClientInterface.Client.Topics.TopicSelectorFormatException tsfe)
                {
                    // The rethrown exception keeps the message but not the original exception.
                    throw new EvteNex.ClientInterface.Client.Topics.TopicSelectorFormatException(
                        "filter is invalid : " + tsfe.Message);
                }
            }

            this.missingTopicNotificationFilter = filter;

            return (T) (object) this;
        }

        /// <summary>
        /// Resets back to default state.
        /// </summary>
        ///
        /// <returns> T the same object with which the method was invoked </returns>
        public override T Reset()
        {
            // Restores the same defaults as the field initialisers. The topic selectors and the
            // server type are kept.
            this.principal = string.Empty;
            this.credentials = EvteNex.DiffusionCore.Client.Types.Credentials.NO_CREDENTIALS;
            this.connectionOptions = new System.Collections.Generic.Dictionary<RemoteServerConnectionOption,
                string>();
            this.missingTopicNotificationFilter = null;

            return (T) (object) this;
        }

        /// <summary>
        /// Validate and return a valid option.
        /// </summary>
        ///
        /// <param name="option"> the <see cref="RemoteServerConnectionOption"/> being checked </param>
        /// <param name="value"> The value being checked </param>
        ///
        /// <returns> The valid value </returns>
        /// 
        /// <exception cref="System.ArgumentException"> If the value is invalid </exception>
        private string ValidateConnectionOption(RemoteServerConnectionOption option, string value)
        {
            // Null values and the acceptor-only restrictions are checked first, before any
            // parsing.
            ValidateOption(option, value);

            switch (option)
            {
            // Timeouts are capped at one hour rather than rejected.
            case RemoteServerConnectionOption.RECONNECTION_TIMEOUT:
            case RemoteServerConnectionOption.CONNECTION_TIMEOUT:
            case RemoteServerConnectionOption.WRITE_TIMEOUT:
                return TimeoutOption(option, value);
            // Both buffer sizes use the session's minimum message size as their lower bound.
            case RemoteServerConnectionOption.INPUT_BUFFER_SIZE:
            case RemoteServerConnectionOption.OUTPUT_BUFFER_SIZE:
                return MinimumValueOption(option, value,
                    EvteNex.ClientInterface.Client.Session.SessionAttributes.MAXIMUM_MESSAGE_SIZE_MIN);
            case RemoteServerConnectionOption.MAXIMUM_QUEUE_SIZE:
                return MinimumValueOption(option, value, 1);
            case RemoteServerConnectionOption.RECOVERY_BUFFER_SIZE:
                return MinimumValueOption(option, value, 0);
            case RemoteServerConnectionOption.RETRY_DELAY:
                return MinimumValueOption(option, value, 0);
            default:
                // Options not listed above are rejected even when the value is well formed.
                throw new System.ArgumentException(
                    "Unknown option " + option.ToString());
            }
        }

        /// <summary>
        /// Validates the supplied option.
        /// </summary>
        ///
        /// <param name="option"> the <see cref="RemoteServerConnectionOption"/> being checked </param>
        /// <param name="value"> The value being checked </param>
        private void ValidateOption(RemoteServerConnectionOption option, string value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(
                    "Connection Option '" + option.ToString() + "' value is null");
            }

            // Reconnection timeout, retry delay and recovery buffer size are refused for acceptors
            // but accepted for initiators.
            if (RemoteServerType == RemoteServerType.SECONDARY_ACCEPTOR &&
                    invalidAcceptorOptions.Contains(option))
            {
                throw new System.ArgumentException(
                    "Connection Option " + option.ToString() +
                    " cannot be specified for " + RemoteServerType.SECONDARY_ACCEPTOR.ToString() +
                    " servers");
            }
        }

        /// <summary>
        /// Gets a hash code for this instance.
        /// </summary>
        ///
        /// <returns> the hash code for this instance </returns>
        public override int GetHashCode()
        {
            // Uses the same fields as Equals, so equal builders hash equally. A null filter
            // contributes 0.
            return HashCode.Combine(topicSelectors.GetHashCode(),
                principal.GetHashCode(),
                credentials.GetHashCode(),
                missingTopicNotificationFilter?.GetHashCode() ?? 0,
                HashCode.GetKeyValueHashCode(connectionOptions));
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
            if (obj == this)
            {
                return true;
            }
            // Acceptor and initiator builders close T differently, so this check keeps them
            // unequal even though the server type is not compared.
            if (!(obj is SecondaryBuilder<T>))
            {
                return false;
            }

            SecondaryBuilder<T> other = (SecondaryBuilder<T>) obj;

            // credentials is never null here, because the setters and Reset always replace null.
            return topicSelectors.Equals(other.topicSelectors) &&
                principal == other.principal &&
                missingTopicNotificationFilter == other.missingTopicNotificationFilter &&
                credentials.Equals(other.credentials) &&
                EvteNex.ClientInterface.Utils.DictionaryUtils.DictionariesEquals(
                    connectionOptions,
                    other.connectionOptions);
        }

        /// @hidden
        protected string GetPrincipal()
        {
            return principal;
        }

        /// @hidden
        protected EvteNex.DiffusionCore.Client.Types.ICredentials GetCredentials()
        {
            return credentials;
        }
    }
}
