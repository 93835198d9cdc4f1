using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
  /// <summary>
  /// <see cref="ChangeAuthorisationRolesRequest"/> is a internally dealt with object holding data
  /// required for a ChangeAuthorisationRolesRequest.
  /// @since 6.0
  /// </summary>
  sealed class ChangeAuthorisationRolesRequest : AbstractSessionIdRequest
  {
    public IReadOnlyCollection<string> RolesToRemove { get; }

    public IReadOnlyCollection<string> RolesToAdd { get; }

    /// <summary>
    /// Create a new ChangeAuthorisationRoles command.
    /// </summary>
    /// <param name="sessionId">
    /// The session identifier of the session.
    /// This may not be null.
    /// </param>
    /// <param name="rolesToRemove">A collection of roles of the session to be removed.
    /// This may not be null.
    /// </param>
    /// <param name="rolesToAdd">A collection of roles of the session to be added.
    /// This may not be null.
    /// </param>
    public ChangeAuthorisationRolesRequest(
      IInternalSessionId sessionId,
      IReadOnlyCollection<string> rolesToRemove,
      IReadOnlyCollection<string> rolesToAdd) : base(sessionId)
    {
      // The session identifier is passed to the base class. Only the role collections are
      // null-checked here.
      RolesToRemove = rolesToRemove ?? throw new ArgumentNullException(nameof(rolesToRemove));
      RolesToAdd = rolesToAdd ?? throw new ArgumentNullException(nameof(rolesToAdd));
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      // base.Equals compares the session identifier part. The roles are compared in order, so a
      // reordered collection is not equal.
      return obj is ChangeAuthorisationRolesRequest request
        && base.Equals(obj)
        && RolesToRemove.SequenceEqual(request.RolesToRemove)
        && RolesToAdd.SequenceEqual(request.RolesToAdd);
    }

    public override int GetHashCode() => HashCode.Combine(
      base.GetHashCode(),
      HashCode.GetValueHashCode(RolesToRemove),
      HashCode.GetValueHashCode(RolesToAdd));

    /// <summary>
    /// Adds the roles after the base details, e.g. ", [a, b], [c]" with removals first.
    /// </summary>
    protected override void AppendStringDetails(StringBuilder result)
    {
      base.AppendStringDetails(result);
      result
        .Append(", [")
        .Append(string.Join(", ", RolesToRemove))
        .Append("], [")
        .Append(string.Join(", ", RolesToAdd))
        .Append(']');
    }
  }
}
