/*
 * Lets a session register a stream that is told about requests for missing topics under a given
 * path. The constructor installs a service under the missing-topic service id. When the server
 * forwards a missing-topic request, that service wraps it in a notification and passes it to the
 * conversation the request names. The adapter held by that conversation then relays it to the
 * caller's stream. RegisterAsync sends the control registration and awaits a completion source,
 * which the adapter's base class is given and which cancellation can also resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Utils.Cache;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Topics;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.TopicSelectors;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    internal class MissingTopicHandlerRegistration : AbstractRegistration, IMissingTopicHandlerRegistration
    {
        /// <summary>
        /// Adding the service at construction lets incoming missing-topic requests be routed before
        /// any stream registers; the registry itself is not kept.
        /// </summary>
        public MissingTopicHandlerRegistration(IInternalSession internalSession, IServiceRegistry serviceRegistry)
            : base(internalSession)
        {
            serviceRegistry.Add(
                StandardServices.MISSING_TOPIC,
                new MissingTopicsService());
        }

        /// <summary>
        /// The returned task completes with the registration; notifications, errors and closure
        /// then reach the stream through the adapter, and the fixed "default" value is passed with
        /// the service id and path.
        /// </summary>
        public async Task<IRegistration> RegisterAsync(
            string topicPath,
            IMissingTopicNotificationStream stream,
            CancellationToken cancellationToken)
        {
            var result = new TaskCompletionSource<IRegistration>();
            // The token callback only tries to cancel, so a source that has already completed
            // keeps its result; disposing the token registration on exit stops later cancellation
            // from touching it.
            using (var cancellation = cancellationToken.Register(() => { result.TrySetCanceled(cancellationToken); }))
            {
                RegisterTopicControlHandler(
                    new TopicControlRegistrationParameters(
                        StandardServices.MISSING_TOPIC,
                        "default",
                        topicPath),
                    new MissingTopicNotificationStreamAdapter(result, stream));

                try
                {
                    return await result.Task.ConfigureAwait(false);
                }
                finally
                {
                    cancellation.Dispose();
                }
            }
        }

        /// <summary>
        /// Relays notifications, errors reported after registration, and closure to the matching
        /// stream methods. The registration outcome goes to the completion source handed to the
        /// base class.
        /// </summary>
        private class MissingTopicNotificationStreamAdapter :
            AbstractHandlerAdapter<InternalMissingTopicNotification>
        {
            private readonly IMissingTopicNotificationStream stream;

            public MissingTopicNotificationStreamAdapter(
                TaskCompletionSource<IRegistration> registrationCompletion,
                IMissingTopicNotificationStream stream) : base(registrationCompletion)
            {
                this.stream = stream;
            }

            public override void RespondToHandler(InternalMissingTopicNotification response)
            {
                stream.OnMissingTopic(response);
            }

            /// <summary>
            /// Converts the exception into an error reason before handing it to the stream's error
            /// method.
            /// </summary>
            protected override void ReportPostRegistrationError(Exception reason)
            {
                stream.OnError(reason.ExceptionToErrorReason());
            }

            public override void CloseHandler()
            {
                stream.OnClose();
            }

            public override string ToString()
            {
                return stream.ToString();
            }
        }

        /// <summary>
        /// Read-only view over a missing-topic request; apart from SessionProperties and
        /// ServerNames, each property is computed on every read by parsing the request's selector
        /// string again.
        /// </summary>
        internal class InternalMissingTopicNotification : IMissingTopicNotification
        {
            private readonly ITopicSelectors topicSelectors;
            private readonly MissingTopicRequest request;

            public InternalMissingTopicNotification(MissingTopicRequest request)
            {
                this.request = request;
                // Each notification builds its own parser with a fresh cache, so parsed selectors
                // are not shared between notifications.
                this.topicSelectors = new Client.Topics.TopicSelectors(new TopicSelectorParser(new SimpleCache<string, TopicSelectors.IInternalTopicSelector>()));
            }

            public ISessionId SessionId
            {
                get
                {
                    // Uses the dictionary indexer, so a request whose session properties lack the
                    // "$SessionId" key throws here rather than returning null.
                    return global::EvteNex.ClientInterface.Session.SessionId.FromString(this.request.SessionProperties["$SessionId"]);
                }
            }

            public string TopicPath
            {
                // This, TopicSelectorExpression and TopicSelector each reparse the same selector
                // string on every access.
                get { return this.topicSelectors.Parse(this.request.Selector).PathPrefix; }
            }

            public string TopicSelectorExpression
            {
                get { return this.topicSelectors.Parse(this.request.Selector).Expression; }
            }

            [Obsolete("INTERNAL: Will be removed in a future release.")]
            public ITopicSelector TopicSelector
            {
                get { return this.topicSelectors.Parse(this.request.Selector); }
            }

            /// <summary>
            /// Returns the request's own dictionary object, so changes made through it show in the
            /// request and in later reads.
            /// </summary>
            public Dictionary<string, string> SessionProperties
            {
                get { return this.request.SessionProperties; }
            }

            public List<string> ServerNames
            {
                get { return this.request.Servers; }
            }

            /// <summary>
            /// Every property getter runs here, so hashing reparses the selector several times and
            /// reads "$SessionId" from the session properties.
            /// </summary>
            public override int GetHashCode()
            {
                return HashCode.Combine(
                    SessionId.GetHashCode(),
                    TopicPath.GetHashCode(),
                    TopicSelectorExpression.GetHashCode(),
                    TopicSelector.GetHashCode(),
                    SessionProperties.GetKeyValueHashCode(),
                    ServerNames.GetValueHashCode());
            }

            /// <summary>
            /// Session properties compare as sets of key/value pairs: equal counts and an empty
            /// Except mean every pair here appears there, so {a:1,b:2} equals {b:2,a:1} but not
            /// {a:1,b:3}; server names must match in order.
            /// </summary>
            public override bool Equals(Object obj)
            {
                if (obj == this) { return true; }
                var that = obj as InternalMissingTopicNotification;
                return that != null
                    && SessionId.Equals(that.SessionId)
                    && TopicPath.Equals(that.TopicPath)
                    && TopicSelectorExpression.Equals(that.TopicSelectorExpression)
                    && TopicSelector.Equals(that.TopicSelector)
                    && SessionProperties.Count == that.SessionProperties.Count
                    && !SessionProperties.Except(that.SessionProperties).Any()
                    && ServerNames.SequenceEqual(that.ServerNames);
            }

            public override string ToString()
            {
                return $"InternalMissingTopicNotification [" +
                        $"Session Id={SessionId}, " +
                        $"Topic Path={TopicPath}, " +
                        $"Topic Selector Expression={TopicSelectorExpression}, " +
                        $"Topic Selector={TopicSelector}, " +
                        $"Session Properties=[{String.Join(", ", SessionProperties.Select(x => "{" + x.Key + " : " + x.Value + "}"))}], " +
                        $"Server Names=[{String.Join(", ", ServerNames)}]" +
                        $"]";
            }
        }

        /// <summary>
        /// Routes each forwarded missing-topic request, as a notification, to the conversation
        /// whose id it carries, then acknowledges the server with true.
        /// </summary>
        private class MissingTopicsService :
            Service<MissingTopicRequest>
        {
            protected override void OnSafeRequest(
                IInternalSession session,
                MissingTopicRequest request,
                IServiceCallback callback)
            {
                session.Conversations.Respond(
                    request.ConversationId,
                    new InternalMissingTopicNotification(request));
                callback.Respond(true);
            }
        }
    }
}
