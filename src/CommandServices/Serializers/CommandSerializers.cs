/*
 * Builds, once per instance, a fixed table that maps each command, request, result and primitive
 * type to the serializer that reads and writes it, and answers later lookups from that table. The
 * constructor first creates the serializers that other serializers need, then passes those same
 * instances into the composite serializers and registers many of them in the table as well. A
 * nested value is therefore encoded the same way whether it is sent alone or inside a larger
 * message. After the constructor, the generic and non-generic lookups and the list of supported
 * types only read the dictionary; nothing in this class changes it. Two nested classes encode
 * strings and 32-bit integers by calling EncodedDataCodec.
 */
using System;
using System.Collections.Generic;
using System.IO;

using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Common;
using EvteNex.DiffusionCore.Serialization.Encoding;

using ConversationIdSerializer = EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerializer;
using AuthenticatorRequestSerializer = EvteNex.ClientInterface.Authentication.AuthenticatorRequestSerializer;
using AuthenticatorResponseSerializer = EvteNex.ClientInterface.Authentication.AuthenticatorResponseSerializer;
using PingRequest = EvteNex.ClientInterface.Services.Commands.Ping.PingRequest;
using PingRequestSerializer = EvteNex.ClientInterface.Services.Commands.Ping.PingRequestSerializer;
using PingResponse = EvteNex.ClientInterface.Services.Commands.Ping.PingResponse;
using PingResponseSerializer = EvteNex.ClientInterface.Services.Commands.Ping.PingResponseSerializer;
using TopicSelectorParser = EvteNex.ClientInterface.TopicSelectors.TopicSelectorParser;
using MapCache = EvteNex.ClientInterface.Utils.Cache.SimpleCache<string, EvteNex.ClientInterface.TopicSelectors.IInternalTopicSelector>;
using SessionIdSerializer = EvteNex.ClientInterface.Session.SessionIdSerializer;
using CredentialsSerializer = EvteNex.ClientInterface.CommandServices.Security.CredentialsSerializer;
using ICredentials = EvteNex.DiffusionCore.Client.Types.ICredentials;
using ControlRegistrationParameters = EvteNex.ClientInterface.ControlCommon.Registration.ControlRegistrationParameters;
using ControlRegistrationParametersSerializer = EvteNex.ClientInterface.ControlCommon.Registration.ControlRegistrationParametersSerializer;
using TopicControlRegistrationParametersSerializer = EvteNex.ClientInterface.ControlCommon.Registration.TopicControlRegistrationParametersSerializer;
using TopicControlRegistrationParameters = EvteNex.ClientInterface.ControlCommon.Registration.TopicControlRegistrationParameters;
using MessageReceiverControlRegistrationParameters = EvteNex.ClientInterface.ControlCommon.Registration.MessageReceiverControlRegistrationParameters;
using MessageReceiverControlRegistrationParametersSerializer = EvteNex.ClientInterface.ControlCommon.Registration.MessageReceiverControlRegistrationParametersSerializer;
using MessagingResponse = EvteNex.ClientInterface.CommandServices.Commands.Control.Client.MessagingResponse;
using MessagingResponseSerializer = EvteNex.ClientInterface.CommandServices.Commands.Control.Client.MessagingResponseSerializer;
using RemoteServerSerialiser = EvteNex.ClientInterface.CommandServices.Commands.Control.Client.RemoteServerSerialiser;

using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Features.Metrics;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.CommandServices.Commands;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Topics;
using EvteNex.ClientInterface.CommandServices.Commands.Send;
using EvteNex.ClientInterface.CommandServices.Security;
using EvteNex.ClientInterface.Common;
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Security;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.Session.Locks;
using EvteNex.ClientInterface.Subscription;
using EvteNex.ClientInterface.TimeSeries;
using EvteNex.ClientInterface.TimeSeries.Query;
using EvteNex.ClientInterface.TimeSeries.Update;
using EvteNex.ClientInterface.Topics;
using EvteNex.ClientInterface.Topics.Control;
using EvteNex.ClientInterface.Topics.Fetch;
using EvteNex.ClientInterface.Topics.Notifications;
using EvteNex.ClientInterface.Topics.Update;
using EvteNex.ClientInterface.Topics.Update.Streams;
using EvteNex.ClientInterface.TopicDetails.Details.Info;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.Client.Features.RemoteServers;
using EvteNex.ClientInterface.Client.Features.SessionTrees;
using EvteNex.ClientInterface.Authentication;
using CountOrParserErrors = EvteNex.ClientInterface.Common.CountOrParserErrors;
using TopicSelectionRequestSerializer = EvteNex.ClientInterface.Subscription.TopicSelectionRequestSerializer;
using SessionPropertiesEvent = EvteNex.ClientInterface.CommandServices.Commands.Control.Client.SessionPropertiesEvent;
using SessionPropertiesEventBatch = EvteNex.ClientInterface.CommandServices.Commands.Control.Client.SessionPropertiesEventBatch;

