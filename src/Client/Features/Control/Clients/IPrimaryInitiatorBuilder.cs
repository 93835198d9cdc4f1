using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This builder class is used to build <see cref="IPrimaryInitiator"/> instances.
    /// </summary>
    public interface IPrimaryInitiatorBuilder : IRemoteServerBuilder<IPrimaryInitiatorBuilder>
    {
        /// <summary>
        /// Sets retry delay.
        /// <para>
        /// If not called, a default value will be set.
        /// </para>
        /// </summary>
        /// <param name="delay">the delay.</param>
        /// <returns>this instance of <see cref="IPrimaryInitiatorBuilder"/></returns>
        IPrimaryInitiatorBuilder RetryDelay(int delay);

        /// <summary>
        /// Builds the <see cref="IPrimaryInitiator"/> instance.
        /// </summary>
        /// <param name="name">the remote server name.</param>
        /// <param name="urls">the list of URLs to connecto to.</param>
        /// <param name="connector">the connector to use.</param>
        /// <returns>the newly built instance.</returns>
        IPrimaryInitiator Build(string name, List<string> urls, string connector);
    }
}
