/*
 * Writes the names of the requested session properties as strings after the base class's session
 * ID. CompleteRead reads them back with ReadStrings into a new request. The cast in CompleteRead
 * needs the decoded ID to implement IInternalSessionId.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.CommandServices.SessionImpl;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Serialiser for <see cref="GetSessionPropertiesRequest"/>.
    /// </summary>
    internal class GetSessionPropertiesRequestSerialiser : AbstractSessionIdRequestSerialiser<GetSessionPropertiesRequest>
    {
        /// <inheritdoc/>
        public GetSessionPropertiesRequestSerialiser(SessionIdSerialiser sessionIdSerialiser)
             : base(sessionIdSerialiser)
        {
        }

        /// <inheritdoc/>
        protected override void CompleteWrite(Stream output, GetSessionPropertiesRequest value)
        {
            // Names are sent in the enumeration order of RequiredProperties.
            WriteStrings(output, value.RequiredProperties.ToArray());
        }

        /// <inheritdoc/>
        protected override GetSessionPropertiesRequest CompleteRead(Stream input,
            EvteNex.ClientInterface.Client.Session.ISessionId sessionId)
        {
            return new GetSessionPropertiesRequest((EvteNex.ClientInterface.Client.Session.IInternalSessionId)sessionId, ReadStrings(input));
        }
    }
}
