using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Features.Metrics;
using EvteNex.ClientInterface.Client.Features.RemoteServers;
using EvteNex.ClientInterface.Client.Features.SessionTrees;
using EvteNex.ClientInterface.Common;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.CommandServices.Commands;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Topics;
using EvteNex.ClientInterface.CommandServices.Commands.Send;
using EvteNex.ClientInterface.Authentication;
using EvteNex.ClientInterface.Security;
using EvteNex.ClientInterface.Services.Commands.Ping;
using EvteNex.ClientInterface.Session.Locks;
using EvteNex.ClientInterface.Subscription;
using EvteNex.ClientInterface.Topics;
using EvteNex.ClientInterface.Topics.Control;
using EvteNex.ClientInterface.Topics.Fetch;
using EvteNex.ClientInterface.Topics.Notifications;
using EvteNex.ClientInterface.Topics.Update;
using EvteNex.ClientInterface.Topics.Update.Streams;
using EvteNex.ClientInterface.TopicDetails.Details.Info;
using EvteNex.ClientInterface.TimeSeries;
using EvteNex.ClientInterface.TimeSeries.Query;
using EvteNex.ClientInterface.TimeSeries.Update;

namespace EvteNex.ClientInterface.Services.Definition
{
    /// <summary>
    /// Defines the standard mapping of service types to numbers used in the
    /// wire protocol.
    /// </summary>
    static internal class StandardServices
    {
        #region Standard service definitions

        /// <summary>
        /// Service for subscribing a client to a topic.
        /// </summary>
        public static readonly IServiceDefinition SUBSCRIBE = new ServiceDefinition(
            3,
            "SUBSCRIBE",
            typeof (TopicSelectionRequest),
            typeof (object));

        /// <summary>
        /// Service for unsubscribing from a topic.
        /// </summary>
        public static readonly IServiceDefinition UNSUBSCRIBE = new ServiceDefinition(
            4,
            "UNSUBSCRIBE",
            typeof (TopicSelectionRequest),
            typeof (object));

        /// <summary>
        /// Service for making a client request to the security system to switch the
        /// principal.
        /// </summary>
        public static readonly IServiceDefinition CHANGE_PRINCIPAL = new ServiceDefinition(
            5,
            "CHANGE_PRINCIPAL",
            typeof (ChangePrincipalRequest),
            typeof (bool));

        /// <summary>
        /// Service for adding a subscription handler for a client which is connected via
        /// the control server.
        /// </summary>
        public static readonly IServiceDefinition SUBSCRIBE_CONTROL = new ServiceDefinition(
            10,
            "SUBSCRIBE_CONTROL",
            typeof (SubscriptionRequest),
            typeof (object));

        /// <summary>
        /// Service for removing a subscription handler from a client which is connected
        /// via the control server.
        /// </summary>
        public static readonly IServiceDefinition UNSUBSCRIBE_CONTROL = new ServiceDefinition(
            11,
            "UNSUBSCRIBE_CONTROL",
            typeof (SubscriptionRequest),
            typeof (object));

        /// <summary>
        /// Service for adding a service handler for event notification client which is connected
        /// to a control server.
        /// </summary>
        public static readonly IServiceDefinition QUEUE_EVENT_HANDLER = new ServiceDefinition(
            13,
            "QUEUE_EVENT_HANDLER",
            typeof (QueueEventRequest),
            typeof (object));

        /// <summary>
        /// Service for closing to a client. If the client isn't connected the client
        /// will be closed if and when it does connect to the server.
        /// It can also be used to close all the clients in a specified session group.
        /// </summary>
        public static readonly IServiceDefinition CLOSE_CLIENT = new ServiceDefinition(
            14,
            "CLOSE_CLIENT",
            typeof (CloseClientRequest),
            typeof (object));

        /// <summary>
        /// Service for adjusting the queue size and conformation for a client.
        /// </summary>
        public static readonly IServiceDefinition SET_CLIENT_CONFLATION = new ServiceDefinition(
            15,
            "SET_CLIENT_CONFLATION",
            typeof (SetClientQueueConflationRequest),
            typeof (object));

        /// <summary>
        /// Service for registering a handler to which messages received for a topic
        /// should be routed.
        /// </summary>
        public static readonly IServiceDefinition SERVER_CONTROL_REGISTRATION = new ServiceDefinition(
            18,
            "SERVER_CONTROL_REGISTRATION",
            typeof (ControlRegistrationRequestImpl),
            typeof (object));

        /// <summary>
        /// Service for deregistering a handler to which messages received for a topic
        /// should be routed.
        /// </summary>
        public static readonly IServiceDefinition SERVER_CONTROL_DEREGISTRATION = new ServiceDefinition(
            19,
            "SERVER_CONTROL_DEREGISTRATION",
            typeof (ControlRegistrationParameters),
            typeof (object));

