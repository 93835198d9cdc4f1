/*
 * A session-scoped request that carries a single conflation flag; its string form adds the flag
 * after the base session details.
 */
using System.Text;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal class SetClientQueueConflationRequest : AbstractSessionIdRequest
    {
        public SetClientQueueConflationRequest(IInternalSessionId sessionId, bool conflate) : base(sessionId)
        {
            this.Conflate = conflate;
        }

        public bool Conflate { get; }

        protected override void AppendStringDetails(StringBuilder result)
        {
            base.AppendStringDetails(result);
            // Renders as, for example, ", True" appended after the base text.
            result.AppendFormat(", {0}", this.Conflate);
        }
    }
}
