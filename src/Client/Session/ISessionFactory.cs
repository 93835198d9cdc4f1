using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Session.Proxy;
using EvteNex.ClientInterface.Client.Session.Reconnection;
using EvteNex.DiffusionCore.Client.Types;
using ICredentials = EvteNex.DiffusionCore.Client.Types.ICredentials;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    ///     A factory for creating sessions with the Diffusion server.
    /// </summary>
    public interface ISessionFactory
    {
        /// <summary>
        ///     Register a state change handler with the session.
        /// </summary>
        /// <param name="eventHandler">A <see cref="EventHandler{SessionListenerEventArgs}"/> for state change notifications.</param>
        /// <returns>Returns the current session factory.</returns>
        /// <remarks>
        ///     The <see cref="SessionListenerEventArgs.NewState"/> contains the state of the session, e.g.
        ///     <see cref="SessionState.CONNECTED_ACTIVE"/> or
        ///     <see cref="SessionState.CLOSED_BY_SERVER"/>.
        /// </remarks>
        ISessionFactory SessionStateChangedHandler(EventHandler<SessionListenerEventArgs> eventHandler);

        /// <summary>
        ///     Register a session error handler with the session.
        /// </summary>
        /// <param name="errorHandler">A <see cref="EventHandler{SessionErrorHandlerEventArgs}"/> for error notifications.</param>
        /// <returns>Returns the current session factory.</returns>
        /// <remarks>
        ///     The <see cref="SessionErrorHandlerEventArgs.SessionError"/> contains the error message.
        /// </remarks>
        ISessionFactory SessionErrorHandler(EventHandler<SessionErrorHandlerEventArgs> errorHandler);

        /// <summary>
        ///     Sets the principal that represents the identity of the client.
        /// </summary>
        /// <param name="principal">principal</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory Principal(string principal);

        /// <summary>
        ///     Sets the credentials.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory Credentials(ICredentials credentials);
        /// <summary>
        ///     Sets the credentials to none.
        /// </summary>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory NoCredentials();

        /// <summary>
        ///     Sets the password as the credentials.
        /// </summary>
        /// <param name="password">The password to use.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory Password(string password);

        /// <summary>
        ///     Sets the custom credentials.
        /// </summary>
        /// <param name="bytes">The credential byte array.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory CustomCredentials(byte[] bytes);

        /// <summary>
        ///     Sets the server hostname.
        /// </summary>
        /// <param name="host">The hostname.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory ServerHost(string host);

        /// <summary>
        ///     Sets the server's port number.
        /// </summary>
        /// <param name="port">The server port number.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory ServerPort(int port);

        /// <summary>
        ///     Sets whether secure transport is being used.
        /// </summary>
        /// <param name="secureTransport">If true then secure transport is being used.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory SecureTransport(bool secureTransport);

        /// <summary>
        ///     Sets the request path.
        /// </summary>
        /// <param name="requestPath">The request path.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory RequestPath(string requestPath);

        /// <summary>
        ///     Sets the connection timeout in milliseconds.
        /// </summary>
        /// <param name="millisecondsTimeout">The connection timeout in milliseconds.</param>
        /// <returns>Returns the current session factory.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     If <paramref name="millisecondsTimeout"/> is negative.
        /// </exception>
        ISessionFactory ConnectionTimeout(int millisecondsTimeout);

        /// <summary>
        ///     Sets the input buffer size in bytes.
        /// </summary>
        /// <param name="sizeInBytes">The input buffer size in bytes.</param>
        /// <returns>Returns the current session factory.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     If <paramref name="sizeInBytes"/> is not positive.
        /// </exception>
        ISessionFactory InputBufferSize(int sizeInBytes);

        /// <summary>
        ///     Sets the output buffer size in bytes.
        /// </summary>
        /// <param name="sizeInBytes">The output buffer size in bytes.</param>
        /// <returns>Returns the current session factory.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     If <paramref name="sizeInBytes"/> is negative.
        /// </exception>
        ISessionFactory OutputBufferSize(int sizeInBytes);

        /// <summary>
        ///     Sets the the size of the recovery buffer in messages.
        /// </summary>
        /// <param name="sizeInMessages">The size of the recovery buffer in messages.</param>
        /// <returns>Returns the current session factory.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     If <paramref name="sizeInMessages"/> is non-positive.
        /// </exception>
        ISessionFactory RecoveryBufferSize(int sizeInMessages);

        /// <summary>
        ///     Sets the maximum size of the message queue in messages.
        /// </summary>
        /// <param name="sizeInMessages">The maximum size of the message queue in messages.</param>
        /// <returns>Returns the current session factory.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     If <paramref name="sizeInMessages"/> is non-positive.
        /// </exception>
        ISessionFactory MaximumQueueSize(int sizeInMessages);

        /// <summary>
        ///     Sets the local IP endpoint.
        /// </summary>
        /// <param name="endPoint">The endpoint to use.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory LocalEndPoint(IPEndPoint endPoint);

        /// <summary>
        ///     Sets the SSL context.
        /// </summary>
        /// <param name="remoteCertificateValidationCallback">A callback that validates X509 certificates.</param>
        /// <returns>Returns the current session factory.</returns>
        [Obsolete(
            "This method will be removed in a future release. Use CertificateValidation instead.",
            false)]
        ISessionFactory SslContext(RemoteCertificateValidationCallback remoteCertificateValidationCallback);

        /// <summary>
        ///     Sets the SSL context.
        /// </summary>
        /// <param name="certificateValidationCallback">A callback that validates X509 certificates.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory CertificateValidation(CertificateValidationCallback certificateValidationCallback);

        /// <summary>
        ///     Sets the write timeout in milliseconds.
        /// </summary>
        /// <param name="millisecondsTimeout">The write timeout in milliseconds.</param>
        /// <returns>Returns the current session factory.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     If <paramref name="millisecondsTimeout"/> is negative.
        /// </exception>
        ISessionFactory WriteTimeout(int millisecondsTimeout);

        /// <summary>
        ///     Sets the maximum message size in bytes.
        /// </summary>
        /// <param name="sizeInBytes">The maximum message size in bytes.</param>
        /// <returns>Returns the current session factory.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     If <paramref name="sizeInBytes"/> is non-positive.
        /// </exception>
        ISessionFactory MaximumMessageSize(int sizeInBytes);

        /// <summary>
        ///     Sets the HTTP proxy host and port.
        /// </summary>
        /// <param name="host">The proxy host.</param>
        /// <param name="port">The proxy port.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory HttpProxy(string host, int port);

        /// <summary>
        ///     Sets the HTTP proxy host, port and authentication scheme.
        /// </summary>
        /// <param name="host">The proxy host.</param>
        /// <param name="port">The proxy port.</param>
        /// <param name="authentication">The proxy authentication scheme.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory HttpProxy(string host, int port, IHttpProxyAuthentication authentication);

        /// <summary>
        ///     Sets the reconnection strategy to none.
        /// </summary>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory NoReconnection();

        /// <summary>
        ///     Sets the strategy used to retry the initial connection to the server.
        /// </summary>
        /// <param name="strategy">The retry strategy to use for opening the session.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory InitialRetryStrategy(RetryStrategy strategy);

        /// <summary>
        ///     Sets the reconnection timeout in milliseconds.
        /// </summary>
        /// <param name="millisecondsTimeout">The reconnection timeout in milliseconds.</param>
        /// <returns>Returns the current session factory.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     If <paramref name="millisecondsTimeout"/> is negative.
        /// </exception>
        ISessionFactory ReconnectionTimeout(int millisecondsTimeout);

        /// <summary>
        ///     Sets the reconnection strategy.
        /// </summary>
        /// <param name="reconnectionStrategy">The reconnection strategy to use.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory ReconnectionStrategy(IReconnectionStrategy reconnectionStrategy);

        /// <summary>
        ///     Sets a property in the session factory.
        /// </summary>
        /// <param name="key">The name of the property.</param>
        /// <param name="value">The value of the property.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory Property(string key, string value);

        /// <summary>
        ///     Sets the properties in the session factory.
        /// </summary>
        /// <param name="properties">The properties in a dictionary.</param>
        /// <returns>Returns the current session factory.</returns>
        ISessionFactory Properties(IDictionary<string, string> properties);

        /// <summary>
        ///     Synchronously open a new session using the current settings.
        /// </summary>
        /// <param name="url">Server URL</param>
        /// <returns>Returns an open <see cref="ISession" />.</returns>
        ISession Open(string url);

        /// <summary>
        ///     Synchronously open a new session using the current settings and URL.
        /// </summary>
        /// <returns>Returns an open <see cref="ISession" />.</returns>
        ISession Open();

        /// <summary>
        ///     Asynchronously open a new session using the current settings.
        /// </summary>
        /// <returns>Task that completes when the session is open.</returns>
        Task<ISession> OpenAsync();

        /// <summary>
        ///     Asynchronously open a new session using the current settings.
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken"/> used to cancel the operation.</param>
        /// <returns>Task that completes when the session is open.</returns>
        Task<ISession> OpenAsync(CancellationToken cancellationToken);

        /// <summary>
        ///     Open a new session using the current settings.
        /// </summary>
        /// <param name="url">Server URL</param>
        /// <returns>Task that completes when the session is open.</returns>
        Task<ISession> OpenAsync(string url);

        /// <summary>
        ///     Open a new session using the current settings.
        /// </summary>
        /// <param name="url">Server URL</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/> used to cancel the operation.</param>
        /// <returns>Task that completes when the session is open.</returns>
        Task<ISession> OpenAsync(string url, CancellationToken cancellationToken);

        /// <summary>
        ///     Opens new session using the current settings.
        /// </summary>
        /// <param name="url">The server URL.</param>
        /// <param name="callback">The callback to invoke when a session has opened successfully.</param>
        [Obsolete("Deprecated since 6.12. Use ISessionFactory.OpenAsync instead. This method will be removed in a future release.")]
        void Open(string url, ISessionOpenCallback callback);

        /// <summary>
        ///     Opens new session using the current settings. The context object is only applied to the callback.
        /// </summary>
        /// <param name="url">The server URL.</param>
        /// <param name="context">The context.</param>
        /// <param name="callback">The callback to invoke when a session has opened successfully.</param>
        /// <typeparam name="TContext">The context object type.</typeparam>
        [Obsolete("Deprecated since 6.12. Use ISessionFactory.OpenAsync instead. This method will be removed in a future release.")]
        void Open<TContext>(string url, TContext context, ISessionOpenContextCallback<TContext> callback);
    }
}