        /// <summary>
        /// Service for registering a handler used 
        /// to request subscription to a (single) topic and to receive messages published
        /// to that topic.
        /// The request for the topic specification is sent as a state update message.
        /// </summary>
        public static readonly IServiceDefinition TOPIC_CONTROL_REGISTRATION = new ServiceDefinition(
            20,
            "TOPIC_CONTROL_REGISTRATION",
            typeof (TopicControlRegistrationRequest),
            typeof (object));

        /// <summary>
        /// Deregister a topic control handler.
        /// </summary>
        public static readonly IServiceDefinition TOPIC_CONTROL_DEREGISTRATION = new ServiceDefinition(
            21,
            "TOPIC_CONTROL_DEREGISTRATION",
            typeof (TopicControlRegistrationParameters),
            typeof (object));

        /// <summary>
        /// Receives unsubscription notifications from the message queue.
        /// </summary>
        public static readonly IServiceDefinition NOTIFY_UNSUBSCRIPTION = new ServiceDefinition(
            42,
            "NOTIFY_UNSUBSCRIPTION",
            typeof (UnsubscriptionNotification),
            typeof (object));

        /// <summary>
        /// Request to create, or increment the update count of, a topic that a message specifies.
        /// </summary>
        public static readonly IServiceDefinition MISSING_TOPIC = new ServiceDefinition(
            50,
            "MISSING_TOPIC",
            typeof (MissingTopicRequest),
            typeof (bool));

        /// <summary>
        /// Service for checking the system client is still alive (from clients).
        /// This service will be closed by the server after sending the response to the ping
        /// </summary>
        public static readonly IServiceDefinition SYSTEM_PING = new ServiceDefinition(
            55,
            "SYSTEM_PING",
            typeof (PingRequest),
            typeof (PingResponse));

        /// <summary>
        /// Service for checking the standard client is still alive (from clients).
        /// This service will be closed by the server after sending the #PingResponse
        /// </summary>
        public static readonly IServiceDefinition USER_PING = new ServiceDefinition(
            56,
            "USER_PING",
            typeof (PingRequest),
            typeof (PingResponse));

        /// <summary>
        /// Service for retrieving the state of the system authentication as server-level topics.
        /// </summary>
        public static readonly IServiceDefinition GET_SYSTEM_AUTHENTICATION = new ServiceDefinition(
            57,
            "GET_SYSTEM_AUTHENTICATION",
            typeof (object),
            typeof (ISystemAuthenticationConfiguration));

        /// <summary>
        /// Service for making single update to system authentication configuration.
        /// </summary>
        public static readonly IServiceDefinition UPDATE_SYSTEM_AUTHENTICATION = new ServiceDefinition(
            58,
            "UPDATE_SYSTEM_AUTHENTICATION",
            typeof (SecurityCommandScript),
            typeof (SecurityCommandScriptResult));

        /// <summary>
        /// Service for retrieving the state of the security as server-level topics.
        /// </summary>
        public static readonly IServiceDefinition GET_SECURITY = new ServiceDefinition(
            59,
            "GET_SECURITY",
            typeof (object),
            typeof (ISecurityConfiguration));

        /// <summary>
        /// Service for making update to security configuration.
        /// </summary>
        public static readonly IServiceDefinition UPDATE_SECURITY = new ServiceDefinition(
            60,
            "UPDATE_SECURITY",
            typeof (SecurityCommandScript),
            typeof (SecurityCommandScriptResult));

        /// <summary>
        /// Service for subscribing a client connection to a subscribe filter.
        /// </summary>
        public static readonly IServiceDefinition FILTER_SUBSCRIBE = new ServiceDefinition(
            65,
            "FILTER_SUBSCRIBE",
            typeof (ClientFilterSubscribeRequest),
            typeof (ClientFilterSubscribeResult));

        /// <summary>
        /// Service for unsubscribing a client connection from a subscribe filter.
        /// </summary>
        public static readonly IServiceDefinition FILTER_UNSUBSCRIBE = new ServiceDefinition(
            66,
            "FILTER_UNSUBSCRIBE",
            typeof (ClientFilterUnsubscribeRequest),
            typeof (ClientFilterUnsubscribeResult));

        /// <summary>
        /// Service for pulling the session properties of a client.
        /// </summary>
        public static readonly IServiceDefinition GET_SESSION_PROPERTIES = new ServiceDefinition(
            67,
            "GET_SESSION_PROPERTIES",
            typeof (GetSessionPropertiesRequest),
            typeof (GetSessionPropertiesResult));

        /// <summary>
        /// Service to register a session properties handler.
        /// </summary>
        public static readonly IServiceDefinition SESSION_PROPERTIES_REGISTRATION_2 = new ServiceDefinition(
            81,
            "SESSION_PROPERTIES_REGISTRATION_2",
            typeof (SessionPropertiesListenerRegistrationRequest),
            typeof (object));

