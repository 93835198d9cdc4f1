/*
 * Holds the settings of a metric collector that selects sessions with a filter string and groups
 * them by session property names. The base collector keeps the name, the export flag and the group
 * limit. Equality, hashing and the text form each combine the base class result with the three
 * settings added here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Factories;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  internal sealed class SessionMetricCollector : MetricCollector, ISessionMetricCollector
  {
    public SessionMetricCollector(
      String name,
      Boolean exportToPrometheus,
      Int32 maximumGroups,
      Boolean removeMetricsWithNoMatches,
      String sessionFilter,
      List<String> groupByProperties
    ) : base(name, exportToPrometheus, maximumGroups)
    {
      RemovesMetricsWithNoMatches = removeMetricsWithNoMatches;
      SessionFilter = sessionFilter;
      // The list is stored as given, not copied, so any later change the caller makes to it shows
      // through GroupByProperties.
      GroupByProperties = groupByProperties;
    }

    public String SessionFilter { get; set; }
    public List<String> GroupByProperties { get; }
    public Boolean RemovesMetricsWithNoMatches { get; set; }

    public override Int32 GetHashCode()
    {
      unchecked
      {
        // Each field is folded in by multiplying by 31 and then adding, so the hash depends on
        // field order. Unchecked lets the products wrap instead of throwing on overflow.
        var result = base.GetHashCode();
        result *= 31;
        result += RemovesMetricsWithNoMatches.GetHashCode();
        result *= 31;
        result += SessionFilter.GetHashCode();
        result *= 31;
        result += HashCode.GetValueHashCode(GroupByProperties);
        return result;
      }
    }

    public override Boolean Equals(Object obj)
    {
      if (obj == this)
      {
        return true;
      }
      if (!(obj is SessionMetricCollector))
      {
        return false;
      }
      var other = (SessionMetricCollector)obj;
      return
          base.Equals(other)
          && SessionFilter.Equals(other.SessionFilter, StringComparison.Ordinal)
          && RemovesMetricsWithNoMatches == other.RemovesMetricsWithNoMatches
          && GroupByProperties.SequenceEqual(other.GroupByProperties);
    }

    public override String ToString()
    {
      return base.ToString()
        + ", RemovesMetricsWithNoMatches=" + RemovesMetricsWithNoMatches
        + ", SessionFilter=\"" + SessionFilter + '"'
        + ", GroupByProperties=" + GroupByProperties;
    }
  }
}
