using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
  /// <summary>
  /// Signals that that there are errors with the options provided when creating
  /// a remote server registration.
  ///
  /// @since 6.0
  /// </summary>
  public class RemoteServerOptionsException : SessionException
  {
    // List of error reports generated when the options are processed.
    private readonly List<IErrorReport> reports;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="message">The <see cref="string">exception message</see>.</param>
    /// <param name="reports">The <see cref="List{T}">List</see> of <see cref="IErrorReport">IErrorReports</see>.</param>
    public RemoteServerOptionsException(string message, List<IErrorReport> reports) : base(message)
    {
      this.reports = reports;
    }

    /// <summary>
    /// Get the list of reports describing the underlying processing errors
    /// encountered when creating the remote server.
    /// </summary>
    /// <returns>
    /// A <see cref="List{T}">List</see> of <see cref="IErrorReport">IErrorReports</see>
    /// </returns>
    public List<IErrorReport> GetReports()
    {

      // Returns the stored list itself, not a copy. Callers all see the same instance.
      return reports;
    }
  }
}