        /// <summary>
        /// Service to handle session properties registrations notifications. (new style).
        /// </summary>
        public static readonly IServiceDefinition SESSION_PROPERTIES_EVENT_2 = new ServiceDefinition(
            82,
            "SESSION_PROPERTIES_EVENT_2",
            typeof (SessionPropertiesEventBatch),
            typeof (object));

        /// <summary>
        /// Service to handle remote removal of all topics and topic types in the topic tree.
        /// </summary>
        public static readonly IServiceDefinition TOPIC_REMOVAL = new ServiceDefinition(
            83,
            "TOPIC_REMOVAL",
            typeof (RemoveTopicsRequest),
            typeof (ITopicRemovalResult));

        /// <summary>
        /// Request to trigger a range query.
        /// </summary>
        public static readonly IServiceDefinition RANGE_QUERY = new ServiceDefinition(
            84,
            "RANGE_QUERY",
            typeof (RangeQueryRequest),
            typeof (RangeQueryResult));

        /// <summary>
        /// Request to send a message to a specific session.
        /// </summary>
        public static readonly IServiceDefinition MESSAGING_SEND = new ServiceDefinition(
            85,
            "MESSAGING_SEND",
            typeof (MessagingSendRequest),
            typeof (MessagingResponse));

        /// <summary>
        /// Service used by the servers to receive forwarded messaging send requests from peers.
        /// </summary>
        public static readonly IServiceDefinition MESSAGING_RECEIVER_SERVER = new ServiceDefinition(
            86,
            "MESSAGING_RECEIVER_SERVER",
            typeof (MessagingClientSendRequest),
            typeof (MessagingResponse));

        /// <summary>
        /// Service used to notify subscription to a topic.
        /// </summary>
        public static readonly IServiceDefinition NOTIFY_SUBSCRIPTION = new ServiceDefinition(
            87,
            "NOTIFY_SUBSCRIPTION",
            typeof (TopicSpecificationInfo),
            typeof (object));

        /// <summary>
        /// Service used by clients to receive forwarded messaging send requests.
        /// </summary>
        public static readonly IServiceDefinition MESSAGING_RECEIVER_CLIENT = new ServiceDefinition(
            88,
            "MESSAGING_RECEIVER_CLIENT",
            typeof (MessagingClientForwardSendRequest),
            typeof (MessagingResponse));

        /// <summary>
        /// Stop notifying about subtree and descendant events.
        /// </summary>
        public static readonly IServiceDefinition TOPIC_NOTIFICATION_DEREGISTRATION = new ServiceDefinition(
            91,
            "TOPIC_NOTIFICATION_DEREGISTRATION",
            typeof (ConversationId),
            typeof (object));

        /// <summary>
        /// Handle notification events.
        /// </summary>
        public static readonly IServiceDefinition TOPIC_NOTIFICATION_EVENTS = new ServiceDefinition(
            92,
            "TOPIC_NOTIFICATION_EVENTS",
            typeof (TopicNotificationEvent),
            typeof (object));

        /// <summary>
        /// Handle descendant events.
        /// </summary>
        public static readonly IServiceDefinition TOPIC_DESCENDANT_EVENTS = new ServiceDefinition(
            93,
            "TOPIC_DESCENDANT_EVENTS",
            typeof (TopicDescendantEvent),
            typeof (object));

        /// <summary>
        /// A notification of the selection of notification arising from a selector.
        /// </summary>
        public static readonly IServiceDefinition TOPIC_NOTIFICATION_SELECTION = new ServiceDefinition(
            94,
            "TOPIC_NOTIFICATION_SELECTION",
            typeof(TopicNotificationSelection),
            typeof(object));

        /// <summary>
        /// A notification of the deselection of notification arising from a selector.
        /// </summary>
        public static readonly IServiceDefinition TOPIC_NOTIFICATION_DESELECTION = new ServiceDefinition(
            95,
            "TOPIC_NOTIFICATION_DESELECTION",
            typeof(TopicNotificationSelection),
            typeof(object));
        /// <summary>
        /// Service used to register a handler to which application messages may be sent.
        /// </summary>
        public static readonly IServiceDefinition MESSAGING_RECEIVER_CONTROL_REGISTRATION =
            new ServiceDefinition(
                97,
                "MESSAGING_RECEIVER_CONTROL_REGISTRATION",
                typeof (MessageReceiverControlRegistrationRequest),
                typeof (object));

        /// <summary>
        /// Service used to deregister a handler to which application messages may be sent.
        /// </summary>
        public static readonly IServiceDefinition MESSAGING_RECEIVER_CONTROL_DEREGISTRATION =
            new ServiceDefinition(
                98,
                "MESSAGING_RECEIVER_CONTROL_DEREGISTRATION",
                typeof (MessageReceiverControlRegistrationParameters),
                typeof (object));

