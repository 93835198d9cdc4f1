using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Reactive;

namespace EvteNex.ClientInterface.Client.Types
{
    /// <summary>
    /// Format chooser interface for a request to send a message.
    /// </summary>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
    public interface ITopicSendOptions
    {
        /// <summary>
        /// Gets the priority of the request message.
        /// </summary>
        SendOptionsPriority Priority { get; }

        /// <summary>
        /// Gets a read only list of headers on the request message.
        /// </summary>
        [Obsolete("The use of headers on messages will be removed in a future release.")]
        ReadOnlyCollection<string> HeadersList { get; }
    }

    /// <summary>
    /// Interface for creating send options builders.
    /// </summary>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
    public interface ISendOptionsBuilderFactory
    {
        /// <summary>
        /// Method used to create send option builders
        /// </summary>
        /// <returns>An instance of <see cref="ITopicSendOptionsBuilder"/>.</returns>
        [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
        ITopicSendOptionsBuilder CreateSendOptionsBuilder();
    }

    /// <summary>
    /// A client interface which allows the user to build request message send options.
    /// </summary>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
    public interface ITopicSendOptionsBuilder
    {
        /// <summary>
        /// Sets the priority on the options.
        /// </summary>
        /// <param name="priority">Message priority.</param>
        /// <returns>The same instance of <see cref="ITopicSendOptionsBuilder"/>.</returns>
        ITopicSendOptionsBuilder SetPriority(SendOptionsPriority priority);

        /// <summary>
        /// Sets a list of headers on the options.
        /// </summary>
        /// <param name="headers">List of headers to be used on message.</param>
        /// <returns>The same instance of <see cref="ITopicSendOptionsBuilder"/>.</returns>
        [Obsolete("Since 6.0. The use of headers on messages will be removed in a future release.")]
        ITopicSendOptionsBuilder SetHeaders(List<string> headers);

        /// <summary>
        /// Finalizes the options.
        /// </summary>
        /// <returns>An instance of <see cref="ITopicSendOptions"/>.</returns>
        ITopicSendOptions Build();
    }
}
