using System.Globalization;
using System.IO;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.Connection
{
  /// <summary>
  /// A collection of visitor methods relating to the different types of
  /// <see cref="ResponseCode"/>.
  /// </summary>
  internal static class ResponseCodeProtocol
  {
    /// <summary>
    /// The error message used when an invalid response code is read in.
    /// </summary>
    private const string INVALID_RESPONSE_ERROR_MESSAGE = "Invalid response code {0}";

    /// <summary>
    /// The error message used when the server does not accept the requested
    /// protocol level.
    /// </summary>
    private const string DOWNGRADE_ERROR_MESSAGE =
        "Server does not support the requested protocol level";

    /// <summary>
    /// The error message used when the server rejects the connection due to
    /// the license limit.
    /// </summary>
    private const string LICENSE_ERROR_MESSAGE =
        "Connection rejected due to license limit";

    /// <summary>
    /// The error message used when the server is attempting to reconnect the
    /// connector.
    /// </summary>
    private const string RECONNECTION_ERROR_MESSAGE =
        "Reconnection not supported by connector";

    /// <summary>
    /// The error message used when the server cannot connect due to a
    /// communication error.
    /// </summary>
    private const string CONNECTION_ERROR_MESSAGE =
        "Connection failed - protocol error";

    /// <summary>
    /// The error message used when the authentication details are incorrect.
    /// </summary>
    private const string AUTHENTICATION_ERROR_MESSAGE =
        "Authentication failed";

    /// <summary>
    /// The error message used when the session attempting to reconnect
    /// is unknown to the server.
    /// </summary>
    private const string UNKNOWN_SESSION_ERROR_MESSAGE =
        "Reconnection failed - the session is unknown";

    /// <summary>
    /// The error message used when the connector requests a reconnection
    /// and fails due to message loss.
    /// </summary>
    private const string MESSAGE_LOSS_ERROR_MESSAGE =
        "Reconnection failed due to message loss";

    /// <summary>
    /// The error message used when the server rejects the connection because
    /// it is not ready to accept connections.
    /// </summary>
    private const string REJECTED_SERVER_INITIALISING_MESSAGE =
        "Connection rejected because the server is not ready";

    /// <summary>
    /// Obtains the appropriate <see cref="ResponseCode"/> for the
    /// <paramref name="stream"></paramref>.
    /// </summary>
    /// <param name="stream">The stream that holds the response code.</param>
    /// <returns>The <see cref="ResponseCode"/>.</returns>
    public static ResponseCode FromStream(Stream stream)
    {
      // The byte is read before any check, so an invalid code still consumes one byte of the
      // stream before the exception is raised.
      byte code = stream.ReadExactByte();
      // Only values listed here are cast to ResponseCode; any other byte, including one the enum
      // might define later, is rejected rather than passed on as an undefined enum value.
      switch (code)
      {
        case (byte)ResponseCode.OK:
        case (byte)ResponseCode.RECONNECTED:
        case (byte)ResponseCode.RECONNECTED_WITH_MESSAGE_LOSS:
        case (byte)ResponseCode.DOWNGRADE:
        case (byte)ResponseCode.RECONNECTION_UNSUPPORTED:
        case (byte)ResponseCode.CONNECTION_PROTOCOL_ERROR:
        case (byte)ResponseCode.LICENSE_EXCEEDED:
        case (byte)ResponseCode.AUTHENTICATION_FAILED:
        case (byte)ResponseCode.UNKNOWN_SESSION:
        case (byte)ResponseCode.RECONNECTION_FAILED_MESSAGE_LOSS:
        case (byte)ResponseCode.REJECTED_SERVER_INITIALISING:
          return (ResponseCode)code;
        default:
          // The unknown byte is reported in decimal using the invariant culture, so the message
          // text does not vary with the thread's locale.
          throw new InvalidDataException(
              string.Format(
                  CultureInfo.InvariantCulture,
                  INVALID_RESPONSE_ERROR_MESSAGE,
                  code));
      }
    }

    /// <summary>
    /// Indicates whether the <see cref="ResponseCode"/> is a success code or
    /// not. These response codes are OK, RECONNECTED and
    /// RECONNECTED_WITH_MESSAGE_LOSS.
    /// </summary>
    /// <param name="code">The <see cref="ResponseCode"/>.</param>
    /// <returns>True if the code is successful, otherwise false.</returns>
    public static bool IsSuccess(this ResponseCode code)
    {
      // These three codes are the only ones for which ConnectionResponse reads a session id, token
      // and ping period after the code.
      return code == ResponseCode.OK ||
          code == ResponseCode.RECONNECTED ||
          code == ResponseCode.RECONNECTED_WITH_MESSAGE_LOSS;
    }

    /// <summary>
    /// Verifies whether the specified <see cref="ResponseCode"/> indicates a
    /// fatal error. Otherwise nothing happens.
    /// </summary>
    /// <param name="code">The <see cref="ResponseCode"/>.</param>
    public static void Verify(this ResponseCode code)
    {
      // OK, RECONNECTED and RECONNECTED_WITH_MESSAGE_LOSS fall through with no case, so success
      // codes return normally; any code added to the enum also passes silently unless a case is
      // added here.
      switch (code)
      {
        case ResponseCode.DOWNGRADE:
          throw new FatalConnectionException(DOWNGRADE_ERROR_MESSAGE);
        case ResponseCode.LICENSE_EXCEEDED:
          throw new FatalConnectionException(LICENSE_ERROR_MESSAGE);
        case ResponseCode.RECONNECTION_UNSUPPORTED:
          throw new FatalConnectionException(RECONNECTION_ERROR_MESSAGE);
        case ResponseCode.CONNECTION_PROTOCOL_ERROR:
          throw new FatalConnectionException(CONNECTION_ERROR_MESSAGE);
        case ResponseCode.AUTHENTICATION_FAILED:
          // Authentication failure is the only code mapped to AuthenticationException, so callers
          // can tell bad credentials apart from the other fatal rejections.
          throw new AuthenticationException(AUTHENTICATION_ERROR_MESSAGE);
        case ResponseCode.UNKNOWN_SESSION:
          throw new FatalConnectionException(UNKNOWN_SESSION_ERROR_MESSAGE);
        case ResponseCode.RECONNECTION_FAILED_MESSAGE_LOSS:
          throw new FatalConnectionException(MESSAGE_LOSS_ERROR_MESSAGE);
        case ResponseCode.REJECTED_SERVER_INITIALISING:
          throw new FatalConnectionException(REJECTED_SERVER_INITIALISING_MESSAGE);
      }
    }
  }
}
