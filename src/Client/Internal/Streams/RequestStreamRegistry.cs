namespace EvteNex.ClientInterface.Client.Internal.Streams
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    using EvteNex.ClientInterface.Client.Callbacks;
    using EvteNex.ClientInterface.Client.Features.Impl;
    using EvteNex.ClientInterface.Data;

    /// <summary>
    /// Registry of request streams, indexed by topic path.
    /// </summary>
    internal sealed class RequestStreamRegistry
    {
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// A concurrent map lets streams be added, looked up and removed from different threads
        /// without an external lock.
        /// </summary>
        private readonly ConcurrentDictionary<string, IInternalRequestStream> streams =
            new ConcurrentDictionary<string, IInternalRequestStream>();

        /// <summary>
        /// Creates a new request stream registry.
        /// </summary>
        /// <param name="dataTypes">the dataTypes service.</param>
        public RequestStreamRegistry(IDataTypes dataTypes)
        {
            this.dataTypes = dataTypes;
        }

        /// <summary>
        /// Add a request stream to the registry, indexed by topic path.
        /// </summary>
        /// <remarks>If there is an existing request stream with the same path, it is replaced by the new stream.</remarks>
        /// <param name="path">topic path.</param>
        /// <param name="requestStream">the request stream to register.</param>
        public IInternalRequestStream Add(string path, IInternalRequestStream requestStream)
        {
            IInternalRequestStream oldRequestStream;
            // The lookup and the overwrite are two separate steps, so a concurrent Add on the same
            // path can make the returned old stream differ from the one actually replaced.
            streams.TryGetValue(path, out oldRequestStream);
            streams[path] = requestStream;
            return oldRequestStream;
        }

        /// <summary>
        /// Gets a stream for the specified path that can be notified, if one is defined.
        /// </summary>
        /// <param name="path">the path to lookup.</param>
        /// <returns>the stream to nofify, or null</returns>
        public IInternalRequestStream GetStreamToNotify(string path)
        {
            IInternalRequestStream requestStream;
            streams.TryGetValue(path, out requestStream);
            return requestStream;
        }

        /// <summary>
        /// Remove a request stream that was registered with the given path.
        /// </summary>
        /// <param name="path">topic path.</param>
        public IInternalRequestStream Remove(string path)
        {
            IInternalRequestStream requestStream;
            streams.TryRemove(path, out requestStream);
            return requestStream;
        }

        /// <summary>
        /// Remove all registered request streams.
        /// </summary>
        public void DiscardAll()
        {
            // Each stream is removed one by one, so one registered while this runs is either
            // removed and notified here or stays registered.
            var oldStreams = new List<IInternalRequestStream>();
            foreach (string path in this.streams.Keys)
            {
                if (this.streams.TryRemove(path, out var requestStream))
                {
                    oldStreams.Add(requestStream);
                }
            }
            // Distinct means a stream registered under several paths receives SESSION_CLOSED only
            // once.
            foreach (IInternalRequestStream requestStream in oldStreams.Distinct())
            {
                requestStream.OnError(
                    ErrorReason.SESSION_CLOSED);
            }
        }
    }
}
