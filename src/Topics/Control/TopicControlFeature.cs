/*
 * Implements the client's topic control operations by turning each call into a request object and
 * sending it through a service reference. The add and removal services are looked up once in the
 * constructor and reused for every call. Each overload without a cancellation token forwards to
 * its counterpart with CancellationToken.None, and that counterpart does the argument checks. Adds
 * send a TopicAddRequest and yield an AddTopicResult. Removals send a RemoveTopicsRequest carrying
 * a selector expression and yield an ITopicRemovalResult. Missing-topic handlers go straight to
 * the registration object.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Callbacks;

namespace EvteNex.ClientInterface.Topics.Control {

    /// <summary>
    /// Sealed implementation of a client-facing topic control feature.
    /// </summary>
    sealed internal class TopicControlFeature : Feature, ITopicControl
    {
        private readonly IServiceReference topicAddService;
        private readonly IServiceReference topicRemovalService;
        private readonly IMissingTopicHandlerRegistration missingTopicHandlerRegistration;

        /// <summary>
        /// Construct a topic control feature.
        /// </summary>
        /// <param name="session">The public session object.</param>
        /// <param name="internalSession">The v4 internal session object.</param>
        /// <param name="topicSelectorParser">The topic selector parser.</param>
        /// <param name="missingTopicHandlerRegistration">Back-end for missing topic notifications.</param>
        public TopicControlFeature(
            ISession session,
            IInternalSession internalSession,
            ITopicSelectorParser topicSelectorParser,
            IMissingTopicHandlerRegistration missingTopicHandlerRegistration) : base(session, internalSession)
        {
            this.topicSelectorParser = topicSelectorParser;
            // TOPIC_ADD and TOPIC_REMOVAL are resolved here once, so the session's service locator
            // must already be able to supply them when the feature is constructed.
            topicAddService = internalSession.ServiceLocator.ObtainService(StandardServices.TOPIC_ADD);
            topicRemovalService = internalSession.ServiceLocator.ObtainService(StandardServices.TOPIC_REMOVAL);
            this.missingTopicHandlerRegistration = missingTopicHandlerRegistration;
        }

        /// <inheritdoc/>
        public Task<AddTopicResult> AddTopicAsync(
            string topicPath,
            TopicType topicType)
        {
            return AddTopicAsync(topicPath, topicType, CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<AddTopicResult> AddTopicAsync(
            string topicPath,
            TopicType topicType,
            CancellationToken cancellationToken)
        {
            // This check runs before the TopicSpecification argument is built. Without it, the
            // specification would be constructed first and TopicAddRequest would then reject the
            // null path.
            if (topicPath == null)
            {
                throw new ArgumentNullException(nameof(topicPath));
            }

            // The specification is built from the topic type alone. The ITopicSpecification
            // overload accepts one built by the caller instead.
            var topicAddReq = new TopicAddRequest(topicPath, new TopicSpecification(topicType));
            return topicAddService.SendRequestAsync<AddTopicResult>(topicAddReq, cancellationToken);
        }

        /// <inheritdoc/>
        public Task<AddTopicResult> AddTopicAsync(
            string topicPath,
            ITopicSpecification specification)
        {
            return AddTopicAsync(topicPath, specification, CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<AddTopicResult> AddTopicAsync(
            string topicPath,
            ITopicSpecification specification,
            CancellationToken cancellationToken)
        {
            if (topicPath == null)
            {
                throw new ArgumentNullException(nameof(topicPath));
            }

            // Checking here makes the exception name the specification parameter. Otherwise
            // TopicAddRequest would report topicSpecification.
            if (specification == null)
            {
                throw new ArgumentNullException(nameof(specification));
            }

            var topicAddReq = new TopicAddRequest(topicPath, specification);
            return topicAddService.SendRequestAsync<AddTopicResult>(topicAddReq, cancellationToken);
        }
        /// <inheritdoc/>
        public Task<ITopicRemovalResult> RemoveTopicsAsync(
            string topicSelector)
        {
            return RemoveTopicsAsync(topicSelector, CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<ITopicRemovalResult> RemoveTopicsAsync(
            string topicSelector,
            CancellationToken cancellationToken)
        {
            // The string goes to the server unparsed as the removal expression.
            // RemoveTopicsRequest checks only for null.
            if (topicSelector == null)
            {
                throw new ArgumentNullException(nameof(topicSelector));
            }

            var topicRemovalRequest = new RemoveTopicsRequest(topicSelector);
            // The cancellation token is handed to the service call together with the request.
            return topicRemovalService.SendRequestAsync<ITopicRemovalResult>(topicRemovalRequest, cancellationToken);
        }

        /// <inheritdoc/>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public Task<ITopicRemovalResult> RemoveTopicsAsync(
            ITopicSelector topicSelector)
        {
            return RemoveTopicsAsync(topicSelector, CancellationToken.None);
        }

        /// <inheritdoc/>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public Task<ITopicRemovalResult> RemoveTopicsAsync(
            ITopicSelector topicSelector,
            CancellationToken cancellationToken)
        {
            if (topicSelector == null)
            {
                throw new ArgumentNullException(nameof(topicSelector));
            }

            // The parser converts the selector to its internal form, and only that form's
            // Expression string is sent. This makes the request look the same as one from the
            // string overload. For AbstractTopicSelector, Expression is the type prefix followed
            // by the remainder.
            var topicRemovalRequest = new RemoveTopicsRequest(topicSelectorParser.AsInternalSelector(topicSelector).Expression);
            return topicRemovalService.SendRequestAsync<ITopicRemovalResult>(topicRemovalRequest, cancellationToken);
        }

        /// <summary>
        /// Only the ITopicSelector removal overload reads this parser.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private readonly ITopicSelectorParser topicSelectorParser;

        /// <inheritdoc/>
        public Task<IRegistration> AddMissingTopicHandlerAsync(
            string topicPath,
            IMissingTopicNotificationStream stream)
        {
            return AddMissingTopicHandlerAsync(topicPath, stream, CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<IRegistration> AddMissingTopicHandlerAsync(
            string topicPath,
            IMissingTopicNotificationStream stream,
            CancellationToken cancellationToken)
        {
            if (topicPath == null)
            {
                throw new ArgumentNullException(nameof(topicPath));
            }

            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            // Registration is delegated entirely. No request is built here, and the registration
            // task is returned as it comes.
            return missingTopicHandlerRegistration.RegisterAsync(topicPath, stream, cancellationToken);
        }
    }
}
