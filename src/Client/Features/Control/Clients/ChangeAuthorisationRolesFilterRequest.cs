using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
  /// <summary>
  /// <see cref="ChangeAuthorisationRolesFilterRequest"/> is a internally dealt with object holding data
  /// required for a ChangeAuthorisationRolesFilterRequest.
  /// @since 6.0
  /// </summary>
  sealed class ChangeAuthorisationRolesFilterRequest
  {
    public string Filter { get; }

    public IReadOnlyCollection<string> RolesToRemove { get; }

    public IReadOnlyCollection<string> RolesToAdd { get; }

    /// <summary>
    /// Create a new ChangeAuthorisationRolesFilterRequest command.
    /// </summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="rolesToRemove">
    /// A collection of roles of the session to be removed.
    /// This may not be null.
    /// </param>
    /// <param name="rolesToAdd">
    /// A collection of roles of the session to be added.
    /// This may not be null.
    /// </param>
    public ChangeAuthorisationRolesFilterRequest(
      string filter,
      IReadOnlyCollection<string> rolesToRemove,
      IReadOnlyCollection<string> rolesToAdd)
    {
      // All three values are required. The collections are stored as passed in.
      Filter = filter ?? throw new ArgumentNullException(nameof(filter));
      RolesToRemove = rolesToRemove ?? throw new ArgumentNullException(nameof(rolesToRemove));
      RolesToAdd = rolesToAdd ?? throw new ArgumentNullException(nameof(rolesToAdd));
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      // Role comparison is order-sensitive. The same roles in a different order do not make the
      // requests equal.
      return obj is ChangeAuthorisationRolesFilterRequest request
        && Filter == request.Filter
        && RolesToRemove.SequenceEqual(request.RolesToRemove)
        && RolesToAdd.SequenceEqual(request.RolesToAdd);
    }

    public override int GetHashCode() => HashCode.Combine(
      Filter.GetHashCode(),
      HashCode.GetValueHashCode(RolesToRemove),
      HashCode.GetValueHashCode(RolesToAdd));
    /// <summary>
    /// Produces e.g. "Filter=f, RolesToRemove=[a, b], RolesToAdd=[]".
    /// </summary>
    public override string ToString() => new StringBuilder()
      .Append($"Filter={Filter}, RolesToRemove=[")
      .Append(string.Join(", ", RolesToRemove))
      .Append("], RolesToAdd=[")
      .Append(string.Join(", ", RolesToAdd))
      .Append(']')
      .ToString();
  }
}
