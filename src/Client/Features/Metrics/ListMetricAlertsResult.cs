/*
 * Holds the alerts returned by a request to list metric alerts, keeping them as internal alerts in
 * Alerts and offering them to callers as IMetricAlert values. Two results are equal only when they
 * hold equal alerts in the same order.
 */
namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  using System.Collections.Generic;
  using System.Linq;

  internal sealed class ListMetricAlertsResult
  {
    public List<IInternalMetricAlert> Alerts { get; set; }


    /// <summary>
    /// Builds a new list on every read by casting each internal alert, so adding to or removing
    /// from the returned list leaves Alerts unchanged.
    /// </summary>
    public List<IMetricAlert> MetricAlerts
    {
      get
      {
        return this.Alerts
          .Select(alert => (IMetricAlert)alert)
          .ToList();
      }
    }


    public ListMetricAlertsResult(List<IInternalMetricAlert> alerts)
    {
      // Copies the caller's list, so later changes to that list do not reach this result; a null
      // list throws.
      this.Alerts = new List<IInternalMetricAlert>(alerts);
    }


    public override bool Equals(object obj)
    {
      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      if (null == obj)
      {
        return false;
      }

      if (this.GetType() != obj.GetType())
      {
        return false;
      }

      var other = (ListMetricAlertsResult)obj;
      // Order-sensitive: [a, b] and [b, a] are not equal.
      return this.Alerts.SequenceEqual(other.Alerts);
    }


    public override int GetHashCode()
    {
      return HashCode.GetValueHashCode(Alerts);
    }


    public override string ToString()
    {
      return string.Format("ListMetricAlertsResult [alerts={0}]", Alerts);
    }
  }
}
