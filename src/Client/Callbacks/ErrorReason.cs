using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Callbacks {

    /// <summary>
    /// Represents a reason for an error callback being invoked.
    /// </summary>
    /// <seealso cref="ICallback" />
    /// <seealso cref="IContextCallback{TContext}" />
    /// <preliminary />
    public sealed class ErrorReason {

        /// <summary>
        /// A Communication failure occurred while attempting an operation, for example a request
        /// failing to find its service.
        /// </summary>
        public static readonly ErrorReason COMMUNICATION_FAILURE = new ErrorReason(100, "Communication with server failed");

        /// <summary>
        /// The operation could not be completed because the session is closed.
        /// </summary>
        public static readonly ErrorReason SESSION_CLOSED = new ErrorReason(101, "Session is closed");

        /// <summary>
        /// A Request of some kind or expectation was not seen in the allotted time.
        /// </summary>
        public static readonly ErrorReason REQUEST_TIME_OUT = new ErrorReason(102, "Request time out");

        /// <summary>
        /// The operation could not be completed due to security restrictions.
        /// </summary>
        public static readonly ErrorReason ACCESS_DENIED = new ErrorReason(103, "Access denied");

        /// <summary>
        /// A request to invoke a service failed because the server does not support the service.
        /// </summary>
        public static readonly ErrorReason UNSUPPORTED = new ErrorReason(104, "Unsupported service");

        /// <summary>
        /// This reason is specified if a callback throws an exception.
        /// </summary>
        public static readonly ErrorReason CALLBACK_EXCEPTION = new ErrorReason(105, "An application callback threw an exception. Check logs for more information");

        /// <summary>
        /// Invalid data.
        /// </summary>
        public static readonly ErrorReason INVALID_DATA = new ErrorReason(106, "Invalid data.");

        /// <summary>
        /// No session was found.
        /// </summary>
        public static readonly ErrorReason NO_SUCH_SESSION = new ErrorReason(107, "No session was found");

        /// <summary>
        /// Datatype is incompatible
        /// </summary>
        public static readonly ErrorReason INCOMPATIBLE_DATATYPE = new ErrorReason(108, "DataType is incompatible");

        /// <summary>
        /// A message was not handled because the appropriate service is not supported on this client.
        /// </summary>
        public static readonly ErrorReason UNHANDLED_MESSAGE = new ErrorReason(109, "A message was not handled");

        /// <summary>
        /// A Request failed because the cluster was repartitioning.
        /// </summary>
        public static readonly ErrorReason CLUSTER_REPARTITION = new ErrorReason(110, "The cluster was repartitioning and the request could not be routed.");

        /// <summary>
        /// A topic update failed because the target topic is managed outside diffusion.
        /// </summary>
        public static readonly ErrorReason INCOMPATIBLE_STATE = new ErrorReason(111, "Topic operation not performed because it is managed by a component that prohibits external updates.");

        /// <summary>
        /// A cluster request failed because a session could not be found for the destination session id.
        /// </summary>
        public static readonly ErrorReason CLUSTER_ROUTING = new ErrorReason(112, "The cluster operation could not be routed.");

        /// <summary>
        /// TopicTree registration conflict.
        /// </summary>
        public static readonly ErrorReason TOPIC_TREE_REGISTRATION_CONFLICT = new ErrorReason(200, "A conflicting, pre-existing registration exists on the same branch of the topic tree");

        /// <summary>
        /// TopicTree handler conflict.
        /// </summary>
        public static readonly ErrorReason HANDLER_CONFLICT = new ErrorReason(201, "Conflict with existing handler");

        /// <summary>
        /// The supplied topic path is invalid.
        /// </summary>
        public static readonly ErrorReason INVALID_PATH = new ErrorReason(202, "Invalid path");


        //------------------------
        // Topic update failures
        //------------------------


        /// <summary>
        /// The type of update being attempted is not compatible with the topic to which it is
        /// being applied.
        /// </summary>
        public static readonly ErrorReason INCOMPATIBLE_UPDATE = new ErrorReason(500, "Update type is incompatible with topic type");

        /// <summary>
        /// The update could not be completed. Possible reasons are that the server was unable to
        /// apply the update to the current content of the topic, perhaps because the content was
        /// not compatible, or the update contained content for which an updater was not
        /// registered.
        /// </summary>
        public static readonly ErrorReason UPDATE_FAILED = new ErrorReason(501, "Update failed - possible content incompatibility");

        /// <summary>
        /// The current updater is invalid for use when updating.
        /// </summary>
        public static readonly ErrorReason INVALID_UPDATER = new ErrorReason(502, "Updater is invalid for updating");

        /// <summary>
        /// The update failed because the topic being updated does not exist.
        /// </summary>
        public static readonly ErrorReason MISSING_TOPIC = new ErrorReason(503, "Topic does not exist");

        /// <summary>
        /// This error reason has been deprecated since Diffusion 6.6. It is no
        /// longer used and will be removed in a future release.
        /// </summary>
        [System.Obsolete("Deprecated since 6.6. No longer used - will be removed in a future release.", false)]
        public static readonly ErrorReason EXCLUSIVE_UPDATER_CONFLICT = new ErrorReason(504, "An exclusive update source is already registered for the topic branch");

        /// <summary>
        /// An attempt has been made to apply a delta to a topic that does not yet have a value.
        /// </summary>
        public static readonly ErrorReason DELTA_WITHOUT_VALUE = new ErrorReason(505, "An attempt has been made to apply a delta to a topic that does not yet have a value");

        /// <summary>
        /// A key or index value is invalid or unknown for the topic data.
        /// </summary>
        public static readonly ErrorReason INVALID_ADDRESS = new ErrorReason(520, "Key or index value invalid/unknown for topic data");

        /// <summary>
        /// A operation has for some reason has been listed as duplicated meaning that the content to be added is the same as the content.\n
        /// e.g: activating a topic twice or deleting a sub topics twice.
        /// </summary>
        public static readonly ErrorReason DUPLICATES = new ErrorReason(521, "Duplicates violation");

        /// <summary>
        /// No topic was found.
        /// </summary>
        internal static readonly ErrorReason NO_SUCH_TOPIC = new ErrorReason(9000, "No topic was found");

        /// <summary>
        /// The topic is not a time series topic.
        /// </summary>
        internal static readonly ErrorReason NOT_A_TIMESERIES_TOPIC = new ErrorReason(9001, "Topic is not a time series topic");

        /// <summary>
        /// No time series event was found.
        /// </summary>
        internal static readonly ErrorReason NO_SUCH_EVENT = new ErrorReason(9002, "No time series event was found");

        /// <summary>
        /// A request has been rejected by the recipient session.
        /// </summary>
        internal static readonly ErrorReason REJECTED_REQUEST = new ErrorReason(9003, "A request has been rejected by the recipient session");

        /// <summary>
        /// A topic could not be added because one already exists with a different topic specification.
        /// </summary>
        internal static readonly ErrorReason TOPIC_EXISTS_MISMATCH = new ErrorReason(9004, "A topic could not be added because one already exists with a different specification");

        /// <summary>
        /// A topic could not be added because the path is invalid.
        /// </summary>
        internal static readonly ErrorReason TOPIC_PATH_INVALID = new ErrorReason(9005, "A topic could not be added because an invalid path was specified");

        /// <summary>
        /// A topic could not be added due to problems with the specification.
        /// </summary>
        internal static readonly ErrorReason TOPIC_SPECIFICATION_INVALID = new ErrorReason(9006, "A topic could not be added because an invalid specification was supplied");

        /// <summary>
        /// A topic could not be added because the server's license prevents further topics being added.
        /// </summary>
        internal static readonly ErrorReason TOPIC_LICENSE_LIMIT = new ErrorReason(9007, "A topic could not be added because the topic would breach a licensing limit");

        /// <summary>
        /// A topic could not be added because an incompatible topic already exists at the specified path.
        /// </summary>
        internal static readonly ErrorReason INCOMPATIBLE_TOPIC_EXISTS = new ErrorReason(9010, "A topic could not be added because an incompatible topic already exists at the specified path");

        /// <summary>
        /// A topic could not be added due to a problem at the Diffusion server.
        /// </summary>
        internal static readonly ErrorReason UNEXPECTED_TOPIC_ADD_FAILURE = new ErrorReason(9011, "An unexpected error occurred when creating a topic");

        /// <summary>
        /// The topic update failed because the provided value didn't satisfy the constraint.
        /// </summary>
        internal static readonly ErrorReason UNSATISFIED_CONSTRAINT = new ErrorReason(9012, "The topic update failed because the constraint was not satisfied");

        /// <summary>
        /// The topic update failed because the update stream is no longer valid.
        /// </summary>
        internal static readonly ErrorReason INVALID_UPDATE_STREAM = new ErrorReason(9013, "The topic update failed because the update stream is no longer valid");

        /// <summary>
        /// The operation failed because the JSON patch was invalid.
        /// </summary>
        internal static readonly ErrorReason INVALID_JSON_PATCH = new ErrorReason(9014, "Parsing the JSON patch failed");

        /// <summary>
        /// The operation failed because the JSON patch failed to apply.
        /// </summary>
        internal static readonly ErrorReason APPLY_PATCH_FAIL = new ErrorReason(9015, "The JSON patch failed to apply. This happens when attempting to parse an illegal CBOR value.");

        /// <summary>
        /// The remote server already exists.
        /// </summary>
        internal static readonly ErrorReason REMOTE_SERVER_EXISTS = new ErrorReason(9016, "A remote server with the specified name already exists.");

        /// <summary>
        /// The branch mapping specified is invalid.
        /// </summary>
        internal static readonly ErrorReason INVALID_BRANCH_MAPPING = new ErrorReason(9017, "An invalid branch mapping was supplied");

        /// <summary>
        /// Maps reason codes to instances, with one entry per code. Add throws on a duplicate key,
        /// so a repeated code would make the type initialiser fail. This initialiser must come
        /// after the reason fields, because static fields are set in the order they appear and
        /// earlier fields would still be null.
        /// </summary>
        private static readonly Dictionary<int, ErrorReason> ALL_REASONS = new Dictionary<int, ErrorReason>() {
            {COMMUNICATION_FAILURE.ReasonCode,              COMMUNICATION_FAILURE},
            {SESSION_CLOSED.ReasonCode,                     SESSION_CLOSED},
            {REQUEST_TIME_OUT.ReasonCode,                   REQUEST_TIME_OUT},
            {ACCESS_DENIED.ReasonCode,                      ACCESS_DENIED},
            {UNSUPPORTED.ReasonCode,                        UNSUPPORTED},
            {CALLBACK_EXCEPTION.ReasonCode,                 CALLBACK_EXCEPTION},
            {INVALID_DATA.ReasonCode,                       INVALID_DATA},
            {NO_SUCH_SESSION.ReasonCode,                    NO_SUCH_SESSION},
            {INCOMPATIBLE_DATATYPE.ReasonCode,              INCOMPATIBLE_DATATYPE},
            {UNHANDLED_MESSAGE.ReasonCode,                  UNHANDLED_MESSAGE },
            {CLUSTER_REPARTITION.ReasonCode,                CLUSTER_REPARTITION },
            {INCOMPATIBLE_STATE.ReasonCode,                 INCOMPATIBLE_STATE },
            {CLUSTER_ROUTING.ReasonCode,                    CLUSTER_ROUTING },
            //TopicTree errors
            {TOPIC_TREE_REGISTRATION_CONFLICT.ReasonCode,   TOPIC_TREE_REGISTRATION_CONFLICT },
            {HANDLER_CONFLICT.ReasonCode,                   HANDLER_CONFLICT },
            {INVALID_PATH.ReasonCode,                       INVALID_PATH },
            // Topic update failures
            {INCOMPATIBLE_UPDATE.ReasonCode,                INCOMPATIBLE_UPDATE },
            {UPDATE_FAILED.ReasonCode,                      UPDATE_FAILED },
            {INVALID_UPDATER.ReasonCode,                    INVALID_UPDATER },
            {MISSING_TOPIC.ReasonCode,                      MISSING_TOPIC },
            {EXCLUSIVE_UPDATER_CONFLICT.ReasonCode,         EXCLUSIVE_UPDATER_CONFLICT },
            {DELTA_WITHOUT_VALUE.ReasonCode,                DELTA_WITHOUT_VALUE },
            {INVALID_ADDRESS.ReasonCode,                    INVALID_ADDRESS },
            {DUPLICATES.ReasonCode,                         DUPLICATES },
            { NO_SUCH_TOPIC.ReasonCode,                     NO_SUCH_TOPIC },
            { NOT_A_TIMESERIES_TOPIC.ReasonCode,            NOT_A_TIMESERIES_TOPIC },
            { NO_SUCH_EVENT.ReasonCode,                     NO_SUCH_EVENT },
            { REJECTED_REQUEST.ReasonCode,                  REJECTED_REQUEST },
            { TOPIC_EXISTS_MISMATCH.ReasonCode,             TOPIC_EXISTS_MISMATCH },
            { TOPIC_PATH_INVALID.ReasonCode,                TOPIC_PATH_INVALID },
            { TOPIC_SPECIFICATION_INVALID.ReasonCode,       TOPIC_SPECIFICATION_INVALID },
            { TOPIC_LICENSE_LIMIT.ReasonCode,               TOPIC_LICENSE_LIMIT },
            { INCOMPATIBLE_TOPIC_EXISTS.ReasonCode,         INCOMPATIBLE_TOPIC_EXISTS },
            { UNEXPECTED_TOPIC_ADD_FAILURE.ReasonCode,      UNEXPECTED_TOPIC_ADD_FAILURE },
            { UNSATISFIED_CONSTRAINT.ReasonCode,            UNSATISFIED_CONSTRAINT },
            { INVALID_UPDATE_STREAM.ReasonCode,             INVALID_UPDATE_STREAM },
            { INVALID_JSON_PATCH.ReasonCode,                INVALID_JSON_PATCH },
            { APPLY_PATCH_FAIL.ReasonCode,                  APPLY_PATCH_FAIL },
            { REMOTE_SERVER_EXISTS.ReasonCode,              REMOTE_SERVER_EXISTS },
            { INVALID_BRANCH_MAPPING.ReasonCode,            INVALID_BRANCH_MAPPING }
        };

        /// <summary>
        /// Value of the reason. These values are temporary before the full server-driven error handling is implemented.
        /// </summary>
        public int ReasonCode { get; }

        /// <summary>
        /// Descriptive text for the reason code.
        /// </summary>
        public string Description { get; }


        /// <summary>
        /// Internal constructor
        /// </summary>
        internal ErrorReason(int reasonCode, string description) {
            // ReasonCode alone decides equality and the hash code; the description takes no part
            // in either.
            ReasonCode = reasonCode;
            Description = description;
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            // The code itself is the hash, so equal codes always hash alike.
            return ReasonCode;
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            // Two different instances with the same code are equal; null or any other type is not.
            return ReferenceEquals(this, obj)
            || ((obj as ErrorReason)?.ReasonCode == ReasonCode);
        }

        /// <inheritdoc />
        public override string ToString() {
            // For example, "103: Access denied".
            return $"{ReasonCode}: {Description}";
        }
    }
}
