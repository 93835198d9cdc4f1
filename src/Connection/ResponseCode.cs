/*
 * Lists the byte codes a connection request can be answered with, from successful connection or
 * reconnection to rejections such as failed authentication, an unknown session or a redirect.
 */
namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    ///     The response codes of a connection request.
    /// </summary>
    internal enum ResponseCode : byte
    {
        /// <summary>
        /// Each value is set explicitly, starting at 100 with gaps, so a code's meaning never
        /// depends on where it sits in the list.
        /// </summary>
        OK = 100,
        DOWNGRADE = 102,
        RECONNECTED = 105,
        RECONNECTED_WITH_MESSAGE_LOSS = 106,
        LICENSE_EXCEEDED = 113,
        RECONNECTION_UNSUPPORTED = 114,
        CONNECTION_PROTOCOL_ERROR = 115,
        AUTHENTICATION_FAILED = 116,
        UNKNOWN_SESSION = 117,
        RECONNECTION_FAILED_MESSAGE_LOSS = 118,
        REJECTED_SERVER_INITIALISING = 119,
        REDIRECTED = 120,
    }
}
