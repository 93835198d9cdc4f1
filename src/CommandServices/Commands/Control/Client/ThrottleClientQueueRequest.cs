/*
 * A request that carries a session id plus a throttler type and a limit for that session's client
 * queue. The base class holds the session id, and this class adds the two extra values to the base
 * string form.
 */
using System.Text;
using EvteNex.ClientInterface.Client.Enums;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal class ThrottleClientQueueRequest : AbstractSessionIdRequest
    {
        public ThrottlerType ThrottlerType { get; private set; }
        public int ThrottlingLimit { get; private set; }

        public ThrottleClientQueueRequest(IInternalSessionId sessionId, ThrottlerType throttlerType, int throttlingLimit) : base(sessionId)
        {
            ThrottlerType = throttlerType;
            ThrottlingLimit = throttlingLimit;
        }

        protected override void AppendStringDetails(StringBuilder result)
        {
            base.AppendStringDetails(result);
            // Appends after the base details, for example ", <throttler type>, 100.".
            result.AppendFormat(", {0}, {1}.", ThrottlerType, ThrottlingLimit);
        }
    }
}
