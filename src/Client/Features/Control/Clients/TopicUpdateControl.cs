/*
 * Exposes a topic update control feature whose updater and cached-value operations are mostly
 * fixed. The constructor builds one non-exclusive TopicUpdater from the internal session, data
 * types and selector parser, and Updater returns that same instance on every call.
 * RegisterUpdateSource checks its arguments and then passes the pair to the injected update source
 * registration. UpdateFactory and GetCachedValue return default or null, and the
 * RemoveCachedValues and ClearCachedValues overloads do nothing, so callers get no cached state
 * from this class.
 */
namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    using Callbacks;
    using Internal.Services;
    using Session;
    using System;
    using TopicSelectors;
    using Topics;
    using Client.Topics;
    using Data;
    using V4StackClient.Session;

    /// <summary>
    /// Implementation of the <see cref="ITopicUpdateControl"/> interface.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class TopicUpdateControl : Feature, ITopicUpdateControl
    {
        /// <summary>
        /// Update source registry.
        /// </summary>
        private readonly IUpdateSourceRegistration updateSourceRegistration;

        /// <summary>
        /// Internal non-exclusive updater instance.
        /// </summary>
        private readonly ITopicUpdater nonExclusiveUpdater;

        /// <summary>
        /// Topic selector parser.
        /// </summary>
        private readonly ITopicSelectorParser topicSelectorParser;

        /// <summary>
        /// <see cref="ITopicUpdateControl.Updater"/>
        /// </summary>
        public ITopicUpdater Updater
        {
            get
            {
                // Returns the instance created once in the constructor, so every caller shares one
                // updater rather than getting a new one.
                return nonExclusiveUpdater;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">The session to which this feature belongs.</param>
        /// <param name="internalSession">The internal session.</param>
        /// <param name="updateSourceRegistration">Update source registration.</param>
        /// <param name="dataTypes">Data types instance.</param>
        /// <param name="topicSelectorParser">Topic selector parser.</param>
        public TopicUpdateControl(
            ISession session,
            IInternalSession internalSession,
            IUpdateSourceRegistration updateSourceRegistration,
            IDataTypes dataTypes,
            ITopicSelectorParser topicSelectorParser)
            : base(session, internalSession)
        {
            this.topicSelectorParser = topicSelectorParser;
            this.updateSourceRegistration = updateSourceRegistration;
            // The updater is built here, after the base constructor has run, and is never
            // replaced, so Updater cannot return null once construction finishes.
            nonExclusiveUpdater = new TopicUpdater(internalSession, dataTypes, topicSelectorParser);
        }

        /// <summary>
        /// <see cref="ITopicUpdateControl.RegisterUpdateSource"/>
        /// </summary>
        public void RegisterUpdateSource(string topicPath, ITopicUpdateSource updateSource)
        {
            // The null check comes first, so a null path raises ArgumentNullException; the next
            // check then only rejects an empty path.
            if (topicPath == null)
            {
                throw new ArgumentNullException("topicPath");
            }
            // An empty path such as "" gets past the null check and is rejected here with
            // ArgumentException.
            if (string.IsNullOrEmpty(topicPath))
            {
                throw new ArgumentException("topicPath");
            }
            // The source is checked only after both path checks, so a call with a null path and a
            // null source reports the path.
            if (updateSource == null)
            {
                throw new ArgumentNullException("updateSource");
            }

            // Registration is passed on only after every argument check has passed.
            updateSourceRegistration.RegisterUpdateSource(topicPath, updateSource);
        }

        /// <summary>
        /// <see cref="ITopicUpdateControl.UpdateFactory{TFactory}"/>
        /// </summary>
        [Obsolete("This is only useful with TopicType.RECORD or TopicType.SINGLE_VALUE topics which are removed. This will be removed in a future release.", false)]
        public TFactory UpdateFactory<TFactory>()
        {
            // For a reference type this returns null, and for a value type it returns that type's
            // zero value.
            return default(TFactory);
        }

        /// <summary>
        /// <see cref="ITopicUpdateControl.GetCachedValue(string)"/>
        /// </summary>
        [Obsolete("Operations involving cached values are now only permitted to exclusive updaters " +
                  "which calculate deltas. This method will now return null.", false)]
        public object GetCachedValue(string topicPath)
        {
            // Returns null for every path, so a caller cannot tell a missing value from one that
            // was never stored.
            return null;
        }

        /// <summary>
        /// <see cref="ITopicUpdateControl.RemoveCachedValues(string)"/>
        /// </summary>
        [Obsolete("Operations involving cached values are now only permitted to exclusive updaters " +
                  "which calculate deltas. This method will now do nothing.", false)]
        public void RemoveCachedValues(string topics)
        {
            // No-op
        }

        /// <summary>
        /// <see cref="ITopicUpdateControl.RemoveCachedValues(ITopicSelector)"/>
        /// </summary>
        [Obsolete("Operations involving cached values are now only permitted to exclusive updaters " +
                  "which calculate deltas. This method will now do nothing.", false)]
        public void RemoveCachedValues(ITopicSelector topics)
        {
            // No-op
        }

        /// <summary>
        /// <see cref="ITopicUpdateControl.ClearCachedValues" />
        /// </summary>
        [Obsolete("Operations involving cached values are now only permitted to exclusive updaters " +
                  "which calculate deltas. This method will now do nothing.", false)]
        public void ClearCachedValues()
        {
            // No-op
        }
    }
}