        /// <summary>
        /// Service for appending a new value to a Time Series topic.
        /// </summary>
        public static readonly IServiceDefinition TIME_SERIES_APPEND = new ServiceDefinition(
            99,
            "TIME_SERIES_APPEND",
            typeof (TimeSeriesAppendRequest),
            typeof (EventMetadata));

        /// <summary>
        /// Service for editing an existing value in a Time Series topic.
        /// </summary>
        public static readonly IServiceDefinition TIME_SERIES_EDIT = new ServiceDefinition(
            100,
            "TIME_SERIES_EDIT",
            typeof (TimeSeriesEditRequest),
            typeof (EventMetadata));

        /// <summary>
        /// Service to handle servers requesting the filtering of clients for message sending operations.
        /// </summary>
        public static readonly IServiceDefinition MESSAGING_FILTER_SENDER =
            new ServiceDefinition(
                102,
                "MESSAGING_FILTER_SENDER",
                typeof (MessagingClientFilterSendRequest),
                typeof (MessagingClientFilterSendResult));

        /// <summary>
        /// Service used to notify the control client of the results of a filter request posted to a service queue.
        /// </summary>
        public static readonly IServiceDefinition FILTER_RESPONSE = new ServiceDefinition(
            103,
            "FILTER_RESPONSE",
            typeof (FilterResponse),
            typeof (object));

        /// <summary>
        /// Service for pushing session properties to a client.
        /// </summary>
        public static readonly IServiceDefinition SET_SESSION_PROPERTIES = new ServiceDefinition(
            105,
            "SET_SESSION_PROPERTIES",
            typeof (SetSessionPropertiesRequest),
            typeof (SetSessionPropertiesResult));

        /// <summary>
        /// Service for pushing session properties to the clients matching a filter.
        /// </summary>
        public static readonly IServiceDefinition SET_SESSION_PROPERTIES_FILTER = new ServiceDefinition(
            106,
            "SET_SESSION_PROPERTIES_FILTER",
            typeof (SetSessionPropertiesFilterRequest),
            typeof (SetSessionPropertiesFilterResult));

        /// <summary>
        /// Service for adding a topic. Topic type selection based on topic name.
        /// </summary>
        public static readonly IServiceDefinition TOPIC_ADD = new ServiceDefinition(
            112,
            "TOPIC_ADD",
            typeof (TopicAddRequest),
            typeof (AddTopicResult));

        /// <summary>
        /// Service for acquiring session locks.
        /// </summary>
        public static readonly IServiceDefinition ACQUIRE_SESSION_LOCK = new ServiceDefinition(
            114,
            "ACQUIRE_SESSION_LOCK",
            typeof(SessionLockRequest),
            typeof(SessionLockAcquisition));

        /// <summary>
        /// Service for cancelling the acquisition of session locks.
        /// </summary>
        public static readonly IServiceDefinition CANCEL_ACQUIRE_SESSION_LOCK = new ServiceDefinition(
            115,
            "CANCEL_ACQUIRE_SESSION_LOCK",
            typeof(SessionLockRequestCancellation),
            typeof(object));

        /// <summary>
        /// Service for releasing session locks.
        /// </summary>
        public static readonly IServiceDefinition RELEASE_SESSION_LOCK = new ServiceDefinition(
            116,
            "RELEASE_SESSION_LOCK",
            typeof(SessionLockAcquisition),
            typeof(bool));

        /// <summary>
        /// Service for fetch queries.
        /// </summary>
        public static readonly IServiceDefinition FETCH_QUERY = new ServiceDefinition(
            117,
            "FETCH_QUERY",
            typeof(FetchQuery),
            typeof(FetchQueryResult));

        /// <summary>
        /// Service for performing topic updates from a client.
        /// </summary>
        public static readonly IServiceDefinition SET_TOPIC = new ServiceDefinition(
            118,
            "SET_TOPIC",
            typeof(SetTopicRequest),
            typeof(object));

        /// <summary>
        /// Service for registering a client-side authenticator.
        /// </summary>
        public static readonly IServiceDefinition AUTHENTICATOR_REGISTRATION = new ServiceDefinition(
            119,
            "AUTHENTICATOR_REGISTRATION",
            typeof(AuthenticatorRegistrationRequest),
            typeof(object));

        /// <summary>
        /// Service for an authenticator call from the server.
        /// </summary>
        public static readonly IServiceDefinition AUTHENTICATOR = new ServiceDefinition(
            120,
            "AUTHENTICATOR",
            typeof(AuthenticatorRequest),
            typeof(AuthenticatorResponse));

        /// <summary>
        /// Service for deregistering a client-side authenticator.
        /// </summary>
        public static readonly IServiceDefinition AUTHENTICATOR_DEREGISTRATION = new ServiceDefinition(
            121,
            "AUTHENTICATOR_DEREGISTRATION",
            typeof(AuthenticatorRegistrationParameters),
            typeof(object));

