/*
 * Holds the metric samples collected from a set of servers, keyed by server name, and lets a
 * caller get the samples for one server. Server names come straight from the dictionary keys.
 * Equality compares the dictionaries entry by entry.
 */
namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  using EvteNex.ClientInterface.Utils;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  internal sealed class MetricsResult : IMetricsResult
  {
    public HashSet<string> ServerNames
    {
      // Builds a new set of the current keys on every read, so changes to the set do not change
      // SamplesByServer.
      get { return new HashSet<string>(SamplesByServer.Keys.ToList()); }
    }


    /// <summary>
    /// The dictionary is stored as given, not copied, so changes the caller makes to it later show
    /// up here.
    /// </summary>
    public Dictionary<string, MetricSampleCollectionList> SamplesByServer { get; private set; }


    public MetricsResult(Dictionary<string, MetricSampleCollectionList> sampleCollections)
    {
      SamplesByServer = sampleCollections;
    }


    public List<IMetricSampleCollection> GetMetrics(string serverName)
    {
      if (serverName == null)
      {
        throw new ArgumentNullException("serverName must not be null");
      }
      // A name that is not a key throws KeyNotFoundException from the dictionary indexer.
      return SamplesByServer[serverName].Samples;
    }

    
    public override int GetHashCode()
    {
      return HashCode.Combine(HashCode.GetKeyValueHashCode(SamplesByServer), HashCode.GetValueHashCode(ServerNames));
    }


    public override bool Equals(object obj)
    {
      if (obj == this)
      {
        return true;
      }

      // ServerNames is built from the same keys that DictionariesEquals compares, so the set check
      // adds nothing once the dictionaries match.
      return
        obj is MetricsResult that &&
        this.DictionariesEquals(this.SamplesByServer, that.SamplesByServer) &&
        HashSetExtensions.SetEquals(this.ServerNames, that.ServerNames);
    }


    public override string ToString()
    {
      return "MetricsResult[SamplesByServer=" + SamplesByServer?.ToString() + "ServerNames=" + ServerNames?.ToString() + "]";
    }


    /// <summary>
    /// Counts must match, and every key in dict must be in dict2 with an equal list. For example,
    /// {a: x} against {a: x} is true, {a: x} against {b: x} is false, and two empty dictionaries
    /// are true.
    /// </summary>
    private bool DictionariesEquals(Dictionary<string, MetricSampleCollectionList> dict, Dictionary<string, MetricSampleCollectionList> dict2)
    {
      bool result = false;
      if (dict.Count == dict2.Count)
      {
        result = true;
        foreach (var entry in dict)
        {
          if (dict2.TryGetValue(entry.Key, out var dict2Value))
          {
            if (dict2Value.Equals(entry.Value))
            {
              continue;
            }
          }
          result = false;
          break;
        }
      }
      return result;
    }
  }
}
