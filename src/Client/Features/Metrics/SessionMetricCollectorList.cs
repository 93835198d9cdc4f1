/*
 * Wraps a list of session metric collectors so that the whole set can be serialized as one value.
 * Two lists are equal when they hold equal collectors in the same order.
 */
using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    internal sealed class SessionMetricCollectorList
    {
        public List<ISessionMetricCollector> Collectors { get; private set; }

        public SessionMetricCollectorList(List<ISessionMetricCollector> result)
        {
            // The list is kept as given, so later changes the caller makes to it are visible
            // through Collectors.
            Collectors = result;
        }

        public override int GetHashCode() => HashCode.GetValueHashCode(Collectors);

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            if (!(obj is SessionMetricCollectorList))
            {
                return false;
            }
            var other = (SessionMetricCollectorList)obj;
            return Collectors.SequenceEqual(other.Collectors);
        }
    }
}