        /// <summary>
        /// Service for adding and setting a topic with topic type selection based on topic name.
        /// </summary>
        public static readonly IServiceDefinition ADD_AND_SET_TOPIC = new ServiceDefinition(
            122,
            "ADD_AND_SET_TOPIC",
            typeof(AddAndSetTopicRequest),
            typeof(AddTopicResult));

        /// <summary>
        /// Service to change a clients authorisation roles.
        /// </summary>
        public static readonly IServiceDefinition CHANGE_AUTHORISATION_ROLES = new ServiceDefinition(
            123,
            "CHANGE_AUTHORISATION_ROLES",
            typeof (ChangeAuthorisationRolesRequest),
            typeof (object));

        /// <summary>
        /// Service to change the authorisation roles of the clients matching a filter.
        /// </summary>
        public static readonly IServiceDefinition CHANGE_AUTHORISATION_ROLES_FILTER = new ServiceDefinition(
            124,
            "CHANGE_AUTHORISATION_ROLES_FILTER",
            typeof(ChangeAuthorisationRolesFilterRequest),
            typeof(ChangeAuthorisationRolesFilterResult));

        /// <summary>
        /// Service for creating an update stream.
        /// </summary>
        public static readonly IServiceDefinition CREATE_UPDATE_STREAM = new ServiceDefinition(
            125,
            "CREATE_UPDATE_STREAM",
            typeof(CreateUpdateStreamRequest),
            typeof(CreateUpdateStreamResponse));

        /// <summary>
        /// Service for creating an update stream and making the first update.
        /// </summary>
        public static readonly IServiceDefinition CREATE_UPDATE_STREAM_AND_SET = new ServiceDefinition(
            126,
            "CREATE_UPDATE_STREAM_AND_SET",
            typeof(CreateUpdateStreamAndSetRequest),
            typeof(CreateUpdateStreamResponse));

        /// <summary>
        /// Service to make a secondary request to verify a publisher is still alive.
        /// </summary>
        public static readonly IServiceDefinition CHECK_UPDATE_STREAM = new ServiceDefinition(
            127,
            "CHECK_UPDATE_STREAM",
            typeof(UpdateStreamId),
            typeof(object));

        /// <summary>
        /// Service for performing streamed topic updates.
        /// </summary>
        public static readonly IServiceDefinition STREAM_SET_TOPIC = new ServiceDefinition(
            128,
            "STREAM_SET_TOPIC",
            typeof(UpdateStreamRequest),
            typeof(object));

        /// <summary>
        /// Service for performing streamed topic delta updates.
        /// </summary>
        public static readonly IServiceDefinition STREAM_APPLY_DELTA = new ServiceDefinition(
            129,
            "STREAM_APPLY_DELTA",
            typeof(UpdateStreamRequest),
            typeof(object));

        /// <summary>
        /// Service for performing a streamed topic add operation.
        /// </summary>
        public static readonly IServiceDefinition STREAM_ADD_TOPIC = new ServiceDefinition(
            130,
            "STREAM_ADD_TOPIC",
            typeof(UpdateStreamAddTopicRequest),
            typeof(UpdateStreamAddTopicResponse));

        /// <summary>
        /// Service for performing a streamed topic add and set operation.
        /// </summary>
        public static readonly IServiceDefinition STREAM_ADD_AND_SET_TOPIC = new ServiceDefinition(
            131,
            "STREAM_ADD_AND_SET_TOPIC",
            typeof(AddAndSetTopicRequest),
            typeof(UpdateStreamAddTopicResponse));

        /// <summary>
        /// Service for putting a new or an updated session metric collector.
        /// </summary>
        public static readonly IServiceDefinition PUT_SESSION_METRIC_COLLECTOR = new ServiceDefinition(
            135,
            "PUT_SESSION_METRIC_COLLECTOR",
            typeof(SessionMetricCollector),
            typeof(SessionMetricCollectorResult));

        /// <summary>
        /// Service for removing a session metric collector.
        /// </summary>
        public static readonly IServiceDefinition REMOVE_SESSION_METRIC_COLLECTOR = new ServiceDefinition(
            136,
            "REMOVE_SESSION_METRIC_COLLECTOR",
            typeof(string),
            typeof(object));

        /// <summary>
        /// Service for listing session metric collectors.
        /// </summary>
        public static readonly IServiceDefinition LIST_SESSION_METRIC_COLLECTORS = new ServiceDefinition(
            137,
            "LIST_SESSION_METRIC_COLLECTORS",
            typeof(object),
            typeof(SessionMetricCollectorList));

        /// <summary>
        /// Service for creating a topic view.
        /// </summary>
        public static readonly IServiceDefinition CREATE_TOPIC_VIEW = new ServiceDefinition(
            138,
            "CREATE_TOPIC_VIEW",
            typeof(NamedTopicViewSpecification),
            typeof(CreateTopicViewResult));

