using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// Common builder for secondary connections.
    /// </summary>
    /// <typeparam name="T">The builder type.</typeparam>
    public interface ISecondaryBuilder<out T> : IRemoteServerBuilder<T>
    {
        /// <summary>
        /// This method sets the principal to use for connecting to the remote server.
        /// <para>
        /// If not called, Diffusion Server will use an anonymous connection.
        /// </para>
        /// A principal is required for secondary acceptor connections.
        /// </summary>
        /// <param name="principal">the principal name.</param>
        /// <returns>this instance of <see cref="ISecondaryBuilder[T]"/>.</returns>
        T Principal(string principal);

        /// <summary>
        /// This method sets the credentials to accompany the principal when connecting to the
        /// remote server.
        /// <para>
        /// If not called, defaults to an empty password.
        /// </para>
        /// <para>
        /// If no principal is set <see cref="Principal"/> then authentication credentials will
        /// also be ignored.
        /// </para>
        /// </summary>
        /// <param name="credentials">the credentials.</param>
        /// <returns>this instance of <see cref="ISecondaryBuilder[T]"/>.</returns>
        T Credentials(ICredentials credentials);

        /// <summary>
        /// This is a helper method that can be used to set all connection options for
        /// this remote server in one call.
        /// <para>
        /// This is equivalent to calling <seealso cref="ConnectionOption(RemoteServerConnectionOption, string)"/> for each pair of options.
        /// </para>
        /// </summary>
        /// <param name="connectionOptions">the connection options.</param>
        /// <returns>this instance of <see cref="ISecondaryBuilder[T]"/></returns>
        T ConnectionOptions(Dictionary<RemoteServerConnectionOption, string> connectionOptions);

        /// <summary>
        /// This method sets individual remote server connection option.
        /// </summary>
        /// <param name="connectionOption">the connection option.</param>
        /// <param name="value">the value.</param>
        /// <returns>this instance of <see cref="ISecondaryBuilder[T]"/></returns>
        T ConnectionOption(RemoteServerConnectionOption connectionOption, string value);

        /// <summary>
        /// Sets the topic selector that the remote server should use when
        /// registering for missing topic notifications.
        /// <para>
        /// If not called, the remote server will not be registered for control
        /// topic missing topic notifications.
        /// </para>
        /// <para>
        /// Note that a secondary server will not function if there is not
        /// missing topic control registration for topics the client requires.
        /// It will still be possible to retrieve topics present at the secondary
        /// server however.
        /// </para>
        /// </summary>
        /// <param name="filter">the missing topic notification filter.</param>
        /// <returns>this instance of <see cref="ISecondaryBuilder[T]"/></returns>
        T MissingTopicNotificationFilter(string filter);
    }
}
