using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Metrics;
using EvteNex.ClientInterface.Client.Features.RemoteServers;
using EvteNex.ClientInterface.Client.Features.SessionTrees;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Session.Impl;
using EvteNex.ClientInterface.Client.Session.Proxy;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.Topics.Update;
using EvteNex.ClientInterface.Utils.Cache;
using EvteNex.DiffusionCore.Client.Types;
using ICredentialsFactory = EvteNex.DiffusionCore.Client.Types.ICredentialsFactory;
using TCredentialsFactory = EvteNex.ClientInterface.Client.Session.CredentialsFactory;


namespace EvteNex.ClientInterface.Client.Factories {

    /// <summary>
    /// Static entry point for creating session factories etc.
    /// </summary>
    public static class Diffusion {

        /// <summary>
        /// A factory for creating sessions to servers.
        /// </summary>
        /// <returns>The <see cref="ISessionFactory"/> instance.</returns>
        public static ISessionFactory Sessions {
            get {
                return SessionFactory.Instance;
            }
        }

        /// <summary>
        /// A factory for building credentials to use when connecting sessions.
        /// </summary>
        /// <returns>The <see cref="ICredentialsFactory"/> instance.</returns>
        public static ICredentialsFactory Credentials {
            get {
                // Created once on first access and shared from then on; Lazy's default mode makes
                // that creation thread-safe.
                return CREDENTIALS_FACTORY.Value;
            }
        }


        /// <summary>
        /// A factory for building common topic selectors.
        /// </summary>
        /// <returns>The <see cref="ITopicSelectors"/> instance.</returns>
        [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Use string expressions instead.", false)]
        public static ITopicSelectors TopicSelectors {
            get {
                return TOPIC_SELECTORS.Value;
            }
        }


        /// <summary>
        /// A factory for building proxy authentication methods.
        /// </summary>
        /// <returns>The <see cref="IProxyAuthenticationFactory"/> instance.</returns>
        public static IProxyAuthenticationFactory ProxyAuthentication {
            get {
                return PROXY_AUTHENTICATION_FACTORY.Value;
            }
        }


        /// <summary>
        /// A factory for creating data types such as JSON and CBOR.
        /// </summary>
        /// <returns>The <see cref="IDataTypes"/> instance.</returns>
        public static IDataTypes DataTypes {
            get {
                return DATA_TYPES.Value;
            }
        }


        /// <summary>
        /// A factory for creating update constraints
        /// </summary>
        /// <returns>The <see cref="IUpdateConstraintFactory"/> instance.</returns>
        public static IUpdateConstraintFactory UpdateConstraints {
            get {
                return CONSTRAINTS.Value;
            }
        }


        /// <summary>
        /// Escapes a string for use within a Diffusion path and returns the escaped result.
        /// <para />
        /// This method escapes the characters that have a special meaning within a Diffusion path,
        /// if they are not already escaped. Readers familiar with regular expressions should note
        /// that this method escapes a larger range of characters than Pattern##escape(String).
        /// </summary>
        public static string EscapeString(string value) {
            // Escape is an extension method, so a null value reaches it instead of failing at this
            // call.
            return value.Escape();
        }


        /// <summary>
        /// Writes the specified roles to a string.
        /// </summary>
        /// <param name="roles">The roles to write.</param>
        public static string RolesToString(IReadOnlyCollection<string> roles) {
            return SessionRoles.RolesToString(roles);
        }


        /// <summary>
        /// Parses the specified input for roles.
        /// </summary>
        public static IReadOnlyCollection<string> StringToRoles(string value) {
            return SessionRoles.StringToRoles(value);
        }


        /// <summary>
        /// Obtains an <see cref="ITopicSpecification"/> for a topic type.
        /// </summary>
        /// <param name="topicType">The topic type.</param>
        /// <returns>The <see cref="ITopicSpecification"/>.</returns>
        public static ITopicSpecification NewSpecification(TopicType topicType) {
            return new TopicSpecification(topicType);
        }


        /// <summary>
        /// Obtains an <see cref="IBranchMappingTableBuilder"/>.
        /// </summary>
        /// <returns>The <see cref="IBranchMappingTableBuilder"/>.</returns>
        public static IBranchMappingTableBuilder NewBranchMappingTableBuilder() {
            return new BranchMappingTableBuilder();
        }


        /// <summary>
        /// Obtains an <see cref="ISessionMetricCollectorBuilder"/>.
        /// </summary>
        /// <returns>The <see cref="ISessionMetricCollectorBuilder"/>.</returns>
        public static ISessionMetricCollectorBuilder NewSessionMetricCollectorBuilder() {
            return new SessionMetricCollectorBuilder();
        }


        /// <summary>
        /// Obtains a <see cref="ITopicMetricCollectorBuilder"/>.
        /// </summary>
        /// <returns>The <see cref="ITopicMetricCollectorBuilder"/>.</returns>
        public static ITopicMetricCollectorBuilder NewTopicMetricCollectorBuilder() {
            // Uses the same shared selector factory as the TopicSelectors property.
            return new TopicMetricCollectorBuilder(TOPIC_SELECTORS.Value);
        }


        /// <summary>
        /// Creates a session ID object from its string representation.
        /// </summary>
        public static ISessionId SessionIdFromString(string sessionIdAsString) {
            // An empty string is rejected too, with the same ArgumentNullException that null gets.
            if (string.IsNullOrEmpty(sessionIdAsString)) {
                throw new System.ArgumentNullException("sessionIdAsString");
            }
            return SessionId.FromString(sessionIdAsString);
        }


        /// <summary>
        /// Obtains a <see cref="IRemoteServerBuilder"/>.
        /// </summary>
        /// <returns>The <see cref="IRemoteServerBuilder"/>.</returns>
        [Obsolete("This method may only be used to create an old style builder for secondary initiators." +
         "The newer NewRemoteServerBuilder() specifying the secondary initiator builder class should be used in preference." +
         "This method will be removed in a future release.", false)]
        public static IRemoteServerBuilder NewRemoteServerBuilder() {
            return new DeprecatedRemoteServerBuilder(TOPIC_SELECTORS.Value);
        }


        /// <summary>
        /// Obtains a <see cref="ISessionEventParametersBuilder"/>.
        /// </summary>
        /// <returns>The <see cref="ISessionEventParametersBuilder"/>.</returns>
        public static ISessionEventParametersBuilder NewSessionEventParametersBuilder() {
            return new SessionEventParametersBuilder();
        }


        /// <summary>
        /// This field is marked obsolete so that code using it compiles with warnings, not errors.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.", false)]
        static readonly System.Lazy<ITopicSelectors> TOPIC_SELECTORS = new System.Lazy<ITopicSelectors>(delegate () {
            // Every parser built here gets its own cache, so parsed selectors are reused only
            // within this one factory.
            return new Topics.TopicSelectors(new TopicSelectorParser(new SimpleCache<string, IInternalTopicSelector>()));
        });


        static readonly System.Lazy<ICredentialsFactory> CREDENTIALS_FACTORY = new System.Lazy<ICredentialsFactory>(delegate () {
            return new TCredentialsFactory();
        });


        static readonly System.Lazy<IProxyAuthenticationFactory> PROXY_AUTHENTICATION_FACTORY = new System.Lazy<IProxyAuthenticationFactory>(delegate () {
            return new ProxyAuthenticationFactory();
        });


        static readonly System.Lazy<IDataTypes> DATA_TYPES = new System.Lazy<IDataTypes>(delegate () {
            return new DataTypes();
        });


        /// <summary>
        /// Reads DATA_TYPES.Value, so the first use of UpdateConstraints also creates the shared
        /// data types.
        /// </summary>
        static readonly System.Lazy<IUpdateConstraintFactory> CONSTRAINTS = new System.Lazy<IUpdateConstraintFactory>(delegate () {
            return new ConstraintFactory(DATA_TYPES.Value);
        });

    }


