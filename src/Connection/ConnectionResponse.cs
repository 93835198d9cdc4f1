using System.IO;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Connection
{
  /// <summary>
  /// A structure that wraps an incoming response from the server when a
  /// connection is being established
  /// </summary>
  internal readonly struct ConnectionResponse
  {
    /// <summary>
    /// Reads the response from a stream
    /// </summary>
    /// <param name="stream">The stream to read from.</param>
    /// <param name="response">The <see cref="ConnectionResponse"/>.</param>
    public static void FromStream(Stream stream, out ConnectionResponse response)
    {
      ResponseCode responseCode = ResponseCodeProtocol.FromStream(stream);
      // A failure code carries no further fields, so nothing more is read from the stream for it.
      if (responseCode.IsSuccess())
      {
        SessionId sessionId = SessionId.FromStream(stream);
        SessionToken sessionToken;
        SessionToken.FromStream(stream, out sessionToken);
        // One 8-byte buffer is reused for both the 64-bit ping period and the 32-bit recovery
        // sequence.
        byte[] buffer = new byte[8];
        stream.ReadExact(buffer, 0, 8);
        // Fields are big-endian; bytes 00 00 00 00 00 00 13 88 give a ping period of 5000.
        long systemPingPeriod = FlexibleBitConverter.ToInt64(buffer, 0, ByteOrder.MostSignificantByte);
        int recoverySequence = 0;
        // Only RECONNECTED carries a meaningful recovery sequence; for OK and
        // RECONNECTED_WITH_MESSAGE_LOSS it stays 0.
        if (responseCode == ResponseCode.RECONNECTED)
        {
          stream.ReadExact(buffer, 0, 4);
          recoverySequence = FlexibleBitConverter.ToInt32(buffer, 0, ByteOrder.MostSignificantByte);
        }
        else
        {
          // The four bytes are still consumed for other success codes so the stream stays aligned
          // with the fixed response layout.
          stream.ReadExact(buffer, 0, 4);
        }
        response = new ConnectionResponse(responseCode, sessionId, sessionToken, systemPingPeriod, recoverySequence);
      }
      else
      {
        // A ping period of -1 marks a failed response; SessionActivityMonitor only starts a
        // monitor when the period is above zero.
        response = new ConnectionResponse(responseCode, null, default, -1, 0);
      }
    }

    /// <summary>
    /// Creates a new <see cref="ConnectionResponse"/>.
    /// </summary>
    /// <param name="responseCode">The response code.</param>
    /// <param name="sessionIdentifier">The session identifier.</param>
    /// <param name="sessionToken">The session token.</param>
    /// <param name="systemPingPeriod">The system ping period.</param>
    /// <param name="recoverySequence">The recovery sequence.</param>
    public ConnectionResponse(ResponseCode responseCode, IInternalSessionId sessionIdentifier, SessionToken sessionToken, long systemPingPeriod, int recoverySequence)
    {
      ResponseCode = responseCode;
      SessionIdentifier = sessionIdentifier;
      SessionToken = sessionToken;
      SystemPingPeriod = systemPingPeriod;
      RecoverySequence = recoverySequence;
    }

    /// <summary>
    /// The response code for the connection.
    /// </summary>
    public ResponseCode ResponseCode { get; }

    /// <summary>
    /// The <see cref="SessionId"/> that identifies the session.
    /// </summary>
    public IInternalSessionId SessionIdentifier { get; }

    /// <summary>
    /// The session token to be saved for future connections.
    /// </summary>
    public SessionToken SessionToken { get; }

    /// <summary>
    /// The maximum length of time that can pass between messages from the
    /// server before the client should send a system ping message.
    /// </summary>
    public long SystemPingPeriod { get; }

    /// <summary>
    /// The recovery sequence requested for an already recovered session.
    /// </summary>
    public int RecoverySequence { get; }
  }
}
