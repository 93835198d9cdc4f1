/*
 * A SessionClosedException subtype thrown by HttpProxyNegotiator when the proxy refuses a CONNECT
 * without a 401 or 407 challenge, or when the attempt limit is reached.
 */
using System;

namespace EvteNex.ClientInterface.Client.Session.Proxy
{
    /// <summary>
    /// Thrown when a proxy cannot be authenticated.
    /// </summary>
    internal class ProxyAuthenticationException : SessionClosedException
    {
        public ProxyAuthenticationException()
        {
        }

        public ProxyAuthenticationException(string message) : base(message)
        {
        }

        public ProxyAuthenticationException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
