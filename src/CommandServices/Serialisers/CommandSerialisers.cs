/*
 * Builds a fixed lookup table that maps command and value types to the serialiser objects that
 * encode them, and hands those serialisers to callers through the ISerialisationContext methods.
 * The constructor first creates the component serialisers that several others depend on, then
 * builds composite serialisers that wrap those shared instances, and registers the result in one
 * dictionary. The dictionary is filled only in the constructor, and the class itself never changes
 * it afterwards. Callers look a serialiser up by the exact type key it was registered under,
 * either through the generic SerialiserFor or the Type overload, and GetSupportedTypes exposes the
 * registered keys.
 */
namespace EvteNex.ClientInterface.CommandServices.Serialisers
{
    using System;
    using System.Collections.Generic;
    using Client.Topics.Details;
    using EvteNex.ClientInterface.CommandServices.Commands;
    using EvteNex.ClientInterface.CommandServices.Commands.Control.Authentication;
    using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
    using EvteNex.ClientInterface.CommandServices.Commands.Control.Subscription;
    using EvteNex.ClientInterface.CommandServices.Commands.Control.Topics;
    using EvteNex.ClientInterface.CommandServices.Commands.Control.TopicWills;
    using EvteNex.ClientInterface.CommandServices.Commands.Fetch;
    using EvteNex.ClientInterface.CommandServices.Commands.Security;
    using EvteNex.ClientInterface.CommandServices.Commands.Send;
    using EvteNex.ClientInterface.CommandServices.Security;
    using EvteNex.ClientInterface.CommandServices.Sources;
    using EvteNex.ClientInterface.CommandServices.Sources.Registration;
    using EvteNex.ClientInterface.CommandServices.Sources.Update;
    using EvteNex.ClientInterface.CommandServices.SessionImpl;
    using EvteNex.ClientInterface.CommandServices.Types;
    using EvteNex.ClientInterface.Content;
    using EvteNex.ClientInterface.Conversation;
    using EvteNex.ClientInterface.Conversation.Conversation;
    using EvteNex.ClientInterface.ControlCommon;
    using EvteNex.ClientInterface.ControlCommon.Registration;
    using EvteNex.ClientInterface.Services.Commands.Ping;
    using EvteNex.ClientInterface.TimeSeries;
    using EvteNex.ClientInterface.TimeSeries.Query;
    using EvteNex.ClientInterface.TimeSeries.Update;
    using EvteNex.ClientInterface.TopicDetails.Details.Info;
    using EvteNex.ClientInterface.TopicDetails.Details.Serialisers;
    using EvteNex.ClientInterface.TopicSelectors;
    using EvteNex.ClientInterface.Utils.Cache;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Common;
    using EvteNex.DiffusionCore.Client.Types;
    using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
    using EvteNex.ClientInterface.Client.Features.Control.Clients;
    using EvteNex.ClientInterface.Client.Factories;
    using EvteNex.ClientInterface.Client.Features.Control.Topics;
    using EvteNex.ClientInterface.Client.Content.Update;
    using EvteNex.ClientInterface.Client.Details;
    using EvteNex.ClientInterface.Client.Content;
    using EvteNex.ClientInterface.Client.Security.Common;
    using EvteNex.ClientInterface.Client.Features.Impl;


