/*
 * Describes one metric alert: its name, its specification and the principal it belongs to, with
 * the principal held together with its assigned roles. The same object serves as both the public
 * and the internal alert view. Equality and hashing compare all three values, and any of them may
 * be null. MetricAlertSerializer creates these objects when it reads them from a stream.
 */
namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  using System.Collections.Generic;
  using System.Linq;
  using Security.AuthenticatedPrincipal;


  internal sealed class MetricAlert : IMetricAlert, IInternalMetricAlert
  {
    /// <inheritdoc />
    public string Name { get; set; }


    /// <inheritdoc />
    public string Specification { get; set; }


    /// <inheritdoc />
    public IAuthenticatedPrincipal AuthenticatedPrincipal { get; set; }


    /// <summary>
    /// Reads the principal's name from AuthenticatedPrincipal; it returns null when no principal is
    /// set.
    /// </summary>
    public string Principal
    {
      get { return this.AuthenticatedPrincipal?.Principal; }
      // Keeps the roles of the principal that it replaces.
      set { this.AuthenticatedPrincipal = new AuthenticatedPrincipal(value, this.AuthenticatedPrincipal?.AssignedRoles.ToList() ?? new List<string>()); }
    }


    public MetricAlert(string name, string specification, IAuthenticatedPrincipal authenticatedPrincipal)
    {
      this.Name = name;
      this.Specification = specification;
      this.AuthenticatedPrincipal = authenticatedPrincipal;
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

      var other = obj as MetricAlert;
      // The type check above already guarantees a MetricAlert here, so the null test never fails
      // once it is reached.
      return other != null &&
        object.Equals(this.Name, other.Name) &&
        object.Equals(this.Specification, other.Specification) &&
        object.Equals(this.AuthenticatedPrincipal, other.AuthenticatedPrincipal);
    }


    public override int GetHashCode()
    {
      // Accepts null for the name, the specification and the principal, as Equals does.
      return HashCode.Combine(this.Name?.GetHashCode() ?? 0, this.Specification?.GetHashCode() ?? 0, this.AuthenticatedPrincipal?.GetHashCode() ?? 0);
    }


    public override string ToString()
    {
      // Only the principal's name is printed; its roles are left out.
      return $"MetricAlert[name='{this.Name}', specification='{this.Specification}', principal='{this.AuthenticatedPrincipal?.Principal}']";
    }
  }
}
