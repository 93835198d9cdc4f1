/*
 * Serialises a close-client request, which carries nothing beyond the session ID the base class
 * already handles. CompleteWrite therefore writes nothing and CompleteRead only wraps the ID.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.CommandServices.SessionImpl;
    using System.IO;

    /// <summary>
    /// Request serialiser for CloseClientRequest.
    /// </summary>
    internal class CloseClientRequestSerialiser
        : AbstractSessionIdRequestSerialiser<CloseClientRequest>
    {
        /// <inheritdoc/>
        public CloseClientRequestSerialiser(SessionIdSerialiser sessionIdSerialiser)
            : base(sessionIdSerialiser)
        {
        }

        /// <inheritdoc/>
        protected override void CompleteWrite(Stream output, CloseClientRequest value)
        {
            // nothing to write
        }

        /// <inheritdoc/>
        protected override CloseClientRequest CompleteRead(Stream input, EvteNex.ClientInterface.Client.Session.ISessionId sessionId)
        {
            // The cast throws InvalidCastException if the decoded ID does not implement
            // IInternalSessionId.
            return new CloseClientRequest((Session.IInternalSessionId)sessionId);
        }
    }
}
