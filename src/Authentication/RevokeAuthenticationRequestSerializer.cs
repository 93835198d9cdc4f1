/*
 * Serializes RevokeAuthenticationRequest through the base session-id serializer. This type adds no
 * fields of its own.
 */
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Session;
using System.IO;

namespace EvteNex.ClientInterface.Authentication
{
    internal class RevokeAuthenticationRequestSerializer : AbstractSessionIdRequestSerializer<RevokeAuthenticationRequest>
    {
        public RevokeAuthenticationRequestSerializer(SessionIdSerializer sessionIdSerializer)
            : base(sessionIdSerializer)
        {
        }

        /// <summary>
        /// Left empty because the request holds nothing beyond the session id, which the base
        /// handles.
        /// </summary>
        protected override void CompleteWrite(Stream output, RevokeAuthenticationRequest value)
        {
        }

        protected override RevokeAuthenticationRequest CompleteRead(Stream input, IInternalSessionId sessionId)
        {
            return new RevokeAuthenticationRequest(sessionId);
        }
    }
}