namespace EvteNex.ClientInterface.CommandServices.Serializers
{
    /// <summary>
    /// Provides access to serializer implementations and the types that are serializable by those serializers.
    /// </summary>
    internal sealed class CommandSerializers : ISerializationContext
    {
        /// <summary>
        /// A read-only mapping from type to serializer implementation.
        /// </summary>
        private readonly Dictionary<Type, ISerializer> theSerializers;

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public ISerializer<TV> SerializerFor<TV>()
        {
            // Looks up the serializer by the static type argument and casts it. The lookup matches
            // the exact Type key, so asking for a subclass, or for a concrete class whose
            // serializer is registered under its interface, fails with the ArgumentException from
            // the non-generic overload. The explicit cast throws InvalidCastException if the
            // registered serializer does not implement ISerializer<TV>.
            return (ISerializer<TV>) SerializerFor(typeof(TV));
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public ISerializer SerializerFor(Type type)
        {
            // Receives the value found by TryGetValue; it is only read when a matching key exists.
            ISerializer serializer;

            // The match is on the exact Type object, with no search of base types or interfaces.
            // For example, a class implementing IRole is found only when the caller passes
            // typeof(IRole), because that interface is the registered key. A null type makes
            // Dictionary.TryGetValue throw ArgumentNullException before this branch is reached.
            if (!theSerializers.TryGetValue(type, out serializer))
            {
                // The message includes only the simple type name, so two unregistered types with
                // the same name in different namespaces produce the same text.
                throw new ArgumentException("Unable to retrieve serializer for unknown type: " + type.Name);
            }

            // The same serializer instance is returned on every call for a given type, so callers
            // share it and should not expect a fresh object.
            return serializer;
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public IEnumerable<Type> GetSupportedTypes()
        {
            // Returns the dictionary's live key collection rather than a copy. Nothing in this
            // class modifies the dictionary after construction, so enumerating it gives the same
            // set of types each time.
            return theSerializers.Keys;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="CommandSerializers" /> class.
        /// </summary>
        /// <param name="dataTypes">Data type registry.</param>
        public CommandSerializers(IDataTypes dataTypes)
        {
            // Shared instances are built before the dictionary because its initializer refers to
            // them. This one is registered as the serializer for bool and is also injected into
            // the session event listener registration request serializer.
            var booleanSerializer = new BooleanSerializer();
            // One conversation-id serializer is shared by every request or event serializer that
            // carries a conversation id, and it is also the map entry for ConversationId, so all
            // of them write the id in one format.
            var conversationIdSerializer = new ConversationIdSerializer();
            // Each CommandSerializers instance gets its own parser backed by a new cache keyed by
            // string. Selectors parsed through this context are cached here and not shared with
            // other instances.
            var topicSelectorParser = new TopicSelectorParser(new MapCache());
            // Shared by every serializer that embeds a session id, such as subscription,
            // close-client, session-property, queue-event and session-lock serializers, so session
            // ids are encoded the same way everywhere.
            var sessionIdSerializer = new SessionIdSerializer();
            // Used inside the specification-info, topic-add, add-and-set, update-stream-add-topic
            // and topic-notification-event serializers. It has no map entry of its own.
            var topicSpecificationSerializer = new TopicSpecificationSerializer();
            // Registered under the ICredentials interface and passed to the change-principal,
            // authenticator request, remote server definition and reauthenticate serializers, so
            // credentials are encoded alike in each of those messages.
            var commandCredentialsSerializer = new CredentialsSerializer();
            // The same instance is registered for TopicControlRegistrationParameters and is also
            // nested inside the topic control registration request serializer.
            var topicControlRegistrationParametersSerializer =
                new TopicControlRegistrationParametersSerializer();
            // The same instance is registered for ControlRegistrationParameters and is also nested
            // inside the ControlRegistrationRequestImpl serializer.
            var controlRegistrationParametersSerializer = new ControlRegistrationParametersSerializer();
            // Built with the static Diffusion.DataTypes registry rather than the dataTypes
            // argument. It is registered for MessagingResponse and is also nested inside the
            // FilterResponse serializer.
            var messagingResponseSerializer = new MessagingResponseSerializer(Diffusion.DataTypes);
            // Shared by every result serializer that can carry error reports, such as filter
            // results, script results, metric results, topic view and remote server creation, and
            // the error report list. It has no map entry of its own.
            var errorReportSerializer = new ErrorReportSerializer();
            // The same instance is registered for MessageReceiverControlRegistrationParameters and
            // is also nested inside the receiver registration request serializer.
            var receiverParametersSerializer =
                new MessageReceiverControlRegistrationParametersSerializer();
            // Built with the dataTypes argument. Shared by the set-topic, add-and-set, update
            // stream creation and JSON patch serializers, so update constraints are encoded alike
            // in each request.
            var updateConstraintSerializer = new UpdateConstraintSerializer(dataTypes);
            // Registered for UpdateStreamId and also nested in the update stream request and
            // update stream response serializers, so an id written in a response matches the one
            // read back from a later request.
            var updateStreamIdSerializer = new UpdateStreamIdSerializer();
            // The same instance is registered for AuthenticatorRegistrationParameters and is also
            // nested inside the authenticator registration request serializer.
            var authenticatorParametersSerializer = new AuthenticatorRegistrationParametersSerializer();
            // Nested in the create-topic-view and list-topic-views result serializers, so both
            // encode a topic view the same way.
            var topicViewSerializer = new TopicViewSerializer();
            // Registered under the IRemoteServer interface and nested in the create, list and
            // definition serializers for remote servers.
            var remoteServerSerializer = new RemoteServerSerialiser();
            // Built with the dataTypes argument and passed only into the timestamp append request
            // serializer.
            var timeSeriesAppendSerializer = new TimeSeriesAppendRequestSerializer(dataTypes);
            // Registered for SessionMetricCollector and wrapped by the serializer for its list
            // type.
            var sessionMetricCollectorSerializer = new SessionMetricCollectorSerializer();
            // Registered for TopicMetricCollector and wrapped by the serializer for its list type.
            var topicMetricCollectorSerializer = new TopicMetricCollectorSerializer();
            // Innermost part of a three-level chain. A single sample serializer is wrapped by the
            // collection serializer, which the list serializer wraps in turn, and MetricsResult
            // uses the list serializer.
            var metricSampleSerializer = new MetricSampleSerializer();
            // All three levels of the chain are registered in the map, so a sample is encoded the
            // same way whether it is sent alone or nested inside a MetricsResult.
            var metricSampleCollectionSerializer = new MetricSampleCollectionSerializer(metricSampleSerializer);
            var metricSampleCollectionListSerializer =
                new MetricSampleCollectionListSerializer(metricSampleCollectionSerializer);
            // Registered for FetchTopicResult and nested in the FetchQueryResult serializer, so
            // each topic result inside a fetch reply uses the same format as a standalone one.
            var fetchTopicResultSerializer = new FetchTopicResultSerialiser();
            // Passed into both the single-lock and all-locks result serializers, so lock details
            // are encoded the same way in both replies.
            var sessionLockDetailsSerializer =
                new SessionLockDetailsSerializer(sessionIdSerializer);
            // A MetricAlertSerializer instance that the list-metric-alerts result serializer uses
            // for each alert it contains.
            var metricAlertListSerializer =
                new MetricAlertSerializer();
            // Used only inside the get-selectors result serializer to encode the returned
            // selections.
            var subscriptionSelectionSerializer = new StringTopicSelectionSerializer();

            // The collection initializer calls Add for each entry, so a type listed twice would
            // throw ArgumentException when this constructor runs. Each new registration therefore
            // needs a key that no other entry uses. Keys are the exact types callers pass to
            // SerializerFor, including interfaces such as ICredentials, IRole and
            // IInternalTopicSelector. The last entries cover the primitives bool, string and int.
            // The object key maps to NullSerializer, so a request for typeof(object) returns that
            // serializer.
            theSerializers = new Dictionary<Type, ISerializer>
            {
                {typeof (Conversation.ConversationId),                         conversationIdSerializer},
                {typeof (PingRequest),                                         new PingRequestSerializer()},
                {typeof (PingResponse),                                        new PingResponseSerializer()},
                {typeof (IInternalTopicSelector),                              new TopicSelectorSerializer(topicSelectorParser)},
                {typeof (SubscriptionRequest),                                 new SubscriptionRequestSerializer(sessionIdSerializer)},
                {typeof (TopicSpecificationInfo),                              new TopicSpecificationInfoSerializer(topicSpecificationSerializer)},
                {typeof (UnsubscriptionNotification),                          new UnsubscriptionNotificationSerializer()},
                {typeof (SessionPropertiesEvent),                              new SessionPropertiesEventSerializer(sessionIdSerializer, conversationIdSerializer)},
                {typeof (SessionPropertiesEventBatch),                         new SessionPropertiesEventBatchSerializer(sessionIdSerializer, conversationIdSerializer)},
                {typeof (SessionPropertiesListenerRegistrationRequest),        new SessionPropertiesListenerRegistrationRequestSerializer(conversationIdSerializer)},
                {typeof (ICredentials),                                        commandCredentialsSerializer},
                {typeof (Topics.Control.RemoveTopicsRequest),                  new RemoveTopicsRequestSerializer()},
                {typeof (ITopicRemovalResult),                                 new TopicRemovalResultSerializer()},
                {typeof (IRole),                                               new RoleSerializer()},
                {typeof (ChangePrincipalRequest),                              new ChangePrincipalRequestSerializer(commandCredentialsSerializer)},
                {typeof (ClientFilterSubscribeRequest),                        new ClientFilterSubscribeRequestSerializer()},
                {typeof (ClientFilterSubscribeResult),                         new ClientFilterSubscribeResultSerializer(errorReportSerializer)},
                {typeof (ClientFilterUnsubscribeRequest),                      new ClientFilterUnsubscribeRequestSerializer()},
                {typeof (ClientFilterUnsubscribeResult),                       new ClientFilterUnsubscribeResultSerializer(errorReportSerializer)},
                {typeof (MissingTopicRequest),                                 new MissingTopicRequestSerializer(conversationIdSerializer)},
                {typeof (TopicControlRegistrationRequest),                     new TopicControlRegistrationRequestSerializer(topicControlRegistrationParametersSerializer, conversationIdSerializer)},
                {typeof (TopicControlRegistrationParameters),                  topicControlRegistrationParametersSerializer},
                {typeof (QueueEventRequest),                                   new QueueEventRequestSerializer(
                                                                                  new QueueEventSerializer(),
                                                                                  sessionIdSerializer,
                                                                                  new MessageQueuePolicySerializer(),
                                                                                  conversationIdSerializer)},
                {typeof (ControlRegistrationRequestImpl),                      new ControlRegistrationRequestImplSerializer(controlRegistrationParametersSerializer, conversationIdSerializer)},
                {typeof (CloseClientRequest),                                  new CloseClientRequestSerializer(sessionIdSerializer)},
                {typeof (CloseClientFilterRequest),                            new CloseClientFilterRequestSerializer()},
                {typeof (CloseClientFilterResult),                             new CloseClientFilterResultSerializer(errorReportSerializer)},
                {typeof (SetClientQueueConflationRequest),                     new SetClientQueueRegistrationRequestSerializer(sessionIdSerializer)},
                {typeof (SetClientQueueConflationFilterRequest),               new SetClientQueueConflationFilterRequestSerializer()},
                {typeof (SetClientQueueConflationFilterResult),                new SetClientQueueConflationFilterResultSerializer(errorReportSerializer)},
                {typeof (ControlRegistrationParameters),                       controlRegistrationParametersSerializer},
                {typeof (ISystemAuthenticationConfiguration),                  new SystemAuthenticationConfigurationSerializer()},
                {typeof (SecurityCommandScript),                               new SecurityCommandScriptSerializer()},
                {typeof (SecurityCommandScriptResult),                         new SecurityCommandScriptResultSerializer(errorReportSerializer)},
                {typeof (ISecurityConfiguration),                              new SecurityConfigurationSerializer(new RoleSerializer())},
                {typeof (MessageReceiverControlRegistrationParameters),        receiverParametersSerializer},
                {typeof (MessageReceiverControlRegistrationRequest),           new MessageReceiverControlRegistrationRequestSerializer(receiverParametersSerializer, conversationIdSerializer)},
                {typeof (GetSessionPropertiesRequest),                         new GetSessionPropertiesRequestSerializer(sessionIdSerializer)},
                {typeof (GetSessionPropertiesResult),                          new GetSessionPropertiesResultSerializer()},
                {typeof (MessagingSendRequest),                                new MessagingSendRequestSerializer(Diffusion.DataTypes)},
                {typeof (MessagingResponse),                                   messagingResponseSerializer},
                {typeof (MessagingClientSendRequest),                          new MessagingClientSendRequestSerializer(sessionIdSerializer, Diffusion.DataTypes)},
                {typeof (MessagingClientFilterSendRequest),                    new MessagingClientFilterSendRequestSerializer(conversationIdSerializer, Diffusion.DataTypes)},
                {typeof (MessagingClientFilterSendResult),                     new MessagingClientFilterSendResultSerializer(errorReportSerializer)},
                {typeof (FilterResponse),                                      new FilterResponseSerializer(conversationIdSerializer, sessionIdSerializer, messagingResponseSerializer, new ErrorReasonSerializer())},
                {typeof (MessagingClientForwardSendRequest),                   new MessagingClientForwardSendRequestSerializer(conversationIdSerializer, sessionIdSerializer, Diffusion.DataTypes)},
                {typeof (TimeSeriesAppendRequest),                             new TimeSeriesAppendRequestSerializer(Diffusion.DataTypes)},
                {typeof (TimeSeriesTimestampAppendRequest),                    new TimeSeriesTimestampAppendRequestSerializer(Diffusion.DataTypes, timeSeriesAppendSerializer)},
                {typeof (TimeSeriesEditRequest),                               new TimeSeriesEditRequestSerializer(Diffusion.DataTypes)},
                {typeof (EventMetadata),                                       new EventMetadataSerializer()},
                {typeof (TopicAddRequest),                                     new TopicAddRequestSerializer(topicSpecificationSerializer)},
                {typeof (AddTopicResult),                                      new AddTopicResultSerializer()},
                {typeof (RangeQueryRequest),                                   new RangeQueryRequestSerializer(new RangeQueryParametersSerializer())},
                {typeof (RangeQueryResult),                                    new RangeQueryResultSerializer(Diffusion.DataTypes)},
                {typeof (SetSessionPropertiesFilterRequest),                   new SetSessionPropertiesFilterRequestSerializer()},
                {typeof (SetSessionPropertiesRequest),                         new SetSessionPropertiesRequestSerializer(sessionIdSerializer)},
                {typeof (SetSessionPropertiesResult),                          new SetSessionPropertiesResultSerializer()},
                {typeof (SetSessionPropertiesFilterResult),                    new SetSessionPropertiesFilterResultSerializer(errorReportSerializer)},
                {typeof (TopicNotificationSelection),                          new TopicNotificationSelectionSerializer(conversationIdSerializer)},
                {typeof (TopicNotificationEvent),                              new TopicNotificationEventSerializer(conversationIdSerializer, topicSpecificationSerializer)},
                {typeof (TopicDescendantEvent),                                new TopicDescendantEventSerializer(conversationIdSerializer)},
                {typeof (SessionLockRequest),                                  new SessionLockRequestSerializer()},
                {typeof (SessionLockAcquisition),                              new SessionLockAcquisitionSerializer()},
                {typeof (SessionLockRequestCancellation),                      new SessionLockRequestCancellationSerializer()},
                {typeof (FetchQuery),                                          new FetchQuerySerializer()},
                {typeof (FetchQueryResult),                                    new FetchQueryResultSerializer(fetchTopicResultSerializer)},
                {typeof (FetchTopicResult),                                    fetchTopicResultSerializer},
                {typeof (SetTopicRequest),                                     new SetTopicRequestSerializer(updateConstraintSerializer)},
                {typeof (AddAndSetTopicRequest),                               new AddAndSetTopicRequestSerializer(topicSpecificationSerializer, updateConstraintSerializer)},
                {typeof (UpdateStreamId),                                      updateStreamIdSerializer},
                {typeof (CreateUpdateStreamRequest),                           new CreateUpdateStreamRequestSerializer(updateConstraintSerializer)},
                {typeof (CreateUpdateStreamAndSetRequest),                     new CreateUpdateStreamAndSetRequestSerializer(updateConstraintSerializer)},
                {typeof (UpdateStreamAddTopicRequest),                         new UpdateStreamAddTopicRequestSerializer(topicSpecificationSerializer, updateConstraintSerializer)},
                {typeof (UpdateStreamAddTopicResponse),                        new UpdateStreamAddTopicResponseSerializer(updateStreamIdSerializer)},
                {typeof (CreateUpdateStreamResponse),                          new CreateUpdateStreamResponseSerializer(updateStreamIdSerializer)},
                {typeof (UpdateStreamRequest),                                 new UpdateStreamRequestSerializer(updateStreamIdSerializer)},
                {typeof (ApplyJSONPatchRequest),                               new ApplyJSONPatchRequestSerializer(updateConstraintSerializer)},
                {typeof (AuthenticatorRegistrationRequest),                    new AuthenticatorRegistrationRequestSerializer(authenticatorParametersSerializer, conversationIdSerializer)},
                {typeof (AuthenticatorRegistrationParameters),                 authenticatorParametersSerializer},
                {typeof (AuthenticatorRequest),                                new AuthenticatorRequestSerializer(commandCredentialsSerializer, conversationIdSerializer)},
                {typeof (AuthenticatorResponse),                               new AuthenticatorResponseSerializer()},
                {typeof (ChangeAuthorisationRolesRequest),                     new ChangeAuthorisationRolesRequestSerializer(sessionIdSerializer)},
                {typeof (ChangeAuthorisationRolesFilterRequest),               new ChangeAuthorisationRolesFilterRequestSerializer()},
                {typeof (ChangeAuthorisationRolesFilterResult),                new ChangeAuthorisationRolesFilterResultSerializer(errorReportSerializer)},
                {typeof (NamedTopicViewSpecification),                         new NamedTopicViewSpecificationSerializer()},
                {typeof (CreateTopicViewResult),                               new CreateTopicViewResultSerializer(topicViewSerializer, errorReportSerializer)},
                {typeof (ListTopicViewsResult),                                new ListTopicViewsResultSerializer(topicViewSerializer)},
                {typeof (GetTopicViewResult),                                  new GetTopicViewResultSerializer()},
                {typeof (ListGlobalPermissionsResult),                         new ListGlobalPermissionsResultSerializer()},
                {typeof (ListPathPermissionsResult),                           new ListPathPermissionsResultSerializer()},
                {typeof (IRemoteServer),                                       remoteServerSerializer},
                {typeof (CheckRemoteServerResult),                             new CheckRemoteServerResultSerializer()},
                {typeof (CreateRemoteServerResult),                            new CreateRemoteServerResultSerializer(remoteServerSerializer, errorReportSerializer)},
                {typeof (ListRemoteServersResult),                             new ListRemoteServersResultSerializer(remoteServerSerializer)},
                {typeof (RemoteServerDefinition),                              new RemoteServerDefinitionSerializer(remoteServerSerializer, commandCredentialsSerializer)},
                {typeof (BranchMappingTable),                                  new BranchMappingTableSerializer()},
                {typeof (SessionTreeBranchList),                               new SessionTreeBranchListSerializer()},
                {typeof (SessionMetricCollector),                              sessionMetricCollectorSerializer},
                {typeof (SessionMetricCollectorList),                          new SessionMetricCollectorListSerializer(sessionMetricCollectorSerializer)},
                {typeof (SessionMetricCollectorResult),                        new SessionMetricCollectorResultSerializer(errorReportSerializer)},
                {typeof (TopicMetricCollector),                                topicMetricCollectorSerializer},
                {typeof (TopicMetricCollectorList),                            new TopicMetricCollectorListSerializer(topicMetricCollectorSerializer)},
                {typeof (MetricsRequest),                                      new MetricsRequestSerializer()},
                {typeof (MetricsResult),                                       new MetricsResultSerializer(metricSampleCollectionListSerializer)},
                {typeof (MetricSample),                                        metricSampleSerializer},
                {typeof (MetricSampleCollection),                              metricSampleCollectionSerializer},
                {typeof (MetricSampleCollectionList),                          metricSampleCollectionListSerializer},
                {typeof (SessionEventListenerRegistrationRequest),             new SessionEventListenerRegistrationRequestSerializer(booleanSerializer, conversationIdSerializer)},
                {typeof (SessionEventListenerRegistrationResult),              new SessionEventListenerRegistrationResultSerializer(errorReportSerializer)},
                {typeof (ErrorReportList),                                     new ErrorReportListSerializer(errorReportSerializer)},
                {typeof (SessionLockDetails),                                  new SessionLockDetailsSerializer(sessionIdSerializer)},
                {typeof (GetSessionLockResult),                                new GetSessionLockResultSerializer(sessionLockDetailsSerializer)},
                {typeof (GetSessionLocksResult),                               new GetSessionLocksResultSerializer(sessionLockDetailsSerializer)},
                {typeof (SetMetricAlertRequest),                               new SetMetricAlertRequestSerializer()},
                {typeof (SetMetricAlertResult),                                new SetMetricAlertResultSerializer(errorReportSerializer)},
                {typeof (MetricAlert),                                         new MetricAlertSerializer()},
                {typeof (ListMetricAlertsResult),                              new ListMetricAlertsResultSerializer(metricAlertListSerializer)},
                {typeof (TopicSelectionRequest),                               new TopicSelectionRequestSerializer()},
                {typeof (UnsubscribeAllRequest),                               new UnsubscribeAllRequestSerializer()},
                {typeof (GetSelectorsRequest),                                 new GetSelectorsRequestSerializer(sessionIdSerializer)},
                {typeof (GetSelectorsResult),                                  new GetSelectorsResultSerializer(subscriptionSelectionSerializer)},
                {typeof (CountOrParserErrors),                                 new CountOrParserErrorsSerializer(errorReportSerializer)},
                {typeof (SubscriptionByFilterRequest),                         new SubscriptionByFilterRequestSerializer()},
                {typeof (UnsubscribeAllByFilterRequest),                       new UnsubscribeAllByFilterRequestSerializer()},
                {typeof (UnsubscribeAllControlRequest),                        new UnsubscribeAllControlRequestSerializer(sessionIdSerializer)},
                {typeof (RevokeAuthenticationRequest),                         new RevokeAuthenticationRequestSerializer(sessionIdSerializer)},
                {typeof (ReauthenticateRequest),                               new ReauthenticateRequestSerializer(commandCredentialsSerializer)},

                {typeof (bool),                                                booleanSerializer},
                {typeof (string),                                              new StringSerializer()},
                {typeof (int),                                                 new IntegerSerializer()},
                {typeof (object),                                              new NullSerializer()},
            };
        }

        /// <summary>
        /// Serializer class for strings, it uses an encoded data codec.
        /// </summary>
        internal sealed class StringSerializer : AbstractSerializer<string>
        {
            /// <summary>
            /// {@inheritDoc}
            /// </summary>
            public override void Write(Stream output, string value)
            {
                // All encoding is left to the codec. The bytes written here must be readable by
                // EncodedDataCodec.ReadString in ReadUnchecked below, so the two calls have to
                // stay paired.
                EncodedDataCodec.WriteString(output, value);
            }

            /// <summary>
            /// Reads from the given stream.
            /// </summary>
            /// <param name="input">The stream to read from.</param>
            /// <returns>The value read from the stream.</returns>
            protected override string ReadUnchecked(Stream input)
            {
                // Reads the string back in the same codec format, starting from the stream's
                // current position and consuming the bytes it needs.
                return EncodedDataCodec.ReadString(input);
            }
        }

        /// <summary>
        /// Serializer class for 32-bit integers, it uses an encoded data codec.
        /// </summary>
        internal sealed class IntegerSerializer : AbstractSerializer<int>
        {
            /// <summary>
            /// {@inheritDoc}
            /// </summary>
            public override void Write(Stream output, int value)
            {
                // The integer is written through the codec's Int32 encoding. ReadUnchecked must
                // use the matching ReadInt32 so that a round trip returns the same value.
                EncodedDataCodec.WriteInt32(output, value);
            }

            /// <summary>
            /// Reads from the given stream.
            /// </summary>
            /// <param name="input">The stream to read from.</param>
            /// <returns>The value of the 32-bit integer read from the stream.</returns>
            protected override int ReadUnchecked(Stream input)
            {
                // Reads a value in the format WriteInt32 produces, starting from the stream's
                // current position.
                return EncodedDataCodec.ReadInt32(input);
            }
        }
    }
}