        /// <summary>
        /// Service for removing a topic view.
        /// </summary>
        public static readonly IServiceDefinition REMOVE_TOPIC_VIEW = new ServiceDefinition(
            139,
            "REMOVE_TOPIC_VIEW",
            typeof(string),
            typeof(object));

        /// <summary>
        /// Service for listing topic views.
        /// </summary>
        public static readonly IServiceDefinition LIST_TOPIC_VIEWS = new ServiceDefinition(
            141,
            "LIST_TOPIC_VIEWS",
            typeof(object),
            typeof(ListTopicViewsResult));

        /// <summary>
        /// Service for listing permissions granted by global roles.
        /// </summary>
        public static readonly IServiceDefinition LIST_GLOBAL_PERMISSIONS = new ServiceDefinition(
            143,
            "LIST_GLOBAL_PERMISSIONS",
            typeof(object),
            typeof(ListGlobalPermissionsResult));

        /// <summary>
        /// Service for listing permissions granted for the given path.
        /// </summary>
        public static readonly IServiceDefinition LIST_PATH_PERMISSIONS = new ServiceDefinition(
            144,
            "LIST_PATH_PERMISSIONS",
            typeof(string),
            typeof(ListPathPermissionsResult));

        /// <summary>
        /// Service for putting or updating a topic metric collector.
        /// </summary>
        public static readonly IServiceDefinition PUT_TOPIC_METRIC_COLLECTOR = new ServiceDefinition(
            146,
            "PUT_TOPIC_METRIC_COLLECTOR",
            typeof(TopicMetricCollector),
            typeof(object));

        /// <summary>
        /// Service for remove a topic metric collector.
        /// </summary>
        public static readonly IServiceDefinition REMOVE_TOPIC_METRIC_COLLECTOR = new ServiceDefinition(
            147,
            "REMOVE_TOPIC_METRIC_COLLECTOR",
            typeof(string),
            typeof(object));

        /// <summary>
        /// Service for listing topic metric collectors.
        /// </summary>
        public static readonly IServiceDefinition LIST_TOPIC_METRIC_COLLECTORS = new ServiceDefinition(
            148,
            "LIST_TOPIC_METRIC_COLLECTORS",
            typeof(object),
            typeof(TopicMetricCollectorList));

        /// <summary>
        /// Service for changing a topic using a JSON patch.
        /// </summary>
        public static readonly IServiceDefinition APPLY_JSON_PATCH = new ServiceDefinition(
            151,
            "APPLY_JSON_PATCH",
            typeof(ApplyJSONPatchRequest),
            typeof(int));

        /// <summary>
        /// Service for creating a remote server.
        /// </summary>
        public static readonly IServiceDefinition CREATE_REMOTE_SERVER = new ServiceDefinition(
            157,
            "CREATE_REMOTE_SERVER",
            typeof(RemoteServerDefinition),
            typeof(CreateRemoteServerResult));

        /// <summary>
        /// Service for removing a remote server.
        /// </summary>
        public static readonly IServiceDefinition REMOVE_REMOTE_SERVER = new ServiceDefinition(
            158,
            "REMOVE_REMOTE_SERVER",
            typeof(string),
            typeof(object));

        /// <summary>
        /// Service for closing clients matching a filter.
        /// </summary>
        public static readonly IServiceDefinition CLOSE_CLIENT_FILTER = new ServiceDefinition(
            162,
            "CLOSE_CLIENT_FILTER",
            typeof(CloseClientFilterRequest),
            typeof(CloseClientFilterResult));

        /// <summary>
        /// Service for setting client queue conflation for clients matching a filter.
        /// </summary>
        public static readonly IServiceDefinition SET_CLIENT_CONFLATION_FILTER = new ServiceDefinition(
            163,
            "SET_CLIENT_CONFLATION_FILTER",
            typeof(SetClientQueueConflationFilterRequest),
            typeof(SetClientQueueConflationFilterResult));

        /// <summary>
        /// Service for listing remote servers.
        /// </summary>
        public static readonly IServiceDefinition LIST_REMOTE_SERVERS = new ServiceDefinition(
            164,
            "LIST_REMOTE_SERVERS",
            typeof(object),
            typeof(ListRemoteServersResult));

        /// <summary>
        /// Service for requesting that a remote server be checked.
        /// </summary>
        public static readonly IServiceDefinition CHECK_REMOTE_SERVER = new ServiceDefinition(
            165,
            "CHECK_REMOTE_SERVER",
            typeof(string),
            typeof(CheckRemoteServerResult));

        /// <summary>
        /// Service for appending a new value with specified timestamp to a Time Series topic.
        /// </summary>
        public static readonly IServiceDefinition TIME_SERIES_TIMESTAMP_APPEND = new ServiceDefinition(
            166,
            "TIME_SERIES_TIMESTAMP_APPEND",
            typeof(TimeSeriesTimestampAppendRequest),
            typeof(EventMetadata));

