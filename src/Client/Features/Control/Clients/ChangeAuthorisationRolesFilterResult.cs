/*
 * Holds the outcome of a filter-based role change: the count of sessions changed and the list of
 * error reports. Two results are equal when their counts match and their reports are equal in the
 * same order, and the hash code is built from the same two fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
  /// <summary>
  /// The <see cref="ChangeAuthorisationRolesFilterResult"/> encapsulates the results of the processing
  /// of a <see cref="ChangeAuthorisationRolesFilterRequest"/> command.
  ///
  /// @since 6.0
  /// </summary>
  sealed class ChangeAuthorisationRolesFilterResult
  {
    public int SessionChangedCount { get; }
    public IReadOnlyList<IErrorReport> Errors { get; }

    public ChangeAuthorisationRolesFilterResult(int sessionChangedCount, IReadOnlyList<IErrorReport> errors)
    {
      SessionChangedCount = sessionChangedCount;
      // Only the error list is null-checked; the count is stored as given, including zero.
      Errors = errors ?? throw new ArgumentNullException(nameof(errors));
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      // Errors are compared element by element in order, so the same reports in a different order
      // make two results unequal.
      return obj is ChangeAuthorisationRolesFilterResult result
        && SessionChangedCount == result.SessionChangedCount
        && Errors.SequenceEqual(result.Errors);
    }

    public override int GetHashCode()
    {
      return HashCode.Combine(SessionChangedCount.GetHashCode(), HashCode.GetValueHashCode(Errors));
    }

    /// <summary>
    /// For example, a count of 3 with no errors gives "SessionChangedCount=3, Errors=[]".
    /// </summary>
    public override string ToString() =>
      string.Format("SessionChangedCount={0}, Errors=[{1}]", SessionChangedCount, string.Join(", ", Errors));
  }
}
