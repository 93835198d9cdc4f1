/*
 * Carries the name and specification of a metric alert that is to be created. It is a value
 * object: two requests are equal when both strings are equal, and either string may be null.
 */
namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  /// <summary>
  ///  A request to create a new <see cref="global::EvteNex.ClientInterface.Client.Features.Metrics.IMetricAlert"/>
  /// </summary>
  internal sealed class SetMetricAlertRequest
  {
    public string Name { get; set; }
    public string Specification { get; set; }

    public SetMetricAlertRequest(string name, string specification)
    {
      this.Name = name;
      this.Specification = specification;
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

      var other = obj as SetMetricAlertRequest;
      // The type check above already guarantees a SetMetricAlertRequest, so the null test never
      // fails once it is reached.
      return other != null &&
        object.Equals(this.Name, other.Name) &&
          object.Equals(this.Specification, other.Specification);
    }


    public override int GetHashCode()
    {
      // Accepts null for either property, as Equals does.
      return HashCode.Combine(this.Name?.GetHashCode() ?? 0, this.Specification?.GetHashCode() ?? 0);
    }


    public override string ToString()
    {
      return $"SetMetricAlertRequest[name='{this.Name}', specification='{this.Specification}']";
    }
  }
}
