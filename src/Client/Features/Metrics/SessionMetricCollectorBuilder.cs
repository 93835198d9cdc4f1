/*
 * Gathers settings for session metric collectors through chained calls and turns them into a
 * collector in Create, which requires a name and a filter. The base builder supplies the export
 * flag and the group limit, and this class adds the grouping list and the removal flag. Reset
 * resets the base and then sets these two back to an empty list and false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  internal sealed class SessionMetricCollectorBuilder : MetricCollectorBuilder, ISessionMetricCollectorBuilder
  {
    public ISessionMetricCollector Create(
      String name,
      String sessionFilter
    )
    {
      if (name == null)
      {
        throw new ArgumentNullException(nameof(name), "name is null");
      }
      if (sessionFilter == null)
      {
        throw new ArgumentNullException(nameof(sessionFilter), "sessionFilter is null");
      }
      // The collector is handed a copy of the builder's current list.
      return new SessionMetricCollector(
        name,
        ExportToPrometheus,
        MaxGroups,
        removeMetricsWithNoMatches,
        sessionFilter,
        new List<String>(groupByProperties));
    }

    /// <summary>
    /// Replaces the whole grouping list, whereas GroupByProperty appends one name. Duplicates are
    /// kept either way.
    /// </summary>
    public ISessionMetricCollectorBuilder GroupByProperties(
      List<String> propertyNames
    )
    {
      if (propertyNames == null)
      {
        throw new ArgumentNullException(nameof(propertyNames), "propertyNames is null");
      }
      // The caller's list is copied, and later GroupByProperty calls append to the copy.
      groupByProperties = new List<String>(propertyNames);
      return this;
    }

    public ISessionMetricCollectorBuilder GroupByProperty(String propertyName)
    {
      if (propertyName == null)
      {
        throw new ArgumentNullException(nameof(propertyName), "propertyName is null");
      }
      groupByProperties.Add(propertyName);
      return this;
    }

    public ISessionMetricCollectorBuilder RemoveMetricsWithNoMatches(Boolean remove)
    {
      removeMetricsWithNoMatches = remove;
      return this;
    }

    public override IMetricCollectorBuilder Reset()
    {
      base.Reset();
      groupByProperties = new List<String>();
      removeMetricsWithNoMatches = false;
      return this;
    }

    public override Int32 GetHashCode() => HashCode.Combine(new Int32[]
      {
          removeMetricsWithNoMatches.GetHashCode(),
          HashCode.GetValueHashCode(groupByProperties)
      });

    public override Boolean Equals(Object obj)
    {
      if (obj == this)
      {
        return true;
      }
      if (!(obj is SessionMetricCollectorBuilder))
      {
        return false;
      }
      var other = (SessionMetricCollectorBuilder)obj;
      // Compares only the grouping list and the removal flag. The list is compared in order, so
      // builders holding ["a","b"] and ["b","a"] are not equal.
      return
          groupByProperties.SequenceEqual(other.groupByProperties)
          && removeMetricsWithNoMatches == other.removeMetricsWithNoMatches;
    }

    /// <summary>
    /// The list starts empty, so GroupByProperty can append names before any GroupByProperties
    /// call.
    /// </summary>
    private List<String> groupByProperties = new List<String>();
    private Boolean removeMetricsWithNoMatches;
  }
}