        /// <summary>
        /// Service for creating or editing a mapping from one topic path to another.
        /// </summary>
        public static readonly IServiceDefinition PUT_BRANCH_MAPPING_TABLE = new ServiceDefinition(
            176,
            "PUT_BRANCH_MAPPING_TABLE",
            typeof(BranchMappingTable),
            typeof(object));

        /// <summary>
        /// Service for fetching session tree branches and mappings.
        /// </summary>
        public static readonly IServiceDefinition GET_SESSION_TREE_BRANCHES_WITH_MAPPINGS =
            new ServiceDefinition(
                177,
                "GET_SESSION_TREE_BRANCHES_WITH_MAPPINGS",
                typeof(object),
                typeof(SessionTreeBranchList));

        /// <summary>
        /// Service for fetching a mapping table.
        /// </summary>
        public static readonly IServiceDefinition GET_BRANCH_MAPPING_TABLE = new ServiceDefinition(
            178,
            "GET_BRANCH_MAPPING_TABLE",
            typeof(string),
            typeof(BranchMappingTable));

        /// <summary>
        /// Service for retrieving a named topic view.
        /// </summary>
        public static readonly IServiceDefinition GET_TOPIC_VIEW = new ServiceDefinition(
            182,
            "GET_TOPIC_VIEW",
            typeof(string),
            typeof(GetTopicViewResult));

        /// <summary>
        /// Service for retrieving metrics.
        /// </summary>
        public static readonly IServiceDefinition GET_METRICS = new ServiceDefinition(
            186,
            "GET_METRICS",
            typeof(MetricsRequest),
            typeof(MetricsResult));

        /// <summary>
        /// Service for setting a metric alert.
        /// </summary>
        public static readonly IServiceDefinition SET_METRIC_ALERT = new ServiceDefinition(
            187,
            "SET_METRIC_ALERT",
            typeof(SetMetricAlertRequest),
            typeof(SetMetricAlertResult));

        /// <summary>
        /// Service for listing metric alerts.
        /// </summary>
        public static readonly IServiceDefinition LIST_METRIC_ALERTS = new ServiceDefinition(
            188,
            "LIST_METRIC_ALERTS",
            typeof(object),
            typeof(ListMetricAlertsResult));

        /// <summary>
        /// Service for session event listener registration.
        /// </summary>
        public static readonly IServiceDefinition SESSION_EVENT_REGISTRATION = new ServiceDefinition(
            189,
            "SESSION_EVENT_REGISTRATION",
            typeof(SessionEventListenerRegistrationRequest),
            typeof(SessionEventListenerRegistrationResult));

        /// <summary>
        /// Service for deregistering a session event listener.
        /// </summary>
        public static readonly IServiceDefinition SESSION_EVENT_DEREGISTRATION = new ServiceDefinition(
            190,
            "SESSION_EVENT_DEREGISTRATION",
            typeof(ConversationId),
            typeof(object));

        /// <summary>
        /// Service for removing a metric alert.
        /// </summary>
        public static readonly IServiceDefinition REMOVE_METRIC_ALERT = new ServiceDefinition(
            191,
            "REMOVE_METRIC_ALERT",
            typeof(string),
            typeof(object));

        /// <summary>
        /// Service for fetching a single session lock.
        /// </summary>
        public static readonly IServiceDefinition GET_SESSION_LOCK = new ServiceDefinition(
            196,
            "GET_SESSION_LOCK",
            typeof(string),
            typeof(GetSessionLockResult));

        /// <summary>
        /// Service for fetching all session locks.
        /// </summary>
        public static readonly IServiceDefinition GET_SESSION_LOCKS = new ServiceDefinition(
            197,
            "GET_SESSION_LOCKS",
            typeof(object),
            typeof(GetSessionLocksResult));

        /// <summary>
        /// Service for fetching selectors.
        /// </summary>
        public static readonly IServiceDefinition GET_SELECTORS = new ServiceDefinition(
            198,
            "GET_SELECTORS",
            typeof(GetSelectorsRequest),
            typeof(GetSelectorsResult));

        /// <summary>
        /// Service for unsubscribing all subscriptions.
        /// </summary>
        public static readonly IServiceDefinition UNSUBSCRIBE_ALL = new ServiceDefinition(
            199,
            "UNSUBSCRIBE_ALL",
            typeof(UnsubscribeAllRequest),
            typeof(object));

        /// <summary>
        /// Service for unsubscribing all subscriptions matching a filter.
        /// </summary>
        public static readonly IServiceDefinition UNSUBSCRIBE_ALL_BY_FILTER = new ServiceDefinition(
            200,
            "UNSUBSCRIBE_ALL_BY_FILTER",
            typeof(UnsubscribeAllByFilterRequest),
            typeof(CountOrParserErrors));