    /// <summary>
    /// Typed factory class for creating Diffusion objects.
    /// </summary>
    public static class Diffusion<T> {

        /// <summary>
        /// Obtains a <see cref="IRemoteServerBuilder{T}"/>.
        /// </summary>
        /// <returns>The <see cref="IRemoteServerBuilder{T}"/>.</returns>
        public static IRemoteServerBuilder<T> NewRemoteServerBuilder(RemoteServerType type) {
            // Each builder is cast to IRemoteServerBuilder<T>; if T does not match the builder for
            // that type, an InvalidCastException is thrown at run time.
            switch (type) {
                case RemoteServerType.PRIMARY_INITIATOR:
                    return (IRemoteServerBuilder<T>)new PrimaryInitiatorBuilder();
                case RemoteServerType.SECONDARY_INITIATOR:
                    return (IRemoteServerBuilder<T>)new SecondaryInitiatorBuilder(TOPIC_SELECTORS.Value);
                case RemoteServerType.SECONDARY_ACCEPTOR:
                    return (IRemoteServerBuilder<T>)new SecondaryAcceptorBuilder(TOPIC_SELECTORS.Value);
                default:
                    // Any RemoteServerType value not listed above throws.
                    throw new System.NotSupportedException();
            }
        }


        /// <summary>
        /// A separate instance from the one in the non-generic Diffusion class, with its own cache,
        /// and one for each T because static fields are per closed generic type.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.", false)]
        static readonly System.Lazy<Topics.ITopicSelectors> TOPIC_SELECTORS = new System.Lazy<ITopicSelectors>(delegate () {
            return new Topics.TopicSelectors(new TopicSelectorParser(new SimpleCache<string, IInternalTopicSelector>()));
        });

    }


}