    /// <summary>
    /// Provides access to the supported command serialiser instances.
    /// </summary>
    internal sealed class CommandSerialisers :
        ISerialisationContext
    {
        /// <summary>
        /// Serialiser lookup table.
        /// </summary>
        private readonly Dictionary<Type, ISerialiser> theSerialisers;

        /// <summary>
        /// Delegates to the Type overload and casts the result, so an unregistered TV gives the
        /// same ArgumentException. If the entry for TV does not implement ISerialiser&lt;TV&gt;,
        /// the cast throws InvalidCastException instead. Callers must ask with the registered key
        /// type, for example SerialiserFor&lt;IContent&gt;() rather than a concrete content class.
        /// </summary>
        public ISerialiser<TV> SerialiserFor<TV>() =>
            (ISerialiser<TV>)SerialiserFor(typeof(TV));

        /// <summary>
        /// Retrieve the ISerialiser for a specific type.
        /// </summary>
        /// <param name="type">The type for which to retrieve an ISerialiser.</param>
        /// <returns>The serialiser instance</returns>
        /// <exception cref="ArgumentException">
        /// If the type is null or there is no ISerialiser for the type.
        /// </exception>
        public ISerialiser SerialiserFor(Type type)
        {
            ISerialiser serialiser;
            // Dictionary lookup matches the Type key exactly, with no walk up base classes or
            // interfaces, so a class implementing IContent or ICredentials is not found unless it
            // is itself a key. A null type makes TryGetValue throw ArgumentNullException, which is
            // a subclass of ArgumentException, before the message below is built.
            if (theSerialisers.TryGetValue(type, out serialiser))
            {
                return serialiser;
            }
            // The message uses only type.Name, so two unregistered types with the same simple name
            // in different namespaces produce the same text.
            throw new ArgumentException(
                $"Unable to retrieve serialiser for unknown type: {type.Name}");
        }

        /// <summary>
        /// Get the list of supported types with ISerialisers.
        /// </summary>
        /// <returns>supported types</returns>
        public IEnumerable<Type> GetSupportedTypes() => theSerialisers.Keys;

        /// <summary>
        /// Builds every serialiser once. The shared instances are created first so that each
        /// composite serialiser below reuses the same object that is also registered under its own
        /// key. For example, the instance stored for ConversationId is the one wrapped inside the
        /// FetchRequest and TopicEventRequest serialisers. Changing a shared instance here
        /// therefore changes every command serialiser that embeds it.
        /// </summary>
        public CommandSerialisers()
        {
            // Shared by many request, event and registration serialisers below, and also
            // registered directly under the ConversationId key.
            var conversationIdSerialiser = new ConversationIdSerialiser();
            // This selector serialiser has its own TopicSelectorParser and SimpleCache. It is
            // embedded in the FetchRequest, SubscriptionRequest, ClientFilterSubscribeRequest,
            // ClientFilterUnsubscribeRequest, MissingTopicRequest and TopicNotificationSelection
            // serialisers, but it is not itself a dictionary value.
            var topicSelectorSerialiser = new TopicSelectorSerialiser(new TopicSelectorParser(new SimpleCache<string, IInternalTopicSelector>()));
            // Registered under UpdateSourceState and also wrapped by the UpdateSourceStateRequest
            // serialiser, so both encode the state in the same way.
            var updateSourceStateSerialiser = new UpdateSourceStateSerialiser();
            // A single control group serialiser is passed to all four registration-parameter
            // serialisers built below: topic control, control, authentication control and message
            // receiver control.
            var controlGroupSerialiser = new ControlGroupSerialiser();
            // This is a second parser with a separate SimpleCache. It backs the serialiser
            // registered under IInternalTopicSelector and the RemoveTopicsRequest serialiser, so
            // selectors parsed through it do not share cache entries with the parser created for
            // topicSelectorSerialiser above. A lookup for IInternalTopicSelector therefore returns
            // a different object from the one embedded in FetchRequest.
            var topicSelectorParser = new TopicSelectorParser(new SimpleCache<string, IInternalTopicSelector>());
            // Registered under IInternalTopicDetails and reused inside the TopicDetailsInfo and
            // AddTopicRequest serialisers.
            var topicDetailsSerialiser = new TopicDetailsSerialiser();
            // Registered under IContent and embedded in the SendRequest, AddTopicRequest,
            // ClientFilterSendRequest, ClientForwardSendRequest and ClientSendRequest serialisers.
            // It is also wrapped by updateSerialiser, so content bytes are written in the same way
            // across these commands.
            var contentSerialiser = new ContentSerialiser();
            // This session id serialiser is not registered under a key of its own. It is only
            // reachable through the many client-targeted requests that wrap it, such as
            // CloseClientRequest, GetSessionDetailsRequest and SetSessionPropertiesRequest.
            var clientSessionIdSerialiser = new SessionIdSerialiser();
            // Registered only indirectly, through the TopicSpecificationInfo, TopicAddRequest and
            // TopicNotificationEvent serialisers.
            var topicSpecificationSerialiser = new TopicSpecificationSerialiser();
            // Registered under ICredentials and reused by the ChangePrincipalRequest and
            // AuthenticationRequest serialisers.
            var credentialsSerialiser = new CredentialsSerialiser();
            // Composed from summary and location serialisers that are created inline and not
            // registered themselves. The result is registered under ISessionDetails and is also
            // embedded in the AuthenticationRequest and SessionDetailsEvent serialisers.
            var sessionDetailsSerialiser = new SessionDetailsSerialiser(new ClientSummarySerialiser(), new ClientLocationSerialiser());
            // Used by the SendRequest, ClientFilterSendRequest, ClientForwardSendRequest and
            // ClientSendRequest serialisers. It is not registered under a key of its own.
            var sendOptionsSerialiser = new SendOptionsSerialiser();
            // Registered under TopicControlRegistrationParameters and also wrapped by the
            // TopicControlRegistrationRequest serialiser, so a standalone lookup and an embedded
            // one encode parameters identically.
            var topicControlRegistrationParametersSerialiser =
                new TopicControlRegistrationParametersSerialiser(controlGroupSerialiser);
            // Registered under ControlRegistrationParameters and also wrapped by the
            // ControlRegistrationRequestImpl serialiser.
            var controlRegistrationParametersSerialiser =
                new ControlRegistrationParametersSerialiser(controlGroupSerialiser);
            // Takes the DataTypes accessor from Diffusion. This instance is registered under
            // MessagingResponse and is also reused inside the FilterResponse serialiser.
            var messagingResponseSerialiser = new MessagingResponseSerialiser(Diffusion.DataTypes);
            // Not registered directly. It is embedded in the ClientFilterSubscribe,
            // ClientFilterUnsubscribe and ClientFilterSend result serialisers, and in the
            // SecurityCommandScriptResult and MessagingClientFilterSendResult serialisers.
            var errorReportSerialiser = new ErrorReportSerialiser();
            // Registered under AuthenticationControlRegistrationParameters and also wrapped by the
            // AuthenticationControlRegistrationRequest serialiser.
            var authenticationControlRegistrationParametersSerialiser =
                new AuthenticationControlRegistrationParametersSerialiser(controlGroupSerialiser);
            // Wraps the shared content serialiser and is used by both the
            // UpdateSourceUpdateRequest and UpdateTopicRequest serialisers. It has no dictionary
            // key of its own.
            var updateSerialiser = new UpdateSerialiser(contentSerialiser);
            // Registered under ISystemPrincipal and passed into the
            // SystemAuthenticationConfiguration serialiser, so principals inside a configuration
            // are encoded the same way as standalone ones.
            var systemPrincipalSerialiser = new SystemPrincipalSerialiser();
            // Registered under MessageReceiverControlRegistrationParameters and also wrapped by
            // the MessageReceiverControlRegistrationRequest serialiser.
            var messageReceiverControlRegistrationParametersSerialiser =
                new MessageReceiverControlRegistrationParametersSerialiser(controlGroupSerialiser);

            // The collection initializer calls Dictionary.Add for each entry, so listing the same
            // type twice throws ArgumentException when the constructor runs. Some entries create
            // fresh instances inline; for example, the SecurityConfiguration serialiser gets its
            // own RoleSerialiser separate from the one stored under IRole. The bool and object
            // entries at the end are exact keys like the rest: the object key is returned only
            // when typeof(object) itself is requested, not as a fallback for unregistered types.
            theSerialisers =
                new Dictionary<Type, ISerialiser>
            {
                { typeof(ConversationId), conversationIdSerialiser },
                { typeof(FetchRequest), new FetchRequestSerialiser(topicSelectorSerialiser, conversationIdSerialiser) },
                { typeof(PingRequest), new PingRequestSerialiser() },
                { typeof(PingResponse), new PingResponseSerialiser() },
                { typeof(SendRequest), new SendRequestSerialiser(contentSerialiser, sendOptionsSerialiser) },
                { typeof(IInternalTopicSelector), new TopicSelectorSerialiser(topicSelectorParser) },
                { typeof(IInternalTopicDetails), topicDetailsSerialiser },
                { typeof(TopicEventRegistrationRequest), new TopicEventRegistrationRequestSerialiser(conversationIdSerialiser) },
                { typeof(TopicEventRequest), new TopicEventRequestSerialiser(conversationIdSerialiser) },
                {
                    typeof(GetTopicDetailsRequest),
                    new GetTopicDetailsRequestSerialiser()
                },
                { typeof(SubscriptionRequest), new SubscriptionRequestSerialiser(clientSessionIdSerialiser, topicSelectorSerialiser) },
                { typeof(TopicDetailsInfo), new TopicDetailsInfoSerialiser(topicDetailsSerialiser) },
                { typeof(TopicSpecificationInfo), new TopicSpecificationInfoSerialiser(topicSpecificationSerialiser) },
                { typeof(UnsubscriptionNotification), new UnsubscriptionNotificationSerialiser() },
                {
                    typeof(SessionListenerRegistrationRequest),
                    new SessionListenerRegistrationRequestSerialiser(conversationIdSerialiser)
                },
                {
                    typeof(SessionPropertiesEvent),
                    new SessionPropertiesEventSerialiser(clientSessionIdSerialiser, conversationIdSerialiser)
                },
                {
                    typeof(SessionPropertiesEventBatch),
                    new SessionPropertiesEventBatchSerialiser(clientSessionIdSerialiser, conversationIdSerialiser)
                },
                { typeof(SessionPropertiesListenerRegistrationRequest), new SessionPropertiesListenerRegistrationRequestSerialiser(conversationIdSerialiser) },
                { typeof(ICredentials), credentialsSerialiser },
                { typeof(RemoveTopicsRequest), new RemoveTopicsRequestSerialiser(topicSelectorParser) },
                { typeof(AddTopicRequest), new AddTopicRequestSerialiser(topicDetailsSerialiser, contentSerialiser) },
                { typeof(AddTopicResponse), new AddTopicResponseSerialiser() },
                { typeof(IRole), new RoleSerialiser() },
                {
                    typeof(AuthenticationControlRegistrationParameters),
                    authenticationControlRegistrationParametersSerialiser
                },
                { typeof(AuthenticationControlRegistrationRequest), new AuthenticationControlRegistrationRequestSerialiser(authenticationControlRegistrationParametersSerialiser, conversationIdSerialiser) },
                { typeof(ChangePrincipalRequest), new ChangePrincipalRequestSerialiser(credentialsSerialiser) },
                {
                    typeof(ClientFilterSubscribeRequest),
                    new ClientFilterSubscribeRequestSerialiser(topicSelectorSerialiser)
                },
                {
                    typeof(ClientFilterSubscribeResult),
                    new ClientFilterSubscribeResultSerialiser(errorReportSerialiser)
                },
                {
                    typeof(ClientFilterUnsubscribeRequest),
                    new ClientFilterUnsubscribeRequestSerialiser(topicSelectorSerialiser)
                },
                {
                    typeof(ClientFilterUnsubscribeResult),
                    new ClientFilterUnsubscribeResultSerialiser(errorReportSerialiser)
                },
                {
                    typeof(ClientFilterSendResult),
                    new ClientFilterSendResultSerialiser(errorReportSerialiser)
                },
                {
                    typeof(ClientFilterSendRequest),
                    new ClientFilterSendRequestSerialiser(contentSerialiser, sendOptionsSerialiser)
                },
                { typeof(UpdateSourceUpdateResponse), new UpdateSourceUpdateResponseSerialiser() },
                {
                    typeof(UpdateSourceRegistrationRequest),
                    new UpdateSourceRegistrationRequestSerialiser(conversationIdSerialiser)
                },
                {
                    typeof(UpdateSourceDeregistrationRequest),
                    new UpdateSourceDeregistrationRequestSerialiser(conversationIdSerialiser)
                },
                { typeof(UpdateSourceState), updateSourceStateSerialiser },
                {
                    typeof(UpdateSourceStateRequest),
                    new UpdateSourceStateRequestSerialiser(conversationIdSerialiser, updateSourceStateSerialiser)
                },
                {
                    typeof(RoutingSubscriptionControlRequest),
                    new RoutingSubscriptionControlRequestSerialiser(conversationIdSerialiser, clientSessionIdSerialiser)
                },
                {
                    typeof(MissingTopicRequest),
                    new MissingTopicRequestSerialiser(clientSessionIdSerialiser, conversationIdSerialiser, topicSelectorSerialiser)
                },
                {
                    typeof(AuthenticationRequest),
                    new AuthenticationRequestSerialiser(credentialsSerialiser, sessionDetailsSerialiser, conversationIdSerialiser)
                },
                { typeof(AuthenticationResponse), new AuthenticationResponseSerialiser() },
                {
                    typeof(ClientForwardSendRequest),
                    new ClientForwardSendRequestSerialiser(contentSerialiser, clientSessionIdSerialiser, sendOptionsSerialiser, conversationIdSerialiser)
                },
                {
                    typeof(ClientSendRequest),
                    new ClientSendRequestSerialiser(contentSerialiser, clientSessionIdSerialiser, sendOptionsSerialiser)
                },
                { typeof(TopicControlRegistrationRequest), new TopicControlRegistrationRequestSerialiser(topicControlRegistrationParametersSerialiser, conversationIdSerialiser) },
                { typeof(IContent), contentSerialiser },
                { typeof(TopicControlRegistrationParameters), topicControlRegistrationParametersSerialiser },
                {
                    typeof(IRoutingSubscriptionResponse),
                    new RoutingSubscriptionResponseSerialiser(conversationIdSerialiser)
                },
                {
                    typeof(SessionDetailsEvent),
                    new SessionDetailsEventSerialiser(clientSessionIdSerialiser, sessionDetailsSerialiser, conversationIdSerialiser)
                },
                {
                    typeof(QueueEventRequest),
                    new QueueEventRequestSerialiser(new QueueEventSerialiser(), clientSessionIdSerialiser, new MessageQueuePolicySerialiser(), conversationIdSerialiser)
                },
                { typeof(ControlRegistrationRequestImpl), new ControlRegistrationRequestImplSerialiser(controlRegistrationParametersSerialiser, conversationIdSerialiser) },
                { typeof(CloseClientRequest), new CloseClientRequestSerialiser(clientSessionIdSerialiser) },
                { typeof(ThrottleClientQueueRequest), new ThrottleClientQueueRequestSerialiser(clientSessionIdSerialiser) },
                { typeof(SetClientQueueConflationRequest), new SetClientQueueRegistrationRequestSerialiser(clientSessionIdSerialiser) },
                { typeof(ControlRegistrationParameters), controlRegistrationParametersSerialiser },
                { typeof(GetSessionDetailsRequest), new GetSessionDetailsRequestSerialiser(clientSessionIdSerialiser) },
                { typeof(UpdateSourceUpdateRequest), new UpdateSourceUpdateRequestSerialiser(conversationIdSerialiser, updateSerialiser) },
                { typeof(UpdateTopicRequest), new UpdateTopicRequestSerialiser(updateSerialiser) },
                { typeof(UpdateTopicResponse), new UpdateTopicResponseSerialiser() },
                { typeof(ISessionDetails), sessionDetailsSerialiser },
                { typeof(TopicWillParameters), new TopicWillParametersSerlialiser() },
                { typeof(WillRegistrationResult), new WillRegistrationResultSerialiser() },
                { typeof(ISystemPrincipal), systemPrincipalSerialiser },
                {
                    typeof(ISystemAuthenticationConfiguration),
                    new SystemAuthenticationConfigurationSerialiser(systemPrincipalSerialiser)
                },
                { typeof(SecurityCommandScript), new SecurityCommandScriptSerialiser() },
                { typeof(SecurityCommandScriptResult), new SecurityCommandScriptResultSerialiser(errorReportSerialiser) },
                {
                    typeof(ISecurityConfiguration),
                    new SecurityConfigurationSerialiser(new RoleSerialiser())
                },
                {
                    typeof(MessageReceiverControlRegistrationParameters),
                    messageReceiverControlRegistrationParametersSerialiser
                },
                {
                    typeof(MessageReceiverControlRegistrationRequest),
                    new MessageReceiverControlRegistrationRequestSerialiser(messageReceiverControlRegistrationParametersSerialiser, conversationIdSerialiser)
                },
                { typeof(GetSessionPropertiesRequest), new GetSessionPropertiesRequestSerialiser(clientSessionIdSerialiser) },
                { typeof(GetSessionPropertiesResult), new GetSessionPropertiesResultSerialiser() },
                { typeof(UpdateSourceSetRequest), new UpdateSourceSetRequestSerialiser(conversationIdSerialiser) },
                {
                    typeof(UpdateSourceDeltaRequest), new UpdateSourceDeltaRequestSerialiser(conversationIdSerialiser)
                },
                { typeof(UpdateTopicDeltaRequest), new UpdateTopicDeltaRequestSerialiser() },
                { typeof(UpdateTopicSetRequest), new UpdateTopicSetRequestSerialiser() },
                { typeof(MessagingSendRequest), new MessagingSendRequestSerialiser(Diffusion.DataTypes) },
                { typeof(MessagingResponse), messagingResponseSerialiser },
                {
                    typeof(MessagingClientSendRequest),
                    new MessagingClientSendRequestSerialiser(clientSessionIdSerialiser, Diffusion.DataTypes)
                },
                { typeof(MessagingClientFilterSendRequest), new MessagingClientFilterSendRequestSerialiser(conversationIdSerialiser, Diffusion.DataTypes) },
                { typeof(MessagingClientFilterSendResult), new MessagingClientFilterSendResultSerialiser(errorReportSerialiser) },
                { typeof(FilterResponse), new FilterResponseSerialiser(conversationIdSerialiser, clientSessionIdSerialiser, messagingResponseSerialiser, new ErrorReasonSerialiser()) },
                {
                    typeof(MessagingClientForwardSendRequest),
                    new MessagingClientForwardSendRequestSerialiser(conversationIdSerialiser, clientSessionIdSerialiser, Diffusion.DataTypes)
                },
                { typeof(TimeSeriesAppendRequest), new TimeSeriesAppendRequestSerialiser(Diffusion.DataTypes) },
                { typeof(TimeSeriesEditRequest), new TimeSeriesEditRequestSerialiser(Diffusion.DataTypes) },
                { typeof(EventMetadata), new EventMetadataSerialiser() },
                { typeof(TopicAddRequest), new TopicAddRequestSerialiser(topicSpecificationSerialiser) },
                { typeof(AddTopicResult), new AddTopicResultSerialiser() },
                {
                    typeof(RangeQueryRequest),
                    new RangeQueryRequestSerialiser(new RangeQueryParametersSerialiser())
                },
                { typeof(RangeQueryResult), new RangeQueryResultSerialiser(Diffusion.DataTypes) },
                { typeof(SetSessionPropertiesFilterRequest), new SetSessionPropertiesFilterRequestSerialiser() },
                {
                    typeof(SetSessionPropertiesRequest),
                    new SetSessionPropertiesRequestSerializer(clientSessionIdSerialiser)
                },
                { typeof(SetSessionPropertiesResult), new SetSessionPropertiesResultSerializer() },
                {
                    typeof(TopicNotificationSelection),
                    new TopicNotificationSelectionSerialiser(conversationIdSerialiser, topicSelectorSerialiser)
                },
                {
                    typeof(TopicNotificationEvent),
                    new TopicNotificationEventSerialiser(conversationIdSerialiser, topicSpecificationSerialiser)
                },
                {
                    typeof(TopicDescendantEvent),
                    new TopicDescendantEventSerialiser(conversationIdSerialiser)
                },
                { typeof(bool), new BooleanSerialiser() },
                { typeof(object), new NullSerialiser() }
            };
        }
    }
}