        /// <summary>
        /// Service for registering a control handler for unsubscribe all requests.
        /// </summary>
        public static readonly IServiceDefinition UNSUBSCRIBE_ALL_CONTROL = new ServiceDefinition(
            201,
            "UNSUBSCRIBE_ALL_CONTROL",
            typeof(UnsubscribeAllControlRequest),
            typeof(object));

        /// <summary>
        /// Service for pulling the session properties of the request session.
        /// </summary>
        public static readonly IServiceDefinition GET_OWN_SESSION_PROPERTIES = new ServiceDefinition(
            202,
            "GET_OWN_SESSION_PROPERTIES",
            typeof(object),
            typeof(GetSessionPropertiesResult));

        /// <summary>
        /// Service used to re-authenticate a session association.
        /// </summary>
        public static readonly IServiceDefinition RE_AUTHENTICATE = new ServiceDefinition(
            203,
            "RE_AUTHENTICATE",
            typeof(ReauthenticateRequest),
            typeof(bool));

        /// <summary>
        /// Revoke the authentication for the specified session. This will immediately
        /// close the session.
        /// </summary>
        public static readonly IServiceDefinition REVOKE_AUTHENTICATION = new ServiceDefinition(
            204,
            "REVOKE_AUTHENTICATION",
            typeof(RevokeAuthenticationRequest),
            typeof(object));
        #endregion

        #region Private class members

        /// <summary>
        /// A map of the service ids to service definitions.
        /// Initialised from all static IServiceDefinition references.
        /// </summary>
        private static readonly Dictionary<int, IServiceDefinition> SERVICE_DEFINITIONS =
            new Dictionary<int, IServiceDefinition>();

        #endregion

        #region Static constructor

        /// <summary>
        /// Build the services definitions map. Add all the services
        /// which are defined as static public members of this class.
        /// </summary>
        static StandardServices()
        {
            // The runtime runs every static field initializer, in textual order, before this
            // constructor body. All the definition fields and the empty SERVICE_DEFINITIONS
            // dictionary therefore exist by the time this loop reads them. Only public static
            // fields are returned, so the private dictionary field itself is never visited. Any
            // public static field that holds an IServiceDefinition is registered automatically. A
            // new service needs only a new public static readonly field here. A definition held in
            // a non-public field, or exposed only through a property, is never registered and
            // GetService will not find it. The order of the fields returned by GetFields is not
            // guaranteed, but that does not matter because each entry is keyed by its id.
            foreach (var field in typeof(StandardServices).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // The field is static, so GetValue takes null as the target instance. The "as"
                // cast yields null for any public static field whose value is not an
                // IServiceDefinition. It also yields null for a field whose value is null. The
                // declared type of the field is not what decides this; the runtime value is. A
                // field declared as object that holds a ServiceDefinition would still be
                // registered.
                var service = field?.GetValue(null) as IServiceDefinition;
                // Skipping nulls means that public static fields of other kinds can live in this
                // class without affecting the map.
                if (service != null)
                {
                    // Dictionary.Add throws ArgumentException when an id is already present, so
                    // every definition must use a distinct number. For example, a second
                    // definition with id 55 would clash with SYSTEM_PING. Because the exception is
                    // thrown inside the static constructor, the runtime wraps it in a
                    // TypeInitializationException. Every later use of StandardServices, including
                    // any definition field, GetService and All, then fails for the life of the
                    // process. Names and request or response types may repeat without any problem.
                    // SYSTEM_PING and USER_PING share PingRequest and PingResponse but differ by
                    // id, 55 and 56. Gaps in the numbering, such as nothing at 1, 2 or 6 to 9, are
                    // allowed. This is the only write to the dictionary. After type initialization
                    // completes, the map is only ever read.
                    SERVICE_DEFINITIONS.Add(service.Id, service);
                }
            }
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Lookup the service corresponding to the supplied service integer id,
        /// and return the service specification entry if one is defined.
        /// If no standard service is defined for the supplied id the method
        /// returns null.
        /// </summary>
        /// <param name="id">Integer id of service definition to retrieve.</param>
        /// <returns>Standard service specification or null.</returns>
        public static IServiceDefinition GetService(int id)
        {
            // TryGetValue avoids the KeyNotFoundException that the indexer would throw for an id
            // with no definition.
            IServiceDefinition service;
            // An id with no definition returns null rather than throwing, so callers must check
            // the result. For example, GetService(55) returns SYSTEM_PING, while GetService(1),
            // GetService(0) and any negative id return null because no definition uses them. The
            // same instance that is stored in the public field is returned, so reference
            // comparison with a field such as StandardServices.SUBSCRIBE holds.
            return !SERVICE_DEFINITIONS.TryGetValue(id, out service) ? null : service;
        }

        #endregion

        #region Public class properties

        /// <summary>
        /// Enumerate the standard service definitions.
        /// </summary>
        public static IEnumerable<IServiceDefinition> All => SERVICE_DEFINITIONS.Values;

        #endregion
    }
}
