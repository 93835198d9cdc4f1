using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl
{
  /// <summary>
  /// Indicates that the command scripting operation failed for
  /// reasons not related to processing of the individual commands
  /// embedded in the script.
  ///
  /// @since 5.5
  /// </summary>
  public class CommandScriptException : SessionException
  {
    /// <summary>
    /// The <see cref="IReadOnlyCollection{T}">IReadOnlyCollection</see>
    /// of <see cref="IErrorReport">IErrorReports</see>
    /// describing the underlying errors
    /// encountered when running the script.
    /// </summary>
    public IReadOnlyCollection<IErrorReport> Reports { get; }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="message">The
    /// <see cref="string">exception message</see>.</param>
    /// <param name="reports">The
    /// <see cref="IReadOnlyCollection{T}">IReadOnlyCollection</see>
    /// of <see cref="IErrorReport">IErrorReports</see>.</param>
    public CommandScriptException(string message, IReadOnlyCollection<IErrorReport> reports) : base(message)
    {
      // Reports is stored as given with no null check, so it is null when the caller passes null.
      Reports = reports;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="message">The
    /// <see cref="string">exception message</see>.</param>
    /// <param name="reports">The
    /// <see cref="IReadOnlyCollection{T}">IReadOnlyCollection</see>
    /// of <see cref="IErrorReport">IErrorReports</see>.</param>
    /// <param name="innerException">The wrapped inner exception.</param>
    public CommandScriptException(string message, IReadOnlyCollection<IErrorReport> reports, System.Exception innerException) : base(message, innerException)
    {
      // Same as the two-argument form, but also keeps the inner exception for the caller to
      // inspect.
      Reports = reports;
    }
  }

}
